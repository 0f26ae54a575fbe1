using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseTests
{
	[Fact]
	public void PauseFreezesTimeAndHidesTheCar ()
	{
		GameObject car = null, paused = null;
		Engine.Builders ["Level"] = () => {
			var gc = new GameObject ("GameController") { tag = "GameController" };
			gc.AddComponent<AudioSource> ();
			gc.AddComponent<GameManager> ();
			var dialogs = gc.AddComponent<GameDialogs> ();
			car = new GameObject ("Car");
			gc.AddComponent<VehicleMenu> ().Player = car;
			dialogs.pausedPanel = paused = new GameObject ("PausedPanel");
			dialogs.PauseBtn = new GameObject ("PauseBtn");
		};
		SceneManager.LoadScene ("Level");
		Engine.Frame (0.02f);
		Engine.Send (GameObject.FindWithTag ("GameController"), "OnTapPause");
		Assert.Equal (0, Time.timeScale);
		Assert.True (paused.activeSelf);
		Assert.False (car.activeSelf);
	}
}
