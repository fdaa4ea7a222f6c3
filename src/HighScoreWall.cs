/*
 * Wall showing one leaderboard entry: setting Score or PlayerPhoto also updates the bound Text or
 * RawImage. Start caches the jet's transform after two frames, and DestroyWall reports the
 * player's name and photo as defeated before destroying the wall.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HighScoreWall : MonoBehaviour {


	int score;


	public Text scoreText;

	public GameObject destryWallFX;


	Texture playerPhoto;
	public RawImage playerPhotoContainer;
	string  playerName;


	public int Score{ 
		get{return score;} 
		// scoreText must be assigned before any set.
		set{score = value;
			scoreText.text = score.ToString ();

		}} 

	public Texture PlayerPhoto{ 
		get{return playerPhoto;} 
		set{
			playerPhoto = value;
			playerPhotoContainer.texture = playerPhoto;
		}
		}

	public string PlayerName{ 
		get{return playerName;} 
		set{playerName = value;}
	}


	bool beated;

	Vector3 targetPos;
	Vector3 lastPos;

	Transform target;

	// Use this for initialization
	IEnumerator Start () {

		// Two frames pass before reading the jet's transform, giving the scene time to assign it.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		target = JetController.JetC.transform;

	
	}

	void FixedUpdate () {


	


	}


	bool destroy;

	IEnumerator DestroyWall(){

		Debug.LogError("Adios");

		NotificationManager.Notification.PlayerDefeated (playerName,playerPhoto);

		Destroy (gameObject);

		yield return null;
	}

}
