/*
 * Moves a stunt camera while the car is inside a stunt zone. A trigger tagged Stunt_Started_Point
 * disables CameraControl, enables SmoothFolloww on cam, shows the camera button, slows time and
 * sets checker. While checker is set, Update eases GM_Obj.cam toward one of this car's first three
 * children, chosen by switcher. Stunt_End_Point reverses all of this.
 */
using UnityStandardAssets.Utility;
using UnityEngine;

public class Player_Car_Script : MonoBehaviour {

	public VehicleMenu GM_Obj;
	/// <summary>
	/// Holds an index from 0 to 2 into the three stunt points; checker gates all camera movement in
	/// Update.
	/// </summary>
	public int switcher;
	public bool checker;
	public GameObject Camera_Button;


	public GameObject stunt_point_One;
	public GameObject Stunt_Point_Two;
	public GameObject Stunt_Point_Three;

	public GameObject cam;
	private void Start ()
	{
		switcher = 0;
		checker = false;
	}

	void Update () 
	{
		if(switcher == 0 && checker)
		{
			// The factor 3 * deltaTime closes a share of the remaining gap each frame. At 60 fps
			// with timeScale 0.3, deltaTime is about 0.005, so the share is about 1.5%.
			GM_Obj.cam.transform.position = Vector3.Lerp (GM_Obj.cam.transform.position, stunt_point_One.transform.position, 3f * Time.deltaTime);
			GM_Obj.cam.transform.rotation = Quaternion.Lerp (GM_Obj.cam.transform.rotation, stunt_point_One.transform.rotation, 3f * Time.deltaTime);
			// LookAt runs last, so the final rotation always faces the car.
			GM_Obj.cam.transform.LookAt(gameObject.transform);
		}
		if(switcher == 1 && checker)
		{
			GM_Obj.cam.transform.position = Vector3.Lerp (GM_Obj.cam.transform.position, Stunt_Point_Two.transform.position, 3f * Time.deltaTime);
			GM_Obj.cam.transform.rotation = Quaternion.Lerp (GM_Obj.cam.transform.rotation, Stunt_Point_Two.transform.rotation, 3f * Time.deltaTime);
			GM_Obj.cam.transform.LookAt(gameObject.transform);
		}
		if(switcher == 2 && checker)
		{
			GM_Obj.cam.transform.position = Vector3.Lerp (GM_Obj.cam.transform.position, Stunt_Point_Three.transform.position, 3f * Time.deltaTime);
			GM_Obj.cam.transform.rotation = Quaternion.Lerp (GM_Obj.cam.transform.rotation, Stunt_Point_Three.transform.rotation, 3f * Time.deltaTime);
			GM_Obj.cam.transform.LookAt(gameObject.transform);
		}
	}

	void OnTriggerEnter(Collider col)
	{		
		if(col.gameObject.tag == "Stunt_Started_Point")
		{
			
			Debug.Log ("Yahan hai masla");
			cam.gameObject.GetComponent<CameraControl> ().enabled = false;
			cam.gameObject.GetComponent<SmoothFolloww> ().enabled = true;
			print ("Hit with start Point");
			Camera_Button.SetActive (true);
			GM_Obj.Player_Car_Script_OBJ = GameObject.FindWithTag ("Player").GetComponent <Player_Car_Script> ();
			// The car must have at least three children, or GetChild throws.
			stunt_point_One = gameObject.transform.GetChild (0).gameObject;
			Stunt_Point_Two = gameObject.transform.GetChild (1).gameObject;
			Stunt_Point_Three = gameObject.transform.GetChild (2).gameObject;
			// Each stunt start advances the point, so from 0 the first stunt uses Stunt_Point_Two.
			switcher++;
			switcher = switcher % 3;
			checker = true;
			Time.timeScale = 0.3f;
		}
		if (col.gameObject.tag == "Stunt_End_Point") {
			Camera_Button.SetActive (false);
			cam.gameObject.GetComponent<CameraControl> ().enabled = true;
			cam.gameObject.GetComponent<SmoothFolloww> ().enabled = false;
			checker = false;
			Time.timeScale = 1f;
		}
	}

	public void Change_Camera_Pressed()
	{
		switcher++;
		// This prints the value before wrapping, so it can show 3.
		print ("Value = " + switcher);
		// The modulo wraps the index, for example 2 becomes 3 and then 0.
		switcher = switcher % 3;
	}
}
