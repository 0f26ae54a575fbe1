// Stand-in for the MoPub ad SDK and the main menu scene's ad manager, which are not rebuilt here:
// each call writes the ad it was asked for to a line of output.
using UnityEngine;

public static class MoPubAds
{
	public static string _interstitialOnGpEndId = "interstitialOnGpEnd";
	public static string _interstitialOnSelectionId = "interstitialOnSelection";

	public static void showAd (string adUnitId) => Debug.Log ("ad: " + adUnitId);
}

public class AdsManagerMainMenu
{
	public static AdsManagerMainMenu instance = new AdsManagerMainMenu ();

	public void request_smart_banner () => Debug.Log ("ad: smart banner");
}
