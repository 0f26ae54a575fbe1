public class GlobalScripts {

	// The level being played, 0-based.
	public static int CurrLevelIndex = 0;
}
