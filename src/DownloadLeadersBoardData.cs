/*
 * Fetches two top-100 score lists for the "DangerRushNormal" game from the App42 scoreboard, one
 * for the player's Facebook friends and one global, and merges them into the static "social" and
 * "global" dictionaries of LeaderBoardData, keyed by user ID. DownloadData spawns a prefab and
 * keeps it as the static LeadersBoardDownloader, whose Start fires both requests. The callbacks
 * then start photo and profile coroutines on that instance by name, and count requested photos in
 * PhotosToDOwnload against finished ones in PhotosDownloaded. The callbacks use
 * LeadersBoardDownloader, so it must be set before either request completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.scoreboard;
using com.shephertz.app42.paas.sdk.csharp.game ; 
using Facebook.MiniJSON;
using App42Services;


public class DownloadLeadersBoardData : MonoBehaviour
{

    public static DownloadLeadersBoardData LeadersBoardDownloader;

	public List<string> gameUsers = new List<string>();
	
	public static void DownloadData()
    {

        // The new instance is created before the old one is destroyed, and the static field then
        // points at the new one.
        GameObject go = Instantiate(Resources.Load("DownloadLeadersBoardData")) as GameObject;

        if (LeadersBoardDownloader)
        { 
            Destroy(LeadersBoardDownloader.gameObject);
        }


        LeadersBoardDownloader = go.GetComponent<DownloadLeadersBoardData>();
    }

	IEnumerator Start () {
		
		// Buckets are only created when absent, so entries from an earlier download stay and are
		// overwritten per user.
		if(!LeaderBoardData.LeaderBoardScores.ContainsKey("social"))
		{
			
			LeaderBoardData.LeaderBoardScores.Add("social",new Dictionary<string,Dictionary<string,string>>());
		}
		
		if(!LeaderBoardData.LeaderBoardScores.ContainsKey("global"))
		{
			LeaderBoardData.LeaderBoardScores.Add("global",new Dictionary<string,Dictionary<string,string>>());
		}
		
		// Each callback reads the other bucket, so whichever list arrives second can fill in
		// scores or names from the first.
		DownloadFriendsPlayers();

		DownloadGlobalPlayers();

        // Keeps this instance alive across scene loads so pending coroutines and callbacks still
        // find it.
        DontDestroyOnLoad(this.gameObject);

		yield break;
	}

    public void DownloadGlobalPlayers()
    {

		// Emptied before the request because NRankersCallBack rebuilds the list from the response.
		gameUsers.Clear();

        ScoreBoardService scoreBoardObj = App42Services.Services.ScoreBoardService;
        scoreBoardObj.GetTopNRankers("DangerRushNormal", 100, new NRankersCallBack());
    }

    public void DownloadFriendsPlayers()
    {
        ScoreBoardService scoreBoardObj = App42Services.Services.ScoreBoardService;
        scoreBoardObj.GetTopNRankersFromFacebook("DangerRushNormal", FB.AccessToken, 100, new FacebookNRankersCallBack());
    }

    public void StartUserCoroutine(string _uID, string coroutineName)
    {    
        // Starts the coroutine by method name with the user ID as its single argument, which lets
        // the callbacks start GetUserPhoto or GetUserFBProfile.
        StartCoroutine(coroutineName, _uID);
    }

    public IEnumerator GetUserPhoto(string userID)
    {

        // A cached photo is counted as done without a request, so PhotosDownloaded still reaches
        // PhotosToDOwnload.
        if (LeaderBoardData.LeaderBoardPhotos.ContainsKey(userID))
        {
            LeaderBoardData.PhotosDownloaded += 1;
            yield break;
        }

        WWW www = new WWW("https://graph.facebook.com/" + userID + "/picture?type=large");


        yield return www;

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Load Failed");
            // A failed photo still counts, so the count can reach PhotosToDOwnload.
            LeaderBoardData.PhotosDownloaded += 1;
            yield break;
        }
        
        // Checked again after the wait because the same user can be queued by both callbacks and
        // another coroutine may have stored the photo meanwhile.
        if(LeaderBoardData.LeaderBoardPhotos.ContainsKey(userID))
        {
			LeaderBoardData.LeaderBoardPhotos[userID] = www.texture;
				}
		else
		{
				LeaderBoardData.LeaderBoardPhotos.Add(userID,www.texture);
		}

        LeaderBoardData.PhotosDownloaded += 1;

    }

    public  IEnumerator GetUserFBProfile(string userID)
    {
       

		string url = "https://graph.facebook.com/"+userID+"/?fields=name";

		url += "&access_token="+FB.AccessToken;
        WWW www = new WWW(url);

        yield return www;

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("Load Failed");
            yield break;
        }

        IDictionary userData = Json.Deserialize(www.text) as IDictionary;
        
        // The global entry exists here: NRankersCallBack adds it right after starting this
        // coroutine, which pauses at the request before reaching this line.
        LeaderBoardData.LeaderBoardScores["global"][userID]["name"] = userData["name"].ToString();
       
    }
    
}



public class FacebookNRankersCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {
        Game game = (Game)response;

        for (int i = 0; i < game.GetScoreList().Count; i++)
        {
            string userID = game.GetScoreList()[i].GetFacebookProfile().GetId();
            Dictionary<string, string> scoreData = new Dictionary<string, string>();

           // For a user already in the global list, the global score is kept and only the name
           // comes from the Facebook profile.
           if(LeaderBoardData.LeaderBoardScores["global"].ContainsKey(userID))
            {    
                scoreData = new Dictionary<string, string>() { { "score", LeaderBoardData.LeaderBoardScores["global"][userID]["score"] }, { "name", game.GetScoreList()[i].GetFacebookProfile().GetName() } };
            }
            else
            {
              
                scoreData = new Dictionary<string, string>() { { "score", game.GetScoreList()[i].GetValue().ToString() }, { "name", game.GetScoreList()[i].GetFacebookProfile().GetName() } };
            }


            if(!LeaderBoardData.LeaderBoardScores["social"].ContainsKey(userID))
            {                
        		LeaderBoardData.LeaderBoardScores["social"].Add(userID,scoreData);
            }
			else
			{
				LeaderBoardData.LeaderBoardScores["social"][userID] = scoreData;
			} 
            
			DownloadLeadersBoardData.LeadersBoardDownloader.StartUserCoroutine(userID, "GetUserPhoto");

			// Each queued photo raises the total, including users the global callback also queues.
			LeaderBoardData.PhotosToDOwnload += 1;
		}
        
        

    }

    public void OnException(System.Exception e)
    {
        Debug.LogWarning("Exception : " + e);
    }
}
    
public class NRankersCallBack : App42CallBack
{
    public void OnSuccess(object response)
    {

        Game game = (Game)response;

   
        for (int i = 0; i < game.GetScoreList().Count; i++)
        {

            DownloadLeadersBoardData.LeadersBoardDownloader.StartUserCoroutine(game.GetScoreList()[i].GetUserName(), "GetUserFBProfile");
            
            // The name starts as the text "null" until it is copied from the social entry or
            // filled in by GetUserFBProfile.
            Dictionary<string, string> scoreData = new Dictionary<string, string>() { { "score", game.GetScoreList()[i].GetValue().ToString() } , { "name", "null" } };
            
            string name = game.GetScoreList()[i].GetUserName(); 
			
			if(LeaderBoardData.LeaderBoardScores["social"].ContainsKey(name))
			{
				
				// A friend's social entry takes the global score, and the global entry reuses the
				// friend's known name.
				LeaderBoardData.LeaderBoardScores["social"][name]["score"] = scoreData["score"];
				scoreData["name"] =  LeaderBoardData.LeaderBoardScores["social"][name]["name"];
			}
			

            DownloadLeadersBoardData.LeadersBoardDownloader.gameUsers.Add(game.GetScoreList()[i].GetUserName());
			
			if(!LeaderBoardData.LeaderBoardScores["global"].ContainsKey(name))
			{
				LeaderBoardData.LeaderBoardScores["global"].Add(name,scoreData);
			}
			
			else{
				LeaderBoardData.LeaderBoardScores["global"][name] = scoreData;
			}
			
			DownloadLeadersBoardData.LeadersBoardDownloader.StartUserCoroutine(name, "GetUserPhoto");
			
			LeaderBoardData.PhotosToDOwnload += 1;
		}

        // The list ends in the reverse of the order the scoreboard returned.
        DownloadLeadersBoardData.LeadersBoardDownloader.gameUsers.Reverse(); 

    }

    /// <summary>
    /// Only logs; neither the scores nor the photo counters change on failure.
    /// </summary>
    public void OnException(System.Exception e)
    {
        Debug.LogWarning("Exception : " + e);
    }
}
