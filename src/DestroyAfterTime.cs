using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {

    public float DestroyAfterSeconds = 1f;

    public bool Activated = false;
    private float elapsed = 0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Activated)
        {
            // Time only accumulates while Activated. Clearing it pauses without resetting elapsed.
            elapsed += Time.deltaTime;

            if (elapsed >= DestroyAfterSeconds)
                Destroy(this.gameObject);
        }
	}
}
