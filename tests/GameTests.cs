using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;
using Xunit;

// The engine stand-in's state is static: one test at a time, each on a freshly loaded scene.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter output = new StringWriter ();

	public GameTests ()
	{
		Console.SetOut (output);
		// PlayerPrefs values live in a static dictionary and outlive a test, so each key the game
		// uses is reset first.
		foreach (var key in new[] { "Coins", "Tank1", "LevelOpen", "onfail", "Rated", "RateSeen", "InventoryStoredToLoad" }) {
			PlayerPrefs.SetInt (key, 0);
		}
		GlobalScripts.CurrLevelIndex = 0;
		Example.Load ();
	}

	/// <summary>
	/// A line that fails to parse or names a missing object is printed, not thrown, so only the
	/// assertions fail a test.
	/// </summary>
	static void Run (params string[] lines) => Array.ForEach (lines, Example.Run);
	/// <summary>
	/// Uses activeInHierarchy, so an object under an inactive parent counts as inactive.
	/// </summary>
	static bool Active (string name) => Example.Find (name).activeInHierarchy;
	static GameObject Camera => Example.Find ("MainCamera");

	static float Distance (string a, string b)
	{
		Vector3 p = Example.Find (a).transform.position, q = Example.Find (b).transform.position;
		return (float)Math.Sqrt ((p.x - q.x) * (p.x - q.x) + (p.y - q.y) * (p.y - q.y) + (p.z - q.z) * (p.z - q.z));
	}

	[Fact]
	public void StartingALevelFreezesThenRunsTime ()
	{
		Run ("click GameController StratGameAfterIntro");
		Assert.Equal (0, Time.timeScale);
		Assert.True (Active ("PlayButton"));
		Run ("click GameController StartGame");
		Assert.Equal (1, Time.timeScale);
		Assert.True (Active ("PauseBtn") && Active ("GameControls"));
	}

	[Fact]
	public void OnlyTheCarCollectsACoinWhichGoesTwoSecondsLater ()
	{
		PlayerPrefs.SetInt ("Coins", 5);
		Run ("enter Coin1 StuntStart");
		Assert.Equal (5, PlayerPrefs.GetInt ("Coins"));
		Run ("enter Coin1 Car");
		Assert.Equal (6, PlayerPrefs.GetInt ("Coins"));
		Assert.False (Example.Find ("Coin1").GetComponent<MeshRenderer> ().enabled);
		// 1.9 s is 95 frames at timeScale 1; the next 0.2 s carries the total past 2 s.
		Run ("wait 1.9");
		Assert.True (Active ("Coin1"));
		Run ("wait 0.2");
		Assert.False (Active ("Coin1"));
	}

	[Fact]
	public void StuntCameraGlidesStepsAndIsUndoneAtTheEnd ()
	{
		// After the stunt start the scale is 0.3, so wait 2 runs 100 frames but only 0.6 s of
		// scaled time.
		Run ("click GameController StartGame", "enter StuntStart Car", "wait 2");
		Assert.Equal (0.3f, Time.timeScale);
		Assert.True (Active ("CameraButton"));
		Assert.False (Camera.GetComponent<CameraControl> ().enabled);
		Assert.True (Camera.GetComponent<SmoothFolloww> ().enabled);
		Assert.True (Distance ("MainCamera", "ViewTwo") < Distance ("MainCamera", "ViewThree"));
		Run ("click Car Change_Camera_Pressed", "wait 2");
		Assert.True (Distance ("MainCamera", "ViewThree") < Distance ("MainCamera", "ViewTwo"));
		Run ("enter StuntEnd Car");
		// Taken right after the stunt end, before any frame runs, so the later check shows the
		// camera did not move during that second.
		Vector3 stopped = Camera.transform.position;
		Run ("wait 1");
		Assert.Equal (1, Time.timeScale);
		Assert.False (Active ("CameraButton"));
		Assert.True (Camera.GetComponent<CameraControl> ().enabled);
		Assert.False (Camera.GetComponent<SmoothFolloww> ().enabled);
		Assert.Equal (stopped, Camera.transform.position);
	}

	[Fact]
	public void PauseFreezesAndHidesTheCarUntilResumed ()
	{
		Run ("click GameController StartGame", "click GameController OnTapPause");
		Assert.Equal (0, Time.timeScale);
		Assert.True (Active ("PausedPanel"));
		Assert.False (Active ("Car"));
		Run ("click GameController OnTapResume");
		Assert.Equal (1, Time.timeScale);
		Assert.False (Active ("PausedPanel"));
		Assert.True (Active ("Car"));
	}

	[Fact]
	public void SuccessShowsAfterFiveSecondsAndOpensTheLevel ()
	{
		PlayerPrefs.SetInt ("LevelOpen", 2);
		// 245 frames keep the total under 5 s; another 10 frames take it to 5.1 s.
		Run ("click GameController OnSuccessAfter", "wait 4.9");
		Assert.False (Active ("SuccessPanel"));
		Run ("wait 0.2");
		Assert.True (Active ("SuccessPanel"));
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (3, PlayerPrefs.GetInt ("LevelOpen"));
	}

	[Theory]
	[InlineData (3, 4, 5)]
	[InlineData (3, 6, 6)]
	[InlineData (19, 19, 21)]
	public void Tank1AdvancesOnlyWhenTheNewestLevelIsCleared (int level, int tank1, int expected)
	{
		// Rows: at level 3, Tank1 goes from 4 to 5 but stays at 6; at level 19 it goes from 19 to
		// 21.
		GlobalScripts.CurrLevelIndex = level;
		PlayerPrefs.SetInt ("Tank1", tank1);
		Run ("click GameController OnSuccess");
		Assert.Equal (expected, PlayerPrefs.GetInt ("Tank1"));
	}

	[Theory]
	[InlineData (0, 1)]
	[InlineData (4, 0)]
	public void FailureShowsOnceAndEveryFifthResetsTheCount (int failures, int expected)
	{
		// With 0 earlier failures the count becomes 1; with 4 the fifth failure leaves it at 0.
		PlayerPrefs.SetInt ("onfail", failures);
		// The 1 reaches OnFailAfter as a float that Send converts to its parameter type; 1.1 s is
		// 55 frames.
		Run ("click GameController OnFailAfter 1", "wait 1.1");
		Assert.True (Active ("FailedPanel"));
		Assert.Equal (expected, PlayerPrefs.GetInt ("onfail"));
		Run ("click GameController OnSuccess");
		Assert.False (Active ("SuccessPanel"));
	}

	[Fact]
	public void TimesUpLeavesALaterFailureFree ()
	{
		Run ("click GameController Dia_TimesUp");
		Assert.True (Active ("FailedPanel"));
		Assert.Contains ("ad: interstitialOnGpEnd", output.ToString ());
		Assert.Equal (0, Time.timeScale);
		Run ("click GameController OnFail");
		Assert.Equal (1, PlayerPrefs.GetInt ("onfail"));
	}

	[Fact]
	public void NextMovesTheCarToTheNextLevel ()
	{
		Run ("click GameController OnSuccess", "click GameController OnTapNext");
		Assert.Equal (1, GlobalScripts.CurrLevelIndex);
		Assert.Equal (Example.Find ("Position2").transform.position, Example.Find ("Car").transform.position);
		Assert.True (Active ("Level2") && !Active ("Level1") && !Active ("Level3"));
		Run ("click GameController OnSuccess");
		Assert.True (Active ("SuccessPanel"));
	}

	[Fact]
	public void RestartReloadsOnceOnTheNextFrameAndMainLoadsTheMenu ()
	{
		var controller = Example.Find ("GameController");
		Run ("click GameController OnTapRestart");
		PlayerPrefs.SetInt ("InventoryStoredToLoad", 1);
		Run ("click GameController OnTapRestart");
		Assert.Equal (1, PlayerPrefs.GetInt ("InventoryStoredToLoad"));
		// OnTapRestart only marks a load; the same objects remain until the next frame runs it.
		Assert.Same (controller, Example.Find ("GameController"));
		// Set before that frame, so the rebuilt scene shows Level3.
		GlobalScripts.CurrLevelIndex = 2;
		Run ("wait 0.02");
		Assert.NotSame (controller, Example.Find ("GameController"));
		Assert.True (Active ("Level3") && !Active ("Level1"));
		Assert.Equal ("PlayableScene(Morning)", SceneManager.GetActiveScene ().name);
		Run ("click GameController OnTapMain", "wait 0.02");
		// 2 is MainMenu's place in the BuildScenes array set by Example.Load.
		Assert.Equal (2, Application.loadedLevel);
	}

	[Theory]
	[InlineData (0, 0, true)]
	[InlineData (1, 0, false)]
	[InlineData (0, 2, false)]
	public void RatePromptComesWithTheSecondSuccessUntilRatedOrSeenTwice (int rated, int seen, bool prompt)
	{
		PlayerPrefs.SetInt ("Rated", rated);
		PlayerPrefs.SetInt ("RateSeen", seen);
		Run ("click GameController ShowAltAdds", "click GameController ShowAltAdds", "click GameController OnSuccessAfter", "wait 5.1");
		Assert.True (Active ("SuccessPanel"));
		Assert.Equal (prompt, Active ("RatePanel"));
		Run ("click GameController OnRated");
		Assert.Equal (1, PlayerPrefs.GetInt ("Rated"));
		Assert.False (Active ("RatePanel"));
		Assert.Contains ("market://", output.ToString ());
	}

	[Fact]
	public void AdBreaksCountAndClosingOneRunsTheGameAgain ()
	{
		Run ("click GameController ShowAltAddsAfter", "wait 5.1");
		Assert.False (Active ("MobileControls") || Active ("PauseBtn"));
		// Shows the ad panel and freezes time by hand, the state that closeCAdds then undoes.
		Example.Find ("CAdd").SetActive (true);
		Time.timeScale = 0;
		Run ("click GameController closeCAdds");
		Assert.False (Active ("CAdd"));
		Assert.True (Active ("MobileControls") && Active ("PauseBtn"));
		Assert.Equal (1, Time.timeScale);
		Run ("click GameController ShowAltAdds", "click GameController ShowAltAddsAfter", "wait 5.1");
		Assert.True (Active ("RatePanel"));
	}

	[Fact]
	public void QuittingMarksTheInventoryToLoad ()
	{
		// The only input line is quit, so Main's loop ends at once and OnApplicationQuit goes to
		// every object.
		Console.SetIn (new StringReader ("quit\n"));
		Example.Main ();
		Assert.Equal (1, PlayerPrefs.GetInt ("InventoryStoredToLoad"));
	}
}
