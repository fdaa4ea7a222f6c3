using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The downloaded leaderboard: board ("social" or "global") -> user -> "score" or "name", and each
/// user's photo with the counts of photos asked for and received.
/// </summary>
public class LeaderBoardData {

	public static Dictionary<string, Dictionary<string, Dictionary<string, string>>> LeaderBoardScores = new Dictionary<string, Dictionary<string, Dictionary<string, string>>> ();

	public static Dictionary<string, Texture> LeaderBoardPhotos = new Dictionary<string, Texture> ();

	public static int PhotosToDOwnload;

	public static int PhotosDownloaded;
}
