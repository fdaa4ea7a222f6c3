using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using App42Services;

/// <summary>
/// Saves a run's score under the Facebook user on the board that DownloadLeadersBoardData reads,
/// then removes itself; with no connection it saves nothing.
/// </summary>
public class ScoreUploader : MonoBehaviour, App42CallBack {

	int score;

	public static void CreateScoreUploader(int score){

		GameObject go = new GameObject ("ScoreUploader");

		go.AddComponent<ScoreUploader> ().score = score;
	}

	void Start () {

		if (Services.ConnectionStatus != ConnectionStatus.CONNECTED) {

			Destroy (gameObject);
			return;
		}

		Services.ScoreBoardService.SaveUserScore ("DangerRushNormal", FB.UserId, score, this);
	}

	public void OnSuccess(object response){

		Destroy (gameObject);
	}

	public void OnException(System.Exception e){

		Debug.LogWarning ("Exception : " + e);

		Destroy (gameObject);
	}
}
