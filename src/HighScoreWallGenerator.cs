/*
 * Announces leaderboard players as the jet passes them. While a jet exists, Update reads the
 * global score of the downloaded user at targetUserId. Once GameGestor.dis exceeds it, Update
 * sends a defeated notification with the name and photo if present, then moves to the next user;
 * with no jet the index resets. Start waits two frames, then fills users from the global score
 * keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighScoreWallGenerator : MonoBehaviour {

	public GameObject highSocreWallPrefab;
	public Transform  LeaderBoardUpPos;



	List<string>  users = new List<string>();
	int targetUserId;
	
	void Update () {

	
		if (JetController.JetC) {

			// Compares only while a user is left to pass; with no download there is none.
			if (!DownloadLeadersBoardData.LeadersBoardDownloader || targetUserId >= DownloadLeadersBoardData.LeadersBoardDownloader.gameUsers.Count) {
				return;
			}

			string userName = DownloadLeadersBoardData.LeadersBoardDownloader.gameUsers [targetUserId];

			// Scores are stored as strings; one that is not an integer makes int.Parse throw.
			int userScore = int.Parse (LeaderBoardData.LeaderBoardScores ["global"] [userName] ["score"]);


			Debug.LogError (userScore);

			if (userScore < GameGestor.dis) {

				NotificationManager.Notification.PlayerDefeated (LeaderBoardData.LeaderBoardScores["global"][userName]["name"], LeaderBoardData.LeaderBoardPhotos.ContainsKey (userName) ? LeaderBoardData.LeaderBoardPhotos [userName] : null);

				targetUserId ++;

			}

		} else {

			targetUserId = 0;
		}

	
	}
	IEnumerator Start () {

		Debug.LogError (LeaderBoardData.LeaderBoardScores["global"].Keys.Count);

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		UpdateScoreWallTargets ();
	}

	public void UpdateScoreWallTargets(){

		foreach (string k in LeaderBoardData.LeaderBoardScores["global"].Keys) {

			users.Add (k);

			int scoreV = int.Parse (LeaderBoardData.LeaderBoardScores["global"] [k] ["score"]);

			Debug.LogError (scoreV);

		}

	}
}
