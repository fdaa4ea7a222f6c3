using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The leaderboard screen; once every photo asked for has arrived, it lists both boards, highest
/// score first.
/// </summary>
public class LeadersBoardManager : MonoBehaviour {

	public Text social;
	public Text global;

	public static void CreateLeaderBoard(){

		Instantiate (Resources.Load ("LeadersBoard"));
	}

	IEnumerator Start () {

		while (LeaderBoardData.PhotosDownloaded < LeaderBoardData.PhotosToDOwnload) {
			yield return null;
		}

		social.text = Lines ("social");
		global.text = Lines ("global");
	}

	/// <summary>
	/// One line per user: rank, name and score.
	/// </summary>
	string Lines(string board){

		List<Dictionary<string, string>> users = new List<Dictionary<string, string>> (LeaderBoardData.LeaderBoardScores [board].Values);

		users.Sort ((a, b) => int.Parse (b ["score"]).CompareTo (int.Parse (a ["score"])));

		string lines = "";

		for (int i = 0; i < users.Count; i++) {
			lines += (i + 1) + ". " + users [i] ["name"] + " " + users [i] ["score"] + "\n";
		}

		return lines;
	}
}
