/*
 * Destroys its game object once its AudioSource stops playing; the source is fetched first, so
 * checking begins a frame later.
 */
using UnityEngine;

public class DestroyOnAudioSourceFinishedPlaying : MonoBehaviour {

    private AudioSource source;
	
	// Update is called once per frame
	void Update () {
        if (source == null)
            source = GetComponent<AudioSource>();
        else
        {
            if (!source.isPlaying)
                Destroy(this.gameObject);
        }
    }
}
