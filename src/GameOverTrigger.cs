using UnityEngine;

public class GameOverTrigger : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider col)
	{
		// Only colliders on a rigidbody carrying a Player count, and that player dies with a long
		// scream as a fall death.
		if (col.attachedRigidbody.GetComponent<Player>() != null)
		{
			col.attachedRigidbody.GetComponent<Player>().Kill(2.0f, VoiceType.ScreamLong, DeathType.Falling);
		}
	}
}
