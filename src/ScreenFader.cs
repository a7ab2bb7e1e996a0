/*
 * Drives a full-screen UI Image that starts black. FadeIn fades it to transparent, and
 * FadeOutToScene fades it back to black before loading the named scene. Each fade runs as a
 * per-frame coroutine through the Timing scheduler, tied to this GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScreenFader : MonoBehaviour {

    //Reference:
    // http://forum.unity3d.com/threads/fading-in-out-gui-texture-by-using-light-map.175521/

    private static ScreenFader _instance;

    /// <summary>
    /// On first access, finds the first ScreenFader in the scene and caches it; returns null if
    /// there is none.
    /// </summary>
    public static ScreenFader Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType(typeof(ScreenFader)) as ScreenFader;
            }

            return _instance;
        }
    }

    private Image FadeImage;

    void Awake()
    {
        FadeImage = this.GetComponent<Image>();
        //Start with a black screen
        FadeImage.color = Color.black;
    }

    public void FadeIn()
    {
        //Fade from black to nothing
        Timing.RunCoroutine(_ScreenFadeIn().CancelWith(this.gameObject));

    }

    public void FadeOutToScene(string sceneName)
    {
        //Fade from nothing to black, then load the scene
        Timing.RunCoroutine(_ScreenFadeOutToScene(sceneName).CancelWith(this.gameObject));
    }

    private IEnumerator<float> _ScreenFadeIn()
    {
        FadeImage.enabled = true;

        float elapsed = 0f;
        float duration = SBMConstants.ScreenFadeInTime;
        // Forcing the time scale to 1 keeps Time.deltaTime advancing, so the fade finishes even if
        // the game was paused.
        Time.timeScale = 1.0f;
        Color startColor = Color.black;
        Color endColor = new Color(0, 0, 0, 0);
        
        do
        {
            elapsed += Time.deltaTime;
            
            // Color.Lerp clamps t to 0..1, so a last frame where elapsed passes duration ends
            // fully transparent. With a duration of 0.5, alpha is 0.5 after 0.25 seconds.
            FadeImage.color = Color.Lerp(startColor, endColor, (elapsed / duration));
            
            yield return Timing.WaitForOneFrame;
        } while (elapsed < duration);
        
        // Turning the image off after the fade means the transparent overlay no longer draws.
        FadeImage.enabled = false;
    }

    private IEnumerator<float> _ScreenFadeOutToScene(string sceneName) {
        FadeImage.enabled = true;

        float elapsed = 0f;
        float duration = SBMConstants.ScreenFadeOutTime;
        Time.timeScale = 1.0f;
        Color startColor = new Color(0, 0, 0, 0);
        Color endColor = Color.black;

        do
        {
            elapsed += Time.deltaTime;

            FadeImage.color = Color.Lerp(startColor, endColor, (elapsed / duration));

            yield return Timing.WaitForOneFrame;
        }
        while (elapsed < duration);

        // Sets exact black before the scene load, regardless of the last interpolated frame.
        FadeImage.color = Color.black;

        SceneManager.LoadScene(sceneName);
    }
}
