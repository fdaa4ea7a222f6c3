/*
 * Keeps run state in statics: each frame dis and score take the jet's z, and the HUD shows
 * distance and km/h. When the jet is gone, GameOver runs once, starting a leaderboard download,
 * slowing time, restoring it and showing the in-game menu. SlowMotion uses the same ramp for a
 * given duration.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameGestor : MonoBehaviour {


	public static int score = 0;

	public static int dis;

	public Text disText;
	public Text velText;

	public static GameGestor gameManager;

	bool ready;
	bool offline;

	bool gameOver;
	int AdTimes = 3;
	// Use this for initialization
	void Start () {


		gameManager = this;

	}
	
	public float targetTimeScale = 1;

	// Update is called once per frame
	void Update () {
	




		if (!JetController.JetC) {

			if (!gameOver) {
				StartCoroutine (GameOver ());
			}
			return;
		}




		dis = (int)JetController.JetC.transform.position.z;
		disText.text = dis.ToString () + " Mts";
		// Speed times 3.6, truncated; speed 50 shows 180 KM/h.
		velText.text = ((int)(JetController.JetC.Speed * 3.6f)).ToString () + " KM/h";

		score = dis;



	}



	public bool Ready{
		get{ return ready; }
		set{ ready = value; }
	}
	public bool Offline{
		get{ return offline; }
		set{ offline = value; }
	}

	public IEnumerator GameOver(){

		DownloadLeadersBoardData.DownloadData ();

		if (AdTimes > 0) {
			AdTimes--;
		}



		gameOver = true;

		// From 1 this takes eight steps and stops near 0.2.
		while (Time.timeScale > 0.25f) {

			Time.timeScale -= .1f;
			yield return new WaitForSeconds (0.01f);

		}
		// WaitForSeconds counts scaled time, so 2*timeScale is about two real seconds.
		yield return new WaitForSeconds (2*Time.timeScale);

		Time.timeScale = 1;


		while (Time.timeScale < 1) {

			Time.timeScale += 0.01f;
			yield return new WaitForSeconds (0.01f);

		}



		InGameMenu.menu.ShowMenu ();

	}
	public void Restart(){
		
		Application.LoadLevel (Application.loadedLevel);
	}
	public void CloseAd(){

	}




	public void SlowMotion(int duration){
		StartCoroutine (StartSlowMotion (duration));
	}


	public IEnumerator StartSlowMotion(int duration){

		while (Time.timeScale > 0.25f) {

			Time.timeScale -= .2f;
			yield return new WaitForSeconds (0.01f);

		}
		// Likewise lasts about duration real seconds.
		yield return new WaitForSeconds (duration*Time.timeScale);

		while (Time.timeScale < 1) {

			Time.timeScale += 0.2f;
			yield return new WaitForSeconds (0.01f);

		}
	}

	public static void DestroyThisObject(GameObject _object){

		Destroy (_object);

	}
}
