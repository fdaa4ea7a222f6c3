/*
 * Plays the game's scenes frame by frame through Host and checks what the scripts leave behind:
 * menus, jet motion, floor and obstacle spawning, the HUD, crashes, score uploads, leaderboards,
 * notifications, slow motion and the material strobe. Because the scripts keep their state in
 * statics, the instance constructor loads an empty scene and resets those statics before every
 * test. Tests then build Facebook accounts and board scores, load a scene, and advance frames with
 * Frames or RunUntil while setting Input.touches or pressing keys.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using App42Services;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.scoreboard;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Drives the scripts through the example's scenes and the stand-ins. The scripts' statics are
/// shared, so each test starts from a reset.
/// </summary>
public class GameTests {

	/// <summary>
	/// Runs once before any test. The 800 by 480 screen puts the horizontal centre at x 400, which
	/// the touch positions below rely on, and "Empty" is a scene that creates no objects.
	/// </summary>
	static GameTests () {
		Scenes.Register ();
		Screen.width = 800;
		Screen.height = 480;
		Host.AddScene ("Empty", () => { });
	}

	// The last test's scene goes first, so that its scripts never start with this test's state.
	public GameTests () {
		Load ("Empty");
		Time.timeScale = 1;
		// Replaces any failing fetch installed by PhotoFails in an earlier test.
		WWW.fetch = FB.Graph;
		Input.touches = new Touch[0];
		FB.Accounts.Clear ();
		FB.IsLoggedIn = false;
		// Tests that never load MainMenu keep this NULL status, so they run without a connection.
		Services.ConnectionStatus = ConnectionStatus.NULL;
		Services.ScoreBoardService = new ScoreBoardService ();
		LeaderBoardData.LeaderBoardScores.Clear ();
		LeaderBoardData.LeaderBoardPhotos.Clear ();
		LeaderBoardData.PhotosToDOwnload = LeaderBoardData.PhotosDownloaded = 0;
		// Unity's bool conversion is false for a destroyed object as well as for null, so an
		// already destroyed downloader is not destroyed a second time.
		if (DownloadLeadersBoardData.LeadersBoardDownloader) {
			Object.Destroy (DownloadLeadersBoardData.LeadersBoardDownloader.gameObject);
		}
		DownloadLeadersBoardData.LeadersBoardDownloader = null;
	}

	// Facebook accounts, each with its score on the board when above 0.
	static void Accounts (params (string id, string name, int score)[] accounts) {
		foreach ((string id, string name, int score) in accounts) {
			FB.Accounts.Add (new[] { id, name });
			// A score of 0 adds the account without putting it on the board.
			if (score > 0) {
				Services.ScoreBoardService.SaveUserScore ("DangerRushNormal", id, score, null);
			}
		}
	}

	// That account's photo request fails, as on a network error.
	static void PhotoFails (string id) {
		// Only URLs containing this id followed by "/picture" throw. Every other URL is still
		// served by FB.Graph.
		WWW.fetch = url => url.Contains (id + "/picture") ? throw new Exception ("timed out") : FB.Graph (url);
	}

	static void Load (string scene) {
		Application.LoadLevel (scene);
		// One frame lets the new scene's scripts start before the test looks at them.
		Frames (1);
	}

	// Starts the loaded run with the floor generator off, so nothing is in the jet's way.
	static JetController Fly () {
		Find<FloorGenerator> ().gameObject.SetActive (false);
		Frames (1);
		return JetController.JetC;
	}

	static void Frames (int n) {
		for (int i = 0; i < n; i++) {
			Host.Frame ();
		}
	}

	/// <summary>
	/// The condition is checked before each frame, so a condition that is already true costs no
	/// frames. The result is the condition's value after at most maxFrames frames; with 100, it
	/// returns false if 100 frames pass without the condition coming true.
	/// </summary>
	static bool RunUntil (Func<bool> done, int maxFrames) {
		for (int i = 0; i < maxFrames && !done (); i++) {
			Host.Frame ();
		}
		return done ();
	}

	/// <summary>
	/// Takes the first object found and throws if there is none.
	/// </summary>
	static T Find<T> () where T : Object { return (T)Object.FindObjectsOfType (typeof (T))[0]; }

	static string[] Shown () { return Object.FindObjectsOfType (typeof (Text)).Select (t => ((Text)t).text).ToArray (); }

	/// <summary>
	/// Y 240 is the vertical middle of the 480-pixel screen.
	/// </summary>
	static void Touch (float x, TouchPhase phase) { Input.touches = new[] { new Touch { position = new Vector2 (x, 240), phase = phase } }; }

	/// <summary>
	/// The touch begins for one frame and is held as Moved for 15 frames. It is then lifted so that
	/// later frames see no touch.
	/// </summary>
	static void Swipe (float from, float to) {
		Touch (from, TouchPhase.Began);
		Frames (1);
		Touch (to, TouchPhase.Moved);
		Frames (15);
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// Captures the Game handed to OnSuccess. OnException rethrows, so a failed call fails the
	/// test.
	/// </summary>
	class Board : App42CallBack {
		public Game game;
		public void OnSuccess (object response) { game = (Game)response; }
		public void OnException (Exception e) { throw e; }
	}

	[Fact]
	public void TheIntroOpensTheMainMenu () {
		Load ("Intro");
		Frames (2);
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void SigningInShowsTheOnlinePanelAndFailingTheOfflinePanel () {
		Accounts (("1", "Ann", 0));
		Load ("MainMenu");
		Frames (2);
		Assert.Equal (ConnectionStatus.CONNECTED, Services.ConnectionStatus);
		// The only Text in the menu scene should read "online"; after a failed sign-in it should
		// read "offline".
		Assert.Equal (new[] { "online" }, Shown ());

		FB.Accounts.Clear ();
		FB.IsLoggedIn = false;
		Load ("MainMenu");
		Frames (2);
		Assert.Equal (ConnectionStatus.ERROR, Services.ConnectionStatus);
		Assert.Equal (new[] { "offline" }, Shown ());
	}

	[Fact]
	public void TheMenuStartsARun () {
		Load ("MainMenu");
		Frames (1);
		MainMenu.Menu.LoadScene ("Game");
		Frames (2);
		Assert.Equal (2, Application.loadedLevel);
		Assert.True (JetController.JetC);
	}

	[Fact]
	public void TheJetSpeedsUpAndSteersWhileTheCameraEasesTheOtherWay () {
		Load ("Game");
		JetController jet = Fly ();
		Assert.InRange (jet.Speed, 50, 51);
		// X 600 is right of the 400 centre, so holding there steers the jet right, to x above 1,
		// while the camera moves and rolls the other way.
		Touch (600, TouchPhase.Stationary);
		Frames (150);
		Assert.InRange (jet.Speed, 100, 101);
		Assert.True (jet.transform.position.x > 1);
		Transform camera = Find<CameraFollow> ().transform;
		Assert.True (camera.position.x < 0);
		Assert.True (camera.rotation.eulerAngles.z < 0);
	}

	[Fact]
	public void ASwipeOrAKeySetsOffOneEvadeAndTheEvadeDrivesTheJet () {
		Load ("Game");
		JetController jet = Fly ();
		Swipe (100, 400);
		Assert.Equal ("EvadeRight", jet.anim.trigger);
		// After the evade fires, the gesture is back to NONE, and ten further frames set no new
		// trigger, so one swipe gives exactly one evade.
		Assert.Equal (MyGestures.NONE, UInput.MyInput.gestureD.Gesture);
		jet.anim.trigger = null;
		Frames (10);
		Assert.Null (jet.anim.trigger);

		Host.Press (KeyCode.Q);
		Frames (1);
		Assert.Equal ("EvadeLeft", jet.anim.trigger);

		float x = jet.transform.position.x;
		jet.StartEvade ("Left");
		Frames (20);
		// While evading left, the jet moves more than 5 units left in 20 frames. After EndEvade,
		// its sideways velocity returns above -5 within 30 frames.
		Assert.True (jet.transform.position.x < x - 5);
		jet.EndEvade ();
		Frames (30);
		Assert.True (jet.GetComponent<Rigidbody> ().velocity.x > -5);
	}

	[Fact]
	public void ASwipeShorterThanMinDisSetsNoGesture () {
		Load ("Game");
		JetController jet = Fly ();
		// A 30-pixel swipe, from 400 to 430, fires no evade.
		Swipe (400, 430);
		Assert.Null (jet.anim.trigger);
	}

	[Fact]
	public void FloorAndObstaclesAppearAheadGoOnceFarBehindAndLevelsAddPrefabs () {
		Load ("Game");
		FloorGenerator floor = Find<FloorGenerator> ();
		foreach (GameObject prefab in new[] { floor.obstaclesPrefabsLVL1, floor.obstaclesPrefabsLVL2, floor.obstaclesPrefabsLVL3, floor.obstaclesPrefabsLVL4 }.SelectMany (l => l)) {
			prefab.tag = "Untagged";
		}
		Frames (30);
		Transform jet = JetController.JetC.transform;
		GameObject[] groups = Object.FindObjectsOfType (typeof (GameObject)).Cast<GameObject> ().Where (g => g.name.EndsWith ("Group")).ToArray ();
		Assert.Contains (groups, g => g.name == "FloorGroup" && g.transform.position.z > jet.position.z);
		GameObject obstacles = groups.First (g => g.name == "ObstacleGroup");
		Assert.True (obstacles.transform.position.z > jet.position.z);

		// The group is handed its remover once its last obstacle is placed.
		Assert.True (RunUntil (() => obstacles.GetComponent<DestroyObstaclesSegment> () != null, 300));

		// Moving the jet 210 units past the group lets the remover destroy it on the next frame,
		// and Unity's bool conversion then reads false.
		jet.position = new Vector3 (jet.position.x, jet.position.y, obstacles.transform.position.z + 210);
		Frames (1);
		Assert.False (obstacles);

		// Passing the first level puts level-2 prefabs into the level-1 list, which is checked
		// here by its first entry.
		Assert.True (RunUntil (() => floor.obstaclesPrefabsLVL1.Contains (floor.obstaclesPrefabsLVL2[0]), 600));
	}

	[Fact]
	public void TheHudFollowsTheJet () {
		Load ("Game");
		JetController jet = Fly ();
		Frames (30);
		GameGestor gestor = Find<GameGestor> ();
		// The distance is the jet's z truncated to an int. A speed of 50 would show as "180 KM/h",
		// since 50 × 3.6 = 180.
		Assert.Equal ((int)jet.transform.position.z + " Mts", gestor.disText.text);
		Assert.Equal ((int)(jet.Speed * 3.6f) + " KM/h", gestor.velText.text);
		Assert.NotEqual ("0 Mts", gestor.disText.text);
	}

	[Fact]
	public void ACrashEndsTheRunUploadsTheDistanceSlowsTimeAndShowsTheMenu () {
		// Signing in first sets the connection, which lets the crash upload a score.
		Accounts (("1", "Ann", 0));
		Load ("MainMenu");
		Frames (2);
		Load ("Game");
		GameObject rock = Find<FloorGenerator> ().obstaclesPrefabsLVL1[0];
		JetController jet = Fly ();
		// The rock is placed 30 units ahead at the jet's lowest height, so the jet flies into it.
		Object.Instantiate (rock, new Vector3 (0, jet.minYPos, 30), Quaternion.identity);
		Assert.True (RunUntil (() => !JetController.JetC, 100));
		Frames (3);
		Assert.False (jet);
		Assert.True (Time.timeScale < 1);
		// The uploaded score is the run's distance, stored as a string under account "1" on the
		// global board.
		Assert.Equal (GameGestor.dis.ToString (), LeaderBoardData.LeaderBoardScores["global"]["1"]["score"]);
		// Time runs at full speed again once the menu slides in.
		Assert.True (RunUntil (() => InGameMenu.menu.anim.trigger == "Menu_In", 300));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void AScoreIsNotUploadedWithoutAConnection () {
		Accounts (("1", "Ann", 0));
		Load ("Game");
		// The connection status is still NULL here, so the uploader saves nothing and its object
		// is gone two frames later.
		ScoreUploader.CreateScoreUploader (50);
		Frames (2);
		Board board = new Board ();
		Services.ScoreBoardService.GetTopNRankers ("DangerRushNormal", 100, board);
		Assert.Empty (board.game.GetScoreList ());
		Assert.DoesNotContain (Object.FindObjectsOfType (typeof (GameObject)), g => g.name == "ScoreUploader");
	}

	[Fact]
	public void TheGameOverMenuRestartsAfterASecondOrGoesHome () {
		Load ("Game");
		JetController jet = Fly ();
		InGameMenu.menu.RestartGame ();
		// The restart keeps the old jet for 45 frames and replaces it by frame 55, staying in
		// scene 2.
		Frames (45);
		Assert.True (jet);
		Frames (10);
		Assert.False (jet);
		Assert.True (JetController.JetC);
		Assert.Equal (2, Application.loadedLevel);

		InGameMenu.menu.Home ();
		Frames (1);
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void SigningInDownloadsBothBoardsWithNamesAndPhotos () {
		Accounts (("1", "Ann", 300), ("2", "Bob", 500));
		Load ("MainMenu");
		Frames (3);
		foreach (string board in new[] { "social", "global" }) {
			Assert.Equal ("Ann", LeaderBoardData.LeaderBoardScores[board]["1"]["name"]);
			Assert.Equal ("500", LeaderBoardData.LeaderBoardScores[board]["2"]["score"]);
		}
		// Every account with a board score has a photo stored, and the two download counters
		// agree.
		Assert.Equal (new[] { "1", "2" }, LeaderBoardData.LeaderBoardPhotos.Keys.OrderBy (k => k));
		Assert.Equal (LeaderBoardData.PhotosToDOwnload, LeaderBoardData.PhotosDownloaded);
	}

	[Fact]
	public void AFriendAlreadyOnTheGlobalBoardKeepsItsGlobalScore () {
		Accounts (("1", "Ann", 300), ("2", "Bob", 500));
		Load ("MainMenu");
		Frames (3);
		// Ann's 900 is set after the download, so the global list is out of order when the screen
		// builds it.
		LeaderBoardData.LeaderBoardScores["global"]["2"]["score"] = "900";
		// Fetching the friends' ranking again takes Bob's edited global score of 900 in place of
		// his board score.
		Services.ScoreBoardService.GetTopNRankersFromFacebook ("DangerRushNormal", FB.AccessToken, 100, new FacebookNRankersCallBack ());
		Assert.Equal ("900", LeaderBoardData.LeaderBoardScores["social"]["2"]["score"]);
	}

	[Fact]
	public void TheLeaderboardScreenListsHighestFirstThoughAPhotoFails () {
		Accounts (("1", "Ann", 300), ("2", "Bob", 500));
		PhotoFails ("2");
		Load ("MainMenu");
		Frames (3);
		// Ann now leads the global board, though stored after Bob.
		LeaderBoardData.LeaderBoardScores["global"]["1"]["score"] = "900";
		MainMenu.Menu.ShowLeadersBoard ();
		Frames (1);
		LeadersBoardManager board = Find<LeadersBoardManager> ();
		// Each line reads rank, name and score, highest score first. The social board still holds
		// Ann's 300, so only the global list changes order.
		Assert.Equal ("1. Ann 900\n2. Bob 500\n", board.global.text);
		Assert.Equal ("1. Bob 500\n2. Ann 300\n", board.social.text);
	}

	[Fact]
	public void PassingScoresShowsEachUserLowestFirstWithOrWithoutAPhotoAndNothingAfterTheLast () {
		// Bob at 20 is passed before Cid at 40. Bob's photo request fails, so his notice shows no
		// texture.
		Accounts (("1", "Ann", 0), ("2", "Bob", 20), ("3", "Cid", 40));
		PhotoFails ("2");
		Load ("MainMenu");
		Frames (3);
		Load ("Game");
		Fly ();
		NotificationManager notice = NotificationManager.Notification;
		Assert.True (RunUntil (() => notice.playerNameText.text != null, 200));
		Assert.Equal ("Bob", notice.playerNameText.text);
		Assert.Null (notice.playerPhotoContainer.texture);
		Assert.True (GameGestor.dis > 20);
		Assert.True (RunUntil (() => notice.playerNameText.text == "Cid", 200));
		Assert.Same (LeaderBoardData.LeaderBoardPhotos["3"], notice.playerPhotoContainer.texture);

		// Clearing the name and capturing standard error shows that, after the last user is
		// passed, 20 frames neither show a new name nor log an exception.
		notice.playerNameText.text = null;
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter ();
		Console.SetError (log);
		Frames (20);
		Console.SetError (error);
		Assert.Null (notice.playerNameText.text);
		Assert.DoesNotContain ("Exception", log.ToString ());
	}

	[Fact]
	public void SlowMotionRampsTimeDownAndBack () {
		Load ("Game");
		Fly ();
		// Time drops below 0.3 within four frames and climbs back to 1 within 200.
		GameGestor.gameManager.SlowMotion (1);
		Frames (4);
		Assert.True (Time.timeScale < 0.3f);
		Assert.True (RunUntil (() => Time.timeScale >= 1, 200));
	}

	[Fact]
	public void TheMaterialBlendsTowardATargetAndReturnTakesAPhoto () {
		Load ("Game");
		MaterialStrover strover = Find<MaterialStrover> ();
		Frames (25);
		Color blended = strover.diffMaterial.color;
		// The blended colour must be within 0.05, summed over the red, green and blue differences,
		// of one of the strobe's materials.
		Assert.Contains (strover.materials, m => Math.Abs (m.color.r - blended.r) + Math.Abs (m.color.g - blended.g) + Math.Abs (m.color.b - blended.b) < 0.05f);

		Host.Press (KeyCode.Return);
		Frames (1);
		// The capture is named from the current time and is deleted after the check.
		string capture = "cap " + Time.time;
		Assert.True (File.Exists (capture));
		File.Delete (capture);
	}
}
