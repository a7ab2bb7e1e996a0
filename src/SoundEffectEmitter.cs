/*
 * Plays one AudioClip from this GameObject at the saved sound-effect volume, creating an
 * AudioSource when none exists. A detached emitter can be flagged to destroy its GameObject once
 * playback ends, which Update checks each frame.
 */
using UnityEngine;

public class SoundEffectEmitter : MonoBehaviour {

    [SerializeField]
    AudioClip SoundEffectClip;

    AudioSource audioSource;

    bool destroyAfterPlay;

    // Use this for initialization
	void Start () {
        //Initialise sound emitter
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            CreateAudioSource();
        }
        // A spatial blend of 0.4 mixes 2D and 3D sound, leaning toward 2D.
        audioSource.spatialBlend = 0.4f;
        audioSource.volume = SaveLoad.GetSettings_VolumeSound();
	}
	
	// Update is called once per frame
	void Update () {
        // Destruction happens on the first frame where the flag is set and the source is not
        // playing, so flagging before playback starts removes the object at once.
        if (destroyAfterPlay == true
            && audioSource != null
            && audioSource.isPlaying == false)
        {
            GameObject.Destroy(gameObject);
        }
	}

    public void PlayOneShot()
    {
        if (SoundEffectClip != null && audioSource != null)
        {
            audioSource.PlayOneShot(SoundEffectClip, SaveLoad.GetSettings_VolumeSound());
        }
    }

    public void Play()
    {
        if (audioSource == null)
        {
            CreateAudioSource();
        }
        // A call while the source is already playing does nothing, so a running clip is never
        // restarted.
        if (SoundEffectClip != null && audioSource.isPlaying == false)
        {
            audioSource.clip = SoundEffectClip;
            audioSource.volume = SaveLoad.GetSettings_VolumeSound();
            audioSource.Play();
        }
    }

    public void Stop()
    {
        if (SoundEffectClip != null && audioSource != null && audioSource.isPlaying == true)
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// Detach the emitter from its parent (e.g. destroy Rigidbody together with sound emitter)
    /// </summary>
    public void DetachEmitter()
    {
        transform.parent = null;
        // Adds a new AudioSource on every call, even if one already exists, and points audioSource
        // at it.
        CreateAudioSource();
    }

    /// <summary>
    /// Set 'destroyAfterPlay' to TRUE after calling DetachEmitter.
    /// </summary>
    public void FlagForDestructionAfterPlay()
    {
        destroyAfterPlay = true;
    }

    void CreateAudioSource()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.spatialBlend = 0.4f;
        audioSource.volume = SaveLoad.GetSettings_VolumeSound();
        audioSource.clip = SoundEffectClip;
    }

}
