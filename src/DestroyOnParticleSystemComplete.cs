/*
 * Destroys its GameObject once scaled frame time summed since Start exceeds the attached
 * ParticleSystem's main duration.
 */
using UnityEngine;

public class DestroyOnParticleSystemComplete : MonoBehaviour {
	private ParticleSystem ps;
    private float elapsed = 0;
	void Start() {
		// Expects a ParticleSystem on this same GameObject, because Update reads its duration
		// every frame.
		ps = this.GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		elapsed+=Time.deltaTime;
        if (elapsed > ps.main.duration) {
			Destroy(this.gameObject);
		}
	}
}
