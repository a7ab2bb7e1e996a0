/*
 * Fades every child Text in and out through four timed phases: fade in, hold, fade out and wait.
 * On enable with StartTransparent set, the texts are made clear and, unless OneShot is set, loop
 * forever; DoOneShotFadeInAndOut starts a cycle on demand. An enable counter makes loops started
 * before the latest enable stop writing colour and not restart.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MovementEffects;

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

    /// <summary>
    /// Counts the enables; a fade started before the last enable stops writing and ends.
    /// </summary>
    int enableCount;

    ///////////////////////////////
    // Monodevelop methods
    ///////////////////////////////

	// Use this for initialization
	void Start () 
	{
	
	}

    void OnEnable()
    {
        // Incremented before new loops start, so they capture the new count while older loops see
        // a mismatch.
        enableCount++;
        // With StartTransparent off, an enable clears nothing and starts no loops.
        if (StartTransparent)
        {
            // Update all child Texts
            Text[] texts = GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
                if (!OneShot)
                {
                    // Each enable starts new loops; those of the enable before end.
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
        int startedAtEnable = enableCount;
        float elapsed = 0f;
        float t = 0f;

        // Built from the text's current RGB, so only alpha animates; a text coloured (1, 0.5, 0)
        // fades between alpha 0 and 1 at that colour.
        Color text_transparent = new Color(text.color.r, text.color.g, text.color.b, 0f);
        Color text_opaque = new Color(text.color.r, text.color.g, text.color.b, 1f);

        do
        {
            elapsed += Time.deltaTime;
            // t passes 1 on the last frame and Color.Lerp clamps it, so the final frame writes
            // full opacity; a fade time of 0 makes t infinite and finishes in one frame.
            t = elapsed / fadeInTime;
            if (startedAtEnable == enableCount)
            {
                text.color = Color.Lerp(text_transparent, text_opaque, t);
            }
            yield return Timing.WaitForOneFrame;
        } while (t < 1f);

        elapsed = 0;

        // The hold and wait phases only count time and write no colour.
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
            if (startedAtEnable == enableCount)
            {
                text.color = Color.Lerp(text_opaque, text_transparent, t);
            }
            yield return Timing.WaitForOneFrame;
        } while (t < 1f);

        elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;
            t = elapsed / waitTime_off;
            yield return Timing.WaitForOneFrame;
        } while (t < 1f);

        if (!OneShot && startedAtEnable == enableCount)
        {
            // Restarts itself for endless looping, until a later enable starts loops of its own.
            Timing.RunCoroutine(FadeTextInAndOut(text));
        }
    }

    /// <summary>
    /// Starts one cycle per child Text without first making it transparent; with OneShot off, each
    /// cycle also restarts itself and loops.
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
