// The editor's part for the scripts: builds the gameplay scene from code, then turns typed lines
// into button clicks, trigger contacts and frames (see the README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;

/// <summary>
/// Keeps no state of its own: every object it finds or drives sits in Engine.Objects, so each scene
/// load replaces all of it.
/// </summary>
public static class Example
{
	const string Scene = "PlayableScene(Morning)";
	static readonly string[] Keys = { "Coins", "Tank1", "LevelOpen", "onfail", "Rated", "RateSeen", "InventoryStoredToLoad" };

	public static void Main ()
	{
		Load ();
		string line;
		// Stops at end of input or on a line that is exactly quit once trimmed; every other line
		// goes to Run.
		while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
			Run (line);
		}
		// Iterates a copy because a handler that creates a GameObject would add to Engine.Objects
		// while the list itself is being enumerated.
		foreach (var o in Engine.Objects.ToList ()) {
			Engine.Send (o, "OnApplicationQuit");
		}
	}

	/// <summary>Loads the gameplay scene and runs its first frame.</summary>
	public static void Load ()
	{
		// This order gives the build indices that Frame writes to Application.loadedLevel: the
		// gameplay scene is 3 and MainMenu is 2.
		Engine.BuildScenes = new[] { "Splash", "Loading", "MainMenu", Scene };
		// Frame calls the builder after clearing Engine.Objects, so every load of this scene, a
		// restart included, builds a fresh set of objects.
		Engine.Builders [Scene] = Build;
		// LoadScene only marks the scene pending; nothing exists until this frame builds it and
		// runs Awake, sceneLoaded, Start and Update once.
		SceneManager.LoadScene (Scene);
		Engine.Frame (0.02f);
	}

	/// <summary>
	/// A missing name throws ArgumentException, which Run catches and prints.
	/// </summary>
	public static GameObject Find (string name) => Engine.Objects.FirstOrDefault (o => o.name == name) ?? throw new ArgumentException ("no object " + name);

	/// <summary>Runs one typed line: click, enter, wait or show.</summary>
	public static void Run (string line)
	{
		// Empty entries are dropped, so repeated spaces do not shift the words.
		var w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Only parse, lookup and conversion errors are caught and printed, so the input loop keeps
		// running after a bad line.
		try {
			if (w.Length == 0) {
				return;
			} else if (w [0] == "click" && (w.Length == 3 || w.Length == 4)) {
				// A fourth word becomes a bool if bool.TryParse accepts it, else an
				// invariant-culture float: "click GameController OnFailAfter 1" passes 1f, which
				// Send converts to the parameter's type.
				object arg = w.Length == 3 ? null : bool.TryParse (w [3], out var b) ? b : float.Parse (w [3], CultureInfo.InvariantCulture);
				if (!Engine.Send (Find (w [1]), w [2], arg)) {
					Console.WriteLine ($"{w [1]} has no method {w [2]}");
				}
			} else if (w [0] == "enter" && w.Length == 3) {
				GameObject trigger = Find (w [1]), other = Find (w [2]);
				// Each side gets the other's Collider; an object without one passes null, and Send
				// then looks for a parameterless OnTriggerEnter instead.
				Engine.Send (trigger, "OnTriggerEnter", other.GetComponent<Collider> ());
				Engine.Send (other, "OnTriggerEnter", trigger.GetComponent<Collider> ());
			} else if (w [0] == "wait" && w.Length == 2) {
				// Seconds are unscaled and rounded to 0.02 s frames: wait 1.9 runs 95 frames,
				// which at timeScale 0.3 advance scaled time by only 0.57 s.
				for (int i = (int)Math.Round (float.Parse (w [1], CultureInfo.InvariantCulture) / 0.02f); i > 0; i--) {
					Engine.Frame (0.02f);
				}
			} else if (w [0] == "show" && w.Length == 1) {
				Console.WriteLine ($"scene {SceneManager.GetActiveScene ().name} ({Application.loadedLevel}), timeScale {Time.timeScale}, CurrLevelIndex {GlobalScripts.CurrLevelIndex}");
				Console.WriteLine ("active: " + string.Join (" ", Engine.Objects.Where (o => o.activeInHierarchy).Select (o => o.name)));
				Console.WriteLine (string.Join (", ", Keys.Select (k => k + " = " + PlayerPrefs.GetInt (k))));
				GameObject cam = Find ("MainCamera");
				Console.WriteLine ($"car {Find ("Car").transform.position}, camera {cam.transform.position}");
				Console.WriteLine ($"CameraControl {cam.GetComponent<CameraControl> ().enabled}, SmoothFolloww {cam.GetComponent<SmoothFolloww> ().enabled}");
			} else {
				Console.WriteLine ("cannot read: " + line);
			}
		} catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException) {
			Console.WriteLine (e.Message);
		}
	}

	static GameObject Make (string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
	{
		var o = new GameObject (name) { tag = tag };
		o.transform.position = new Vector3 (x, y, z);
		o.SetActive (active);
		return o;
	}

	static AudioClip Clip (string name) => new AudioClip { name = name };

	static void Build ()
	{
		// One object per name; the names in the second list start inactive, so AttemptImage is
		// active and PlayButton is not.
		var ui = "PlayButton AttemptImage SkipButton CAdd Obj1 ContinueBtn SuccessPanel FailedPanel PausedPanel GameControls CommercialPanel PauseBtn MobileControls RccCanvas CameraButton RatePanel"
			.Split (' ').ToDictionary (n => n, n => Make (n, active: !"PlayButton CAdd SuccessPanel FailedPanel PausedPanel GameControls CommercialPanel PauseBtn CameraButton RatePanel".Split (' ').Contains (n)));

		// All four controller scripts share one object, so a click on GameController reaches
		// whichever of them defines the method.
		var controller = Make ("GameController", tag: "GameController");
		controller.AddComponent<AudioSource> ();
		var manager = controller.AddComponent<GameManager> ();
		var dialogs = controller.AddComponent<GameDialogs> ();
		var menu = controller.AddComponent<VehicleMenu> ();

		var cam = Make ("MainCamera", 0, 5, -15, "MainCamera");
		cam.AddComponent<Camera> ();
		cam.AddComponent<AudioSource> ().Play ();
		cam.AddComponent<CameraControl> ();
		cam.AddComponent<SmoothFolloww> ().enabled = false;

		var car = Make ("Car", tag: "Player");
		car.AddComponent<Collider> ();
		var carScript = car.AddComponent<Player_Car_Script> ();
		// The car sits at the origin, so these views keep their positions as offsets and move with
		// it: with the car at Position2 (200, 0, 0), ViewTwo is at (200, 3, -8).
		Make ("ViewOne", -6, 3, 0).transform.parent = car.transform;
		Make ("ViewTwo", 0, 3, -8).transform.parent = car.transform;
		Make ("ViewThree", 6, 3, 0).transform.parent = car.transform;

		for (int i = 1; i <= 3; i++) {
			var coin = Make ("Coin" + i, 0, 0, 10 * i);
			coin.AddComponent<Collider> ();
			coin.AddComponent<MeshRenderer> ();
			coin.AddComponent<Cions> ().GameManager = controller;
		}
		Make ("StuntStart", 0, 0, 40, "Stunt_Started_Point").AddComponent<Collider> ();
		Make ("StuntEnd", 0, 0, 60, "Stunt_End_Point").AddComponent<Collider> ();

		// Five levels and five start positions at x 100 to 500, matched by index; CurrLevelIndex 1
		// pairs Level2 with Position2.
		var levels = Enumerable.Range (1, 5).Select (i => Make ("Level" + i)).ToArray ();
		menu.playerPositions = Enumerable.Range (1, 5).Select (i => Make ("Position" + i, 100 * i, 0, 0)).ToArray ();
		menu.level1 = levels [0];
		menu.level2 = levels [1];
		menu.level3 = levels [2];
		menu.level4 = levels [3];
		menu.level5 = levels [4];
		menu.Player = car;
		menu.cam = cam;

		manager.maincamera = cam;
		manager.PlayButton = ui ["PlayButton"];
		manager.AttemptImage = ui ["AttemptImage"];
		manager.skipButton = ui ["SkipButton"];
		manager.CAdd = ui ["CAdd"];
		manager.obj1 = ui ["Obj1"];
		manager.ContinueBtn = ui ["ContinueBtn"];
		manager.RatePanel = ui ["RatePanel"];
		manager.buttonSound = Clip ("buttonSound");

		dialogs.successPanel = ui ["SuccessPanel"];
		dialogs.failedPanel = ui ["FailedPanel"];
		dialogs.pausedPanel = ui ["PausedPanel"];
		dialogs.GameControls = ui ["GameControls"];
		dialogs.commercialpanel = ui ["CommercialPanel"];
		dialogs.PauseBtn = ui ["PauseBtn"];
		dialogs.mobileControls = ui ["MobileControls"];
		dialogs.RccCanvas = ui ["RccCanvas"];
		// The dialogs and the car script hold the same VehicleMenu component that the controller
		// carries.
		dialogs.temp = menu;
		dialogs.lvlComplete = Clip ("lvlComplete");
		dialogs.lvlFail = Clip ("lvlFail");
		dialogs.buttonSound = Clip ("buttonSound");

		carScript.GM_Obj = menu;
		carScript.cam = cam;
		carScript.Camera_Button = ui ["CameraButton"];
	}
}
