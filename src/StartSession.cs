using UnityEngine;
using App42Services;

/// <summary>
/// Signs in with Facebook; once logged in the session counts as connected and the leaderboard is
/// downloaded.
/// </summary>
public class StartSession {

	public static void Login(){

		Services.ConnectionStatus = ConnectionStatus.CONNECTING;

		FB.Login ("public_profile,user_friends", LoginCallback);
	}

	static void LoginCallback(string error){

		if (FB.IsLoggedIn) {

			Services.ConnectionStatus = ConnectionStatus.CONNECTED;

			DownloadLeadersBoardData.DownloadData ();
		} else {

			Debug.LogWarning ("Login failed : " + error);

			Services.ConnectionStatus = ConnectionStatus.ERROR;
		}
	}
}
