using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows who was passed; the static Notification field is set in Awake, as InGameMenu.menu is.
/// </summary>
public class NotificationManager : MonoBehaviour {

	public static NotificationManager Notification;

	public Text playerNameText;

	public RawImage playerPhotoContainer;

	void Awake(){

		Notification = this;
	}

	public void PlayerDefeated(string playerName, Texture photo){

		playerNameText.text = playerName;

		playerPhotoContainer.texture = photo;
	}
}
