using UnityEngine;

public class AGameUtils {

	public static void rateUsLink () {
		// This opens the store page keyed by Application.identifier.
		Application.OpenURL ("market://details?id=" + Application.identifier);
	}
}
