// A plain stand-in for the App42 backend's scoreboard, not its client: the scores are kept in
// memory for the process and each call answers at once through its callback.
using System.Collections.Generic;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp.game;

namespace com.shephertz.app42.paas.sdk.csharp {

	public interface App42CallBack {
		void OnSuccess (object response);
		void OnException (System.Exception e);
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.game {

	public class Game {
		readonly List<Score> scores;

		public Game (List<Score> scores) { this.scores = scores; }

		public List<Score> GetScoreList () { return scores; }
	}

	public class Score {
		internal string gameName, userName;
		internal double value;
		internal FacebookProfile profile;

		public string GetUserName () { return userName; }
		public double GetValue () { return value; }
		public FacebookProfile GetFacebookProfile () { return profile; }
	}

	public class FacebookProfile {
		internal string id, name;

		public string GetId () { return id; }
		public string GetName () { return name; }
	}
}

namespace com.shephertz.app42.paas.sdk.csharp.scoreboard {

	public class ScoreBoardService {
		readonly List<Score> saved = new List<Score> ();

		public void SaveUserScore (string gameName, string userName, double gameScore, App42CallBack callBack) {
			Score score = new Score { gameName = gameName, userName = userName, value = gameScore };
			saved.Add (score);
			callBack?.OnSuccess (new Game (new List<Score> { score }));
		}

		public void GetTopNRankers (string gameName, int max, App42CallBack callBack) {
			// Nothing in this stub ever reports through OnException here, while the real service
			// sends its failures there.
			callBack.OnSuccess (new Game (Best (gameName).Take (max).ToList ()));
		}

		// Only the users that Facebook knows, each with its profile.
		public void GetTopNRankersFromFacebook (string gameName, string accessToken, int max, App42CallBack callBack) {
			if (!FB.IsLoggedIn || accessToken != FB.AccessToken) {
				callBack.OnException (new System.Exception ("invalid Facebook access token"));
				return;
			}
			List<Score> top = new List<Score> ();
			foreach (Score s in Best (gameName)) {
				string[] account = FB.Accounts.Find (a => a[0] == s.userName);
				if (account != null && top.Count < max) {
					top.Add (new Score { gameName = gameName, userName = s.userName, value = s.value, profile = new FacebookProfile { id = account[0], name = account[1] } });
				}
			}
			callBack.OnSuccess (new Game (top));
		}

		// Each user's best score on that board, highest first.
		IEnumerable<Score> Best (string gameName) {
			return saved.Where (s => s.gameName == gameName).GroupBy (s => s.userName)
				.Select (g => g.OrderByDescending (s => s.value).First ()).OrderByDescending (s => s.value);
		}
	}
}
