using UnityEngine;

public class LockRotation : MonoBehaviour {
    private Quaternion startRot;

	// Use this for initialization
	void Start () {
        startRot = this.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        // This reapplies the world rotation captured at start every frame, so the object keeps it
        // even under a rotating parent.
        this.transform.rotation = startRot;
	}
}
