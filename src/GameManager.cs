/*
 * Level-flow controller paired with GameDialogs. It publishes itself as instance in Awake, starts
 * play, and turns pause, resume, restart, main-menu and next taps into calls on
 * GameDialogs.instance, scene loads and interstitial ads. Success and failure can be delayed
 * through Invoke. addcall counts ads shown through ShowAltAdds, so an unrated player who has
 * dismissed the rating panel fewer than twice is offered it at counts 2 and 5. The player's rating
 * choices are kept in PlayerPrefs under Rated and RateSeen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

	public static GameManager instance;

	// Game Objects
	public GameObject maincamera;
	public GameObject PlayButton;
	public GameObject AttemptImage;
	public GameObject skipButton;
	public GameObject CAdd;

	public float TimeDelay;

	// Audio
	public AudioClip buttonSound;
	private bool GamePlayed = false;

	/// <summary>
	/// Incremented only by ShowAltAdds and reset in Awake, so the count restarts with each scene
	/// load.
	/// </summary>
	int addcall = 0;

	float time;

	public Text attempText;
	public GameObject obj1;
	public GameObject obj2;

	/// <summary>
	/// Blocks repeated restart taps until the reload replaces this object with a fresh one.
	/// </summary>
	bool restart = false;
	bool Next = false;

	public GameObject ContinueBtn;
	public GameObject RatePanel;

	void Awake (){
		restart = false;
		Next = false;
		addcall = 0;
		instance = this;
	}
		
	IEnumerator Start ()
	{
		Time.timeScale=1;
		yield return new WaitForSeconds(0.5f);
	}




	public void StratGameAfterIntro()
	{
		skipButton.SetActive (false);
		// Freezes play and hides the vehicle canvas until StartGame sets timeScale back to 1 and
		// shows it again.
		Time.timeScale = 0;
		GameDialogs.instance.RccCanvas.SetActive (false);
		PlayButton.SetActive (true);
		GameDialogs.instance.PauseBtn.SetActive (true);
	}

	public void HideAttempts()
	{

		AttemptImage.SetActive (false);
	}

	void Update(){
	}
		
	public void closeCAdds() 
	{
		if(obj1.activeInHierarchy && GameDialogs.instance.mobileControls!= null)
		{
			GameDialogs.instance.mobileControls.SetActive (true);
		}
		CAdd.SetActive (false);
		GameDialogs.instance.PauseBtn.SetActive (true);
		Time.timeScale = 1;
	}
		
	public void ShowAltAdds() 
	{
		GameDialogs.instance.ShowAdd ();
		addcall++;
	}

	public void ShowAltAddsAfter()
	{
		GameDialogs.instance.mobileControls.SetActive(false);
		GameDialogs.instance.PauseBtn.SetActive(false);

		// When addcall is 2 or 5 and RateSeen is under 2, an unrated player gets OnSuccessRate
		// instead of another ad; every other case queues ShowAltAdds. Invoke waits in scaled time,
		// so a timeScale of 0 holds the call back.
		if (addcall == 2 && PlayerPrefs.GetInt ("RateSeen", 0) < 2) {
			if (PlayerPrefs.GetInt ("Rated", 0) == 1) {
				Invoke ("ShowAltAdds", 5);
			} else {
				print ("rateShow");
				Invoke ("OnSuccessRate", 5);
			}
		} else if (addcall == 5 && PlayerPrefs.GetInt ("RateSeen", 0) < 2) {
			if (PlayerPrefs.GetInt ("Rated", 0) == 1) {
				Invoke ("ShowAltAdds", 5);
			} else {
				Invoke ("OnSuccessRate", 5);
			}
		}
		else 
		{
			Invoke ("ShowAltAdds", 5);
		}
	}
	/// <summary>
	/// GameDialogs.StartReloadedLevel also calls this after a restart reload to begin play in the
	/// new scene.
	/// </summary>
	public void StartGame() 
	{
		maincamera.SetActive (true);
		GetComponent<AudioSource>().PlayOneShot(buttonSound);
		StartTheGamePlay ();
		GameDialogs.instance.RccCanvas.SetActive (true);
	}
		
	private void StartTheGamePlay() {
		
		Time.timeScale = 1;
		GameDialogs.instance.ShowUI();
		GamePlayed = true;
	}

	public void OnFailAfter(float time)
	{
		// Invoke finds the method by its name string, so renaming OnFail would stop this call
		// without a compile error.
		Invoke ("OnFail", time);
	}

	public void OnFail() {
		GameDialogs.instance.Dia_Failed();

		MoPubAds.showAd (MoPubAds._interstitialOnGpEndId);
	}

	public void OnSuccess() {

		GameDialogs.instance.Dia_Success();

		MoPubAds.showAd (MoPubAds._interstitialOnGpEndId);

		// Application.loadedLevel is the build index of the loaded scene. For example, LevelOpen 1
		// in scene 3 passes the 1 < 4 test and is written as 3.
		if (PlayerPrefs.GetInt ("LevelOpen") < Application.loadedLevel + 1) {
			PlayerPrefs.SetInt ("LevelOpen", Application.loadedLevel);
		}
	}

	public void OnSuccessAfter()
	{
		GameDialogs.instance.PauseBtn.SetActive(false);


		// Follows the same schedule as ShowAltAddsAfter but ends in OnSuccess, and it leaves
		// addcall unchanged.
		if (addcall == 2 && PlayerPrefs.GetInt ("RateSeen", 0) < 2) {
			if (PlayerPrefs.GetInt ("Rated", 0) == 1) {
				Invoke ("OnSuccess", 5);
			} else {
				print ("rateShow");
				Invoke ("OnSuccessRate", 5);
			}
		} else if (addcall == 5 && PlayerPrefs.GetInt ("RateSeen", 0) < 2) {
			if (PlayerPrefs.GetInt ("Rated", 0) == 1) {
				Invoke ("OnSuccess", 5);
			} else {
				Invoke ("OnSuccessRate", 5);
			}
		}
		else 
		{
			Invoke ("OnSuccess", 5);
		}
	}
		
	/// <summary>
	/// Skips the rating schedule and always opens the success dialog after 5 seconds; NoNext hides
	/// the continue button.
	/// </summary>
	public void OnSuccessAfter(bool NoNext)
	{
		if(NoNext)
		{
			ContinueBtn.SetActive (false);
		}
		GameDialogs.instance.mobileControls.SetActive(false);
		GameDialogs.instance.PauseBtn.SetActive(false);
		Invoke ("OnSuccess", 5);
	}

	public void OnRated() {

		// Rated = 1 makes both schedules skip the rating panel from then on.
		GameDialogs.rateUsFlag = true;
		PlayerPrefs.SetInt ("Rated", 1);
		AGameUtils.rateUsLink ();
		RatePanel.SetActive (false);
	}

	public void OnLater() {
		// Each dismissal adds one to RateSeen; once it reaches 2, the panel is no longer offered.
		PlayerPrefs.SetInt ("RateSeen", PlayerPrefs.GetInt ("RateSeen", 0) + 1);
		RatePanel.SetActive (false);
	}

	/// <summary>
	/// Opens the success dialog first, then shows the rating panel over it.
	/// </summary>
	public void OnSuccessRate() {
		OnSuccess ();
		RatePanel.SetActive (true);
	}

	public void OnTapPause() {

		Time.timeScale = 0;
		GameDialogs.instance.Dia_Paused();
		MoPubAds.showAd (MoPubAds._interstitialOnSelectionId);

	}

	public void OnTapResume() {
		
		Time.timeScale = 1;
		GameDialogs.instance.Dia_Resume();
		AdsManagerMainMenu.instance.request_smart_banner ();
	}

	public void OnTapRestart() {


		if (!restart) {

			restart = true;
			Time.timeScale = 1;
			GameDialogs.instance.Btn_Restart();

			// Reloads the active scene by name in the background; the new scene's GameManager
			// starts with restart false again.
			SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
		}
	}

	public void OnTapMain() {
		GameDialogs.instance.Btn_Main();
		// Loads the scene at build index 2.
		SceneManager.LoadScene(2);
	}

	public void OnTapNext() {
		Time.timeScale = 1;
		GameDialogs.instance.Btn_Next();
	}

	void OnApplicationQuit ()
	{
		// Marks on quit that inventory should be loaded next time; level end and restart clear it
		// in GameDialogs.
		PlayerPrefs.SetInt ("InventoryStoredToLoad", 1);
	}
}
