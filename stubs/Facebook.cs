// A plain stand-in for Facebook sign-in and the Graph, not its SDK: the accounts are the ones the
// example or a test adds, the first being the player and the rest the player's friends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

public static class FB {
	const string graph = "https://graph.facebook.com/";

	// Each account is { id, name }.
	public static readonly List<string[]> Accounts = new List<string[]> ();
	public static bool IsLoggedIn;
	public static string UserId, AccessToken;

	// Logs the player in, or with no account set stays logged out and hands the callback an error.
	public static void Login (string scope, Action<string> callback) {
		if (Accounts.Count == 0) {
			callback ("no Facebook account");
			return;
		}
		IsLoggedIn = true;
		UserId = Accounts[0][0];
		AccessToken = Guid.NewGuid ().ToString ("N");
		callback (null);
	}

	// Answers {id}/picture... with placeholder bytes and {id}/?fields=name&access_token=... with the name.
	public static byte[] Graph (string url) {
		string path = url.StartsWith (graph) ? url.Substring (graph.Length) : "";
		int slash = path.IndexOf ('/');
		string[] account = slash < 0 ? null : Accounts.Find (a => a[0] == path.Substring (0, slash));
		string query = path.Substring (slash + 1);
		if (account != null && query.StartsWith ("picture")) {
			return Encoding.UTF8.GetBytes ("picture of " + account[0]);
		}
		if (account != null && IsLoggedIn && query == "?fields=name&access_token=" + AccessToken) {
			return JsonSerializer.SerializeToUtf8Bytes (new Dictionary<string, string> { { "name", account[1] } });
		}
		throw new Exception ("Graph cannot answer " + url);
	}
}

namespace Facebook.MiniJSON {

	public static class Json {
		// Objects become Dictionary<string, object> and arrays List<object>.
		public static object Deserialize (string json) {
			using (JsonDocument document = JsonDocument.Parse (json)) {
				return Value (document.RootElement);
			}
		}

		static object Value (JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				return e.EnumerateObject ().ToDictionary (p => p.Name, p => Value (p.Value));
			case JsonValueKind.Array:
				return e.EnumerateArray ().Select (Value).ToList ();
			case JsonValueKind.String:
				return e.GetString ();
			case JsonValueKind.Number:
				return e.TryGetInt64 (out long n) ? (object)n : e.GetDouble ();
			case JsonValueKind.True:
			case JsonValueKind.False:
				return e.GetBoolean ();
			default:
				return null;
			}
		}
	}
}
