/*
 * Drives the in-level dialog flow: the success, failure, pause, time-up and commercial-break
 * panels and the buttons on them. Each dialog hides the pause button and gameplay controls, shows
 * its panel and usually sets Time.timeScale to 0 to freeze play, while resume, restart and next
 * set it back to 1. The single instance is published in the static instance field during Awake,
 * and GameManager reaches every dialog through it. The diaCalled flag keeps success and failure
 * from running twice in one level, and Btn_Next clears it when it moves the player to the next
 * level's spawn point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Analytics;

public class GameDialogs : MonoBehaviour {

	/// <summary>
	/// Static, so it outlives a scene reload; GameManager.OnRated sets it, while Start and
	/// Dia_CommercialBreak clear it.
	/// </summary>
	public static bool rateUsFlag;

	// Canvas Dialogs
	public GameObject successPanel = null;
	public GameObject failedPanel = null;
	public GameObject pausedPanel = null;
	public GameObject GameControls = null;
	public GameObject commercialpanel = null;
	/// <summary>
	/// Set true when the success or failure dialog opens and reset to false in Start.
	/// </summary>
	public static bool isGameOver = false;
	/// <summary>
	/// Assigned in Awake, so the most recently woken GameDialogs is the one other scripts reach.
	/// </summary>
	public static GameDialogs instance = null;
	public static bool ads;

	private bool adsCheck;

	public GameObject PauseBtn;

	// Mobile Button Controls
	public GameObject mobileControls = null;

	// Audio
	public AudioClip lvlComplete = null;
	public AudioClip lvlFail = null;
	public AudioClip buttonSound = null;

	public GameObject RccCanvas;
	public GameObject flybtn;
	public GameObject flycar;

	public GameObject robot;
	public GameObject MinimapCanvas;
	public GameObject[] RccCar;
	public GameObject[] effects;
	public VehicleMenu temp;
	/// <summary>
	/// Guards Dia_Success and Dia_Failed so a second call in the same level does nothing; Start and
	/// Btn_Next reset it.
	/// </summary>
	bool diaCalled = false;
	bool levelStart;

	void Awake ()
	{
		instance = this;
	}

	void Start () {
		// Static fields keep their values across scene loads, so each fresh level resets them
		// here.
		isGameOver = false;
		diaCalled = false;
		levelStart = false;
		rateUsFlag = false;
	}


	/// <summary>
	/// Every Dia_ method that opens a panel calls this first so gameplay buttons cannot be pressed
	/// behind the dialog.
	/// </summary>
	public void ClearUI(){
		PauseBtn.SetActive (false);
		if (GameControls != null) {
			GameControls.SetActive (false);
		}
	}

	/// <summary>
	/// Gameplay controls are restored only when PauseBtn exists.
	/// </summary>
	public void ShowUI(){
		if(PauseBtn!=null){
		PauseBtn.SetActive (true);
		if (GameControls != null) {
			GameControls.SetActive (true);
		}
		}
	}

	public void PlayGame() {
	}

	public void HideBanner() {
	}

	public void ShowAdd() {
		MoPubAds.showAd (MoPubAds._interstitialOnGpEndId);
	}

	public void Dia_CommercialBreak() {
		ClearUI ();
		commercialpanel.SetActive (true);
		if (rateUsFlag) {
			rateUsFlag = false;
		}
	}

	public void Dia_Success() {

		PlayerPrefs.SetInt ("InventoryStoredToLoad", 0);

		Debug.Log("misionsucess");
		Debug.Log("Tank2" + PlayerPrefs.GetInt ("Tank2"));
		Debug.Log("CurrLevelIndex" + GlobalScripts.CurrLevelIndex);
		// Only the first success in a level runs this body; later calls just log.
		if (!diaCalled)
		{
			diaCalled = true;
			isGameOver = true;

			ClearUI();
			GetComponent<AudioSource>().PlayOneShot(lvlComplete);
			successPanel.SetActive(true);
			// A timeScale of 0 stops physics and scaled timers while the panel is up; Btn_Next
			// sets it back to 1.
			Time.timeScale = 0;

			MonoSingleton<Flurry>.Instance.LogEvent("Level-"+GlobalScripts.CurrLevelIndex+"-Sucess");

			// For indexes 0 to 18, Tank1 moves to CurrLevelIndex + 2 when the level just beaten is
			// the highest open one. For example, finishing index 3 with Tank1 = 4 writes 5.
			// Finishing index 0 while Tank1 is 1 writes 2.
			if(GlobalScripts.CurrLevelIndex >= 0 && GlobalScripts.CurrLevelIndex <= 18){ 
				if (GlobalScripts.CurrLevelIndex == 0 && PlayerPrefs.GetInt ("Tank1") == 1) {
					PlayerPrefs.SetInt ("Tank1", (GlobalScripts.CurrLevelIndex + 2));
				} else if ((GlobalScripts.CurrLevelIndex + 1) == PlayerPrefs.GetInt ("Tank1")) {
					PlayerPrefs.SetInt ("Tank1", (GlobalScripts.CurrLevelIndex + 2));
				} 

			}
			Debug.Log("levelopen"+PlayerPrefs.GetInt ("LevelOpen"));

			// Index 19 uses its own rule: Tank1 becomes 21 whenever it is 19 or more, and
			// LevelOpen is set to 2 when it is 2 or less.
			if (GlobalScripts.CurrLevelIndex == 19) {


				if(GlobalScripts.CurrLevelIndex <= PlayerPrefs.GetInt("Tank1"))
				{
					PlayerPrefs.SetInt("Tank1",(GlobalScripts.CurrLevelIndex+2));
				}
				Debug.Log("levelopenbefore"+PlayerPrefs.GetInt ("LevelOpen"));
				if (PlayerPrefs.GetInt ("LevelOpen") <= 2) {
					PlayerPrefs.SetInt ("LevelOpen", 2);
				}
			}
			PauseBtn.SetActive(false);
				ShowAdd();

			Time.timeScale = 0;
		}
	}

	public void Dia_Resume() {
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		Time.timeScale = 1;
		ShowUI();
		PauseBtn.SetActive(true);
		// Finds VehicleMenu through the GameController tag on each call and re-enables the Player
		// that Dia_Paused disabled.
		GameObject.FindGameObjectWithTag("GameController").GetComponent<VehicleMenu> ().Player.SetActive (true);
		if (pausedPanel != null) {
			pausedPanel.SetActive(false);
		} 
	}

	public void Dia_Failed() {
		// Camera.main is null when no camera is tagged MainCamera, so it is tested before its
		// AudioSource is used.
		if (Camera.main && Camera.main.GetComponent<AudioSource>() != null) {
			Camera.main.GetComponent<AudioSource>().Stop();
		}
		if (!diaCalled)
		{
			diaCalled = true;
			isGameOver = true;
			GetComponent<AudioSource>().PlayOneShot(lvlFail);
			ShowAdd();
			if (GameControls != null) {
				GameControls.SetActive(false);
			}
			ClearUI();
			failedPanel.SetActive(true);
			MoPubAds.showAd (MoPubAds._interstitialOnGpEndId);

			// onfail counts failures across sessions. The first four failures raise it to 1, 2, 3
			// and 4. On the fifth, the count is above 3, so it resets to 0 and one more ad is
			// shown.
			if (PlayerPrefs.GetInt ("onfail", 0) > 3) {
				PlayerPrefs.SetInt ("onfail", 0);
				ShowAdd ();
			}
			else 
			{
				PlayerPrefs.SetInt ("onfail", PlayerPrefs.GetInt ("onfail", 0) + 1);
			}

			PauseBtn.SetActive(false);
			Time.timeScale = 0;
		}
	}

	public void Dia_Paused() {
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		Time.timeScale = 0;
		if (GameControls != null) {
			GameControls.SetActive(false);
		}
		// Deactivating the Player object halts the vehicle while paused; Dia_Resume turns it back
		// on.
		GameObject.FindGameObjectWithTag("GameController").GetComponent<VehicleMenu> ().Player.SetActive (false);
		pausedPanel.SetActive(true);

		MoPubAds.showAd (MoPubAds._interstitialOnSelectionId);
		ClearUI();
		MoPubAds.showAd (MoPubAds._interstitialOnSelectionId);
	}

	/// <summary>
	/// Unlike Dia_Failed, this is not guarded by diaCalled and leaves isGameOver unchanged.
	/// StopAllCoroutines halts only coroutines started by this component.
	/// </summary>
	public void Dia_TimesUp() {

		// Cleared at level end and on restart; GameManager.OnApplicationQuit sets it back to 1.
		PlayerPrefs.SetInt ("InventoryStoredToLoad", 0);

		StopAllCoroutines();
		Time.timeScale = 0;
		if (GameControls != null) {
			GameControls.SetActive(false);
		}
		PauseBtn.SetActive(false);
		ClearUI();
		ShowAdd();
		failedPanel.SetActive(true);
	}

	public void Btn_Main() {
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
	}

	/// <summary>
	/// Only plays the click and restores time; GameManager.OnTapRestart performs the actual scene
	/// reload.
	/// </summary>
	public void Btn_Restart() {


		PlayerPrefs.SetInt ("InventoryStoredToLoad", 0);
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		Time.timeScale = 1;
	}

	public void Btn_Next() {
		Debug.Log("Next Press");
		Time.timeScale = 1;
		print ("time value" + Time.timeScale);
		GetComponent<AudioSource> ().PlayOneShot (buttonSound);

		temp.Start1 ();

		// The incremented index chooses which level root is shown and where the player spawns. For
		// example, after index 0 the index becomes 1, the player moves to playerPositions[1] and
		// only level2 stays active. An index above 4 matches no branch, so only the success panel
		// closes.
		GlobalScripts.CurrLevelIndex = GlobalScripts.CurrLevelIndex + 1;

		print ("level" + GlobalScripts.CurrLevelIndex);

		successPanel.SetActive (false);
		// Reset so the next level's success or failure can open its dialog.
		diaCalled = false;
		if (GlobalScripts.CurrLevelIndex == 1) {
			Debug.Log ("chle");
			temp.Player.transform.position = temp.playerPositions [1].transform.position;
			temp.Player.transform.rotation = temp.playerPositions [1].transform.rotation;
			ShowUI();
			GameObject.FindGameObjectWithTag("GameController").GetComponent<VehicleMenu> ().Player.SetActive (true);
			temp.level1.SetActive (false);
			temp.level2.SetActive (true);
			temp.level3.SetActive (false);
			temp.level4.SetActive (false);
			temp.level5.SetActive (false);
			print ("Time scale value" + Time.timeScale);
		}

		else if (GlobalScripts.CurrLevelIndex == 2) {
			temp.Player.transform.position = temp.playerPositions [2].transform.position;
			temp.Player.transform.rotation = temp.playerPositions [2].transform.rotation;
			ShowUI();
			GameObject.FindGameObjectWithTag("GameController").GetComponent<VehicleMenu> ().Player.SetActive (true);
			temp.level2.SetActive (false);
			temp.level1.SetActive (false);
			temp.level3.SetActive (true);
			temp.level4.SetActive (false);
			temp.level5.SetActive (false);
			print ("Time scale value" + Time.timeScale);
		}

		else if (GlobalScripts.CurrLevelIndex == 3) {
			temp.Player.transform.position = temp.playerPositions [3].transform.position;
			temp.Player.transform.rotation = temp.playerPositions [3].transform.rotation;
			ShowUI();
			temp.level2.SetActive (false);
			temp.level3.SetActive (false);
			temp.level1.SetActive (false);
			temp.level4.SetActive (true);
			temp.level5.SetActive (false);
			print ("Time scale value" + Time.timeScale);
		}

		else if (GlobalScripts.CurrLevelIndex == 4) {
			temp.Player.transform.position = temp.playerPositions [4].transform.position;
			temp.Player.transform.rotation = temp.playerPositions [4].transform.rotation;
			ShowUI();
			temp.level2.SetActive (false);
			temp.level3.SetActive (false);
			temp.level4.SetActive (false);
			temp.level1.SetActive (false);
			temp.level5.SetActive (true);

			print ("Time scale value" + Time.timeScale);
		}
	}

	public void Btn_Resume() {
		print ("btn_resue");
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		PauseBtn.SetActive(true);
		Time.timeScale = 1;
		// Background audio restarts only when both the tagged camera and its AudioSource exist.
		if(GameObject.FindWithTag("MainCamera") != null && GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>() != null){
			GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>().Play();
		}
		AdsManagerMainMenu.instance.request_smart_banner ();
	}
		
	public void resetLevel() {
		Debug.Log("Restet");
		// LoadScene finishes on the next frame, so StartGame waits for the reloaded scene's
		// GameManager.
		SceneManager.sceneLoaded += StartReloadedLevel;
		SceneManager.LoadScene("PlayableScene(Morning)");
	}

	/// <summary>
	/// Static so it can still run after the reload destroys this object. It unsubscribes first, so
	/// it handles a single load.
	/// </summary>
	static void StartReloadedLevel(Scene scene, LoadSceneMode mode) {
		SceneManager.sceneLoaded -= StartReloadedLevel;
		GameManager.instance.StartGame();
	}
}
