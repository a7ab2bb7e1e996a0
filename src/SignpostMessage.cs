using UnityEngine;

public class SignpostMessage : MonoBehaviour {

    // Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The player checks are in place but no message is shown yet.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<Player>() != null)
        {
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Player>() != null)
        {
        }
    }

}
