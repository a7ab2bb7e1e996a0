using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MovementEffects;

/// <summary>
/// Fades every child Text in, holds, fades out, waits, and repeats unless OneShot.
/// </summary>
public class TextFader : MonoBehaviour {

    [SerializeField]
    bool OneShot = false;

    [SerializeField]
    float fadeInTime = 1f;
    [SerializeField]
    float waitTime_on = 1f;
    
    [SerializeField]
    float fadeOutTime = 1f;
    [SerializeField]
    float waitTime_off = 1f;

    [SerializeField]
    bool StartTransparent = true;

    ///////////////////////////////
    // Monodevelop methods
    ///////////////////////////////

	// Use this for initialization
	void Start () 
	{
	
	}

    void OnEnable()
    {
        // With StartTransparent off, nothing starts here; looping only begins on enable when texts
        // start hidden.
        if (StartTransparent)
        {
            // Update all child Texts
            Text[] texts = GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
                if (!OneShot)
                {
                    // Each enable starts new coroutines, so enabling repeatedly runs several loops
                    // on the same text.
                    Timing.RunCoroutine(FadeTextInAndOut(text));
                }
            }
        }
    }

	// Update is called once per frame
	void Update () 
    {
	}

    IEnumerator<float> FadeTextInAndOut(Text text)
    {
        float elapsed = 0f;
        float t = 0f;

        Color text_transparent = new Color(text.color.r, text.color.g, text.color.b, 0f);
        Color text_opaque = new Color(text.color.r, text.color.g, text.color.b, 1f);

        do
        {
            elapsed += Time.deltaTime;
            // A zero duration gives t = infinity, so the phase ends after one frame.
            t = elapsed / fadeInTime;
            text.color = Color.Lerp(text_transparent, text_opaque, t);
            yield return Timing.WaitForOneFrame;
        } while (t < 1f);

        elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;
            t = elapsed / waitTime_on;
            yield return Timing.WaitForOneFrame;
        } while (t < 1f);

        elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;
            t = elapsed / fadeOutTime;
            text.color = Color.Lerp(text_opaque, text_transparent, t);
            yield return Timing.WaitForOneFrame;
        } while (t < 1f);

        elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;
            t = elapsed / waitTime_off;
            yield return Timing.WaitForOneFrame;
        } while (t < 1f);

        if (!OneShot)
        {
            // Restarts itself for endless looping; nothing stops it when the object is disabled.
            Timing.RunCoroutine(FadeTextInAndOut(text));
        }
    }

    /// <summary>
    /// Runs a single cycle per child text when OneShot is set.
    /// </summary>
    public void DoOneShotFadeInAndOut()
    {
        Text[] texts = GetComponentsInChildren<Text>();
        foreach (Text text in texts)
        {
            Timing.RunCoroutine(FadeTextInAndOut(text));
        }
    }
}
