/*
 * Handles a coin pickup: when a Player-tagged collider enters the trigger, it hides the mesh,
 * calls Add_Coin on GameManager's VehicleMenu, and blocks repeat pickups; two seconds later it
 * deactivates the object and re-arms collection.
 */
using UnityEngine;

public class Cions : MonoBehaviour
{

	public GameObject GameManager;
    /// <summary>
    /// Stops a second trigger entry during the two-second delay from adding another coin.
    /// </summary>
    bool canCollect;
    AudioSource audioSource;
    public AudioClip audio;

    // Use this for initialization
    void Start()
    {
        canCollect = true;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player" && canCollect)
        {
         
            Debug.Log("Coin Add");
            if (GameManager)
            {
                Debug.Log("Coin Add1");
               Debug.Log("Coin Add2");
                gameObject.GetComponent<MeshRenderer>().enabled = false;
                GameManager.GetComponent<VehicleMenu>().Add_Coin(); 
                Debug.Log("Coins Add");
                canCollect = false;
                // Invoke finds the method by its string name, so renaming distroy breaks this
                // call.
                Invoke("distroy",2f);
            }
            else
            {
                Debug.Log(" Script holder is missing from coins controller");
            }
        }
    }
            public void distroy()
            {
            gameObject.SetActive(false);
            canCollect = true;
            }
}
