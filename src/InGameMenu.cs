/*
 * In-game menu set as the static menu in Awake: ShowMenu and HideMenu fire animator triggers, the
 * leaderboard opens only when connected, and a restart reloads the current scene after one scaled
 * second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using App42Services;

public class InGameMenu : MonoBehaviour {

	public Animator anim;

	public static InGameMenu menu;

	void Awake(){

		menu = this;
	
	}
	public void ShowMenu(){

		anim.SetTrigger ("Menu_In");


	}

	public void ShowLeadersBoard(){

		if (Services.ConnectionStatus == ConnectionStatus.CONNECTED) {

			LeadersBoardManager.CreateLeaderBoard ();
		}
	}

	public void HideMenu(){

		anim.SetTrigger ("Menu_Out");

	}

	public void RestartGame(){
		
		StartCoroutine (RestartGameDelayed ());
	}

	public void Home(){

		Application.LoadLevel ("MainMenu");
	}

	IEnumerator RestartGameDelayed(){



		yield return new WaitForSeconds(1);
		Application.LoadLevel(Application.loadedLevel);
	}


}
