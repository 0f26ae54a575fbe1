using UnityEngine;

/// <summary>
/// The GameController's level setup: the car, the camera, the level objects and the car's start
/// positions, one per level.
/// </summary>
public class VehicleMenu : MonoBehaviour {

	public GameObject Player;
	public GameObject cam;
	public Player_Car_Script Player_Car_Script_OBJ;
	public GameObject[] playerPositions;

	public GameObject level1;
	public GameObject level2;
	public GameObject level3;
	public GameObject level4;
	public GameObject level5;

	void Start () {
		Start1 ();
	}

	public void Add_Coin () {
		PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + 1);
	}

	// Shows level CurrLevelIndex+1 alone and puts the player on its position; indices past 4
	// change nothing.
	public void Start1 () {
		GameObject[] levels = { level1, level2, level3, level4, level5 };
		int n = GlobalScripts.CurrLevelIndex;
		if (n < 0 || n >= levels.Length) {
			return;
		}
		for (int i = 0; i < levels.Length; i++) {
			levels [i].SetActive (i == n);
		}
		Player.transform.position = playerPositions [n].transform.position;
		Player.transform.rotation = playerPositions [n].transform.rotation;
	}
}
