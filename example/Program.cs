/*
 * Drives the game without the Unity player. Scenes.Register hands Host one builder per scene and
 * turns the shared leaderboard objects into named prefabs. Main then queues the Intro scene and
 * feeds each line of standard input to Run. Run changes the state the game scripts read
 * (FB.Accounts, the scoreboard, Input, Host's frame loop) or prints what the scene holds. Register
 * must come first, because Application.LoadLevel finds a scene by its index among the registered
 * names. The game only advances when a "frames" command calls Host.Frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using App42Services;

/// <summary>
/// What the editor's scenes and prefabs would do: builds the objects and wires their fields.
/// </summary>
public static class Scenes {

	/// <summary>
	/// The scene builders run only when their level loads. The two prefabs are built now and taken
	/// out of the scene, so scene loads never destroy them and Resources.Load finds them by the
	/// name given.
	/// </summary>
	public static void Register () {
		Host.AddScene ("Intro", BuildIntro);
		Host.AddScene ("MainMenu", BuildMainMenu);
		Host.AddScene ("Game", BuildGame);
		Host.Prefab (Add<DownloadLeadersBoardData> ("DownloadLeadersBoardData").gameObject, "DownloadLeadersBoardData");
		// The two Text children are built under the board so that Prefab takes the whole tree out,
		// and each Instantiate copy points social and global at its own children.
		LeadersBoardManager board = Add<LeadersBoardManager> ("LeadersBoard");
		board.social = Add<Text> ("Social", board.gameObject);
		board.global = Add<Text> ("Global", board.gameObject);
		Host.Prefab (board.gameObject, "LeadersBoard");
	}

	public static void BuildIntro () {
		Add<IntroScene> ("Intro");
	}

	public static void BuildMainMenu () {
		MainMenu menu = Add<MainMenu> ("MainMenu");
		menu.onlineMenu = Add<Text> ("OnlineMenu", menu.gameObject).gameObject;
		menu.onlineMenu.GetComponent<Text> ().text = "online";
		menu.offlineMenu = Add<Text> ("OfflineMenu", menu.gameObject).gameObject;
		menu.offlineMenu.GetComponent<Text> ().text = "offline";
		menu.leadersBoardCanvas = new GameObject ("LeadersBoardCanvas");
	}

	public static void BuildGame () {
		JetController jet = Add<JetController> ("Jet");
		jet.gameObject.AddComponent<Rigidbody> ();
		// The collider is a box around the jet. It touches a 4-wide obstacle at the same height
		// when the x distance is under (2+4)/2 = 3 and the z distance is under (3+4)/2 = 3.5.
		jet.gameObject.AddComponent<Collider> ().size = new Vector3 (2, 1, 3);
		jet.anim = jet.gameObject.AddComponent<Animator> ();
		jet.explosionFX = Host.Prefab (new GameObject ("Explosion"));
		jet.damageFX = Host.Prefab (new GameObject ("Damage"));
		jet.minYPos = 2;
		jet.transform.position = new Vector3 (0, jet.minYPos, 0);
		Add<CameraFollow> ("Camera").pc = jet;
		UInput input = Add<UInput> ("UInput");
		input.gestureD = input.gameObject.AddComponent<GestureDetect> ();
		input.gestureD.timmer = 0.2f;
		FloorGenerator floor = Add<FloorGenerator> ("FloorGenerator");
		floor.floorResolution = new Vector2 (100, 200);
		floor.floorPrefabSize = 20;
		floor.floorPrefabs = new[] { Host.Prefab (new GameObject ("Floor")) };
		floor.borderPrefab = Host.Prefab (new GameObject ("Border"));
		// Each level gets a one-item list: a box of side 4 tagged Obstacle at the jet's starting
		// height, so it overlaps the jet in y whenever both stand at that height.
		floor.obstaclesPrefabsLVL1 = Obstacles ("Rock", jet.minYPos);
		floor.obstaclesPrefabsLVL2 = Obstacles ("Tower", jet.minYPos);
		floor.obstaclesPrefabsLVL3 = Obstacles ("Wall", jet.minYPos);
		floor.obstaclesPrefabsLVL4 = Obstacles ("Mine", jet.minYPos);
		GameGestor gestor = Add<GameGestor> ("GameGestor");
		gestor.disText = Add<Text> ("Distance", gestor.gameObject);
		gestor.velText = Add<Text> ("Speed", gestor.gameObject);
		InGameMenu menu = Add<InGameMenu> ("InGameMenu");
		menu.anim = menu.gameObject.AddComponent<Animator> ();
		Add<HighScoreWallGenerator> ("HighScoreWallGenerator");
		NotificationManager notification = Add<NotificationManager> ("Notification");
		notification.playerNameText = Add<Text> ("Passed", notification.gameObject);
		notification.playerPhotoContainer = Add<RawImage> ("Photo", notification.gameObject);
		MaterialStrover strover = Add<MaterialStrover> ("MaterialStrover");
		strover.materials = new[] { new Material { color = Color.red }, new Material { color = Color.green }, new Material { color = Color.blue } };
		strover.diffMaterial = new Material { color = Color.white };
		Add<DayNightController> ("DayNightController");
		Add<TakePhoto> ("TakePhoto");
	}

	static List<GameObject> Obstacles (string name, float y) {
		GameObject obstacle = new GameObject (name) { tag = "Obstacle" };
		obstacle.AddComponent<Collider> ().size = new Vector3 (4, 4, 4);
		obstacle.transform.position = new Vector3 (0, y, 0);
		return new List<GameObject> { Host.Prefab (obstacle) };
	}

	static T Add<T> (string name, GameObject parent = null) where T : Component, new() {
		GameObject go = new GameObject (name);
		go.transform.parent = parent == null ? null : parent.transform;
		return go.AddComponent<T> ();
	}
}

/// <summary>
/// The start: loads the intro, then plays the commands read from standard input, one a line.
/// </summary>
public static class Program {

	public static void Main () {
		Scenes.Register ();
		// Every WWW request is answered at once by the Facebook stub's Graph.
		WWW.fetch = FB.Graph;
		Screen.width = 800;
		Screen.height = 480;
		// This only records the scene's index. The Intro objects are built at the end of the first
		// frame, so that frame runs on an empty scene.
		Application.LoadLevel ("Intro");
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// A blank line gives an empty array; words[0] in Run then throws, and the catch below
			// reports it like any bad command.
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			try {
				Run (words);
			} catch (Exception e) {
				// Errors from a method run through reflection ("click") come wrapped, so the inner
				// exception's message is the useful one. The loop then goes on with the next line.
				Console.Error.WriteLine ("cannot read '" + line + "': " + (e.InnerException ?? e).Message);
			}
		}
	}

	static void Run (string[] words) {
		switch (words[0]) {
		case "fb":
			// The first account added becomes the player at login. The name is the rest of the
			// line, so "fb 7 Ann Lee" stores { "7", "Ann Lee" }.
			FB.Accounts.Add (new[] { words[1], string.Join (" ", words.Skip (2)) });
			break;
		case "score":
			// Saves straight to the board the game reads, with no callback and no login needed, as
			// a score from another player would appear.
			Services.ScoreBoardService.SaveUserScore ("DangerRushNormal", words[1], int.Parse (words[2]), null);
			break;
		case "frames":
			// A count of zero or less runs no frame.
			for (int i = int.Parse (words[1]); i > 0; i--) {
				Host.Frame ();
			}
			break;
		case "touch":
			// The touches stay set for every following frame until the next touch command, and
			// "touch" alone clears them. For example, "touch 400 240 Began" puts one touch at the
			// centre of the 800 by 480 screen.
			Input.touches = words.Length == 1 ? new Touch[0] : new[] { new Touch {
				position = new Vector2 (float.Parse (words[1]), float.Parse (words[2])), phase = Enum.Parse<TouchPhase> (words[3]) } };
			break;
		case "key":
			// Host clears pressed keys at the end of each frame, so the key counts as down during
			// the next frame only.
			Host.Press (Enum.Parse<KeyCode> (words[1]));
			break;
		case "click":
			string[] call = words[1].Split ('.');
			// The type is looked up in the game's own assembly, and a missing name throws. Only
			// public methods are found. With an argument, its text is converted to the first
			// parameter's type.
			Type type = typeof (MainMenu).Assembly.GetType (call[0], true);
			MethodInfo method = type.GetMethod (call[1]);
			object[] args = words.Length > 2 ? new[] { Convert.ChangeType (words[2], method.GetParameters ()[0].ParameterType) } : null;
			// The method runs on the first live object of that type. With none, indexing the empty
			// array throws and the command is reported.
			method.Invoke (UnityEngine.Object.FindObjectsOfType (type)[0], args);
			break;
		case "show":
			// Only objects that are in the scene, active, under active parents and not destroyed
			// are listed, so prefabs never appear.
			foreach (Text text in UnityEngine.Object.FindObjectsOfType (typeof (Text)).Cast<Text> ()) {
				Console.WriteLine (text.gameObject.name + ": " + text.text);
			}
			// Then one entry per object name with its count, sorted by name, such as "objects:
			// Camera 1, Jet 1".
			Console.WriteLine ("objects: " + string.Join (", ", UnityEngine.Object.FindObjectsOfType (typeof (GameObject))
				.GroupBy (o => o.name).OrderBy (g => g.Key).Select (g => g.Key + " " + g.Count ())));
			break;
		default:
			throw new ArgumentException ("no such command");
		}
	}
}
