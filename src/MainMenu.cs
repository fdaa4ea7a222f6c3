/*
 * Main menu that registers itself as Menu, starts a login on Start when FB reports no session, and
 * each frame shows the online or offline panel from Services.ConnectionStatus. While CONNECTING
 * both panels keep their state; NULL or any other status hides both.
 */
using UnityEngine;
using App42Services;

public class MainMenu : MonoBehaviour {


	public GameObject onlineMenu;
	public GameObject offlineMenu;

	public GameObject leadersBoardCanvas;

	public static MainMenu Menu;

	// Use this for initialization
	void Start () {
	
		Menu = this;

		if (!FB.IsLoggedIn) {

			LogIn ();


		}

	}

	// Update is called once per frame
	void Update () {
	


		switch (Services.ConnectionStatus) {
		case ConnectionStatus.CONNECTED:

			offlineMenu.SetActive (false);

			onlineMenu.SetActive (true);


			break;
		case ConnectionStatus.CONNECTING:
			break;
		case ConnectionStatus.ERROR:
			offlineMenu.SetActive (true);

			onlineMenu.SetActive (false);
			break;
		case ConnectionStatus.NULL:
			offlineMenu.SetActive (false);

			onlineMenu.SetActive (false);
			break;
		default:
			offlineMenu.SetActive (false);

			onlineMenu.SetActive (false);
			break;
		}

	}

	public void LoadScene(string scene){

		Application.LoadLevel (scene);
		Destroy (gameObject);

	}

	public void ShowLeadersBoard(){

		// Opens the leaderboard only when connected; otherwise the call does nothing.
		if (Services.ConnectionStatus == ConnectionStatus.CONNECTED) {

			LeadersBoardManager.CreateLeaderBoard ();
		}
	}

	public void LogIn(){

		StartSession.Login ();
	}
}
