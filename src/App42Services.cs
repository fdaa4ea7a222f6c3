using com.shephertz.app42.paas.sdk.csharp.scoreboard;

namespace App42Services {

	public enum ConnectionStatus { NULL, CONNECTING, CONNECTED, ERROR }

	/// <summary>
	/// The App42 connection status and the program's one scoreboard service.
	/// </summary>
	public class Services {

		public static ConnectionStatus ConnectionStatus = ConnectionStatus.NULL;

		public static ScoreBoardService ScoreBoardService = new ScoreBoardService ();
	}
}
