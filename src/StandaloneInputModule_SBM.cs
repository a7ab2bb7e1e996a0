using UnityEngine;

/// <summary>
/// Plays the menu's submit, cancel and move sounds at the saved sound volume.
/// </summary>
public class StandaloneInputModule_SBM : MonoBehaviour
{
    static StandaloneInputModule_SBM _instance;

    /// <summary>
    /// The scene's StandaloneInputModule_SBM, looked up again whenever the cached one is gone.
    /// </summary>
    public static StandaloneInputModule_SBM Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (StandaloneInputModule_SBM)FindObjectOfType(typeof(StandaloneInputModule_SBM));
            }
            return _instance;
        }
    }

    [Header("Audio")]
    [SerializeField] private AudioSource AudioSource_SoundEffects;
    [SerializeField] private AudioClip SE_Submit;
    [SerializeField] private AudioClip SE_Cancel;
    [SerializeField] private AudioClip SE_Move;

    /// <summary>
    /// Plays the submit sound.
    /// </summary>
    public void PlaySoundEffect_Submit()
    {
        PlaySoundEffect(SE_Submit);
    }

    /// <summary>
    /// Plays the cancel sound.
    /// </summary>
    public void PlaySoundEffect_Cancel()
    {
        PlaySoundEffect(SE_Cancel);
    }

    /// <summary>
    /// Plays the move sound.
    /// </summary>
    public void PlaySoundEffect_Move()
    {
        PlaySoundEffect(SE_Move);
    }

    void PlaySoundEffect(AudioClip clip)
    {
        // A new sound cuts off the one before.
        AudioSource_SoundEffects.clip = clip;
        AudioSource_SoundEffects.volume = SaveLoad.GetSettings_VolumeSound();
        AudioSource_SoundEffects.Play();
    }
}
