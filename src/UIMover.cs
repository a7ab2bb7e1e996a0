using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

/// <summary>
/// Class responsible for moving UI elements between positions.
/// Offset is relative to the starting position. Will move RectTransform's position along the curves over their duration.
/// </summary>
public class UIMover : MonoBehaviour
{
    [SerializeField]
    AnimationCurve TimeVsPosX, TimeVsPosY;

    Vector2 startingPosition;
    RectTransform rect;

    [SerializeField]
    bool UsesDirector = true;

	void Start ()
    {
        // DoMoveAnim reads rect and this position, so it must not run before Start.
        rect = GetComponent<RectTransform>();
        startingPosition = rect.anchoredPosition;

        // if this UIMover is on its own, nothing else triggers it: begin movement animation immediately.
        if (!UsesDirector)
            DoMoveAnim();
	}
	
    public void DoMoveAnim()
    {
        Timing.RunCoroutine(IEnum_DoMoveAnim());
    }

    IEnumerator<float> IEnum_DoMoveAnim()
    {
        float elapsed = 0f;
        // Length comes from the X curve only; Y is sampled over the same span.
        float duration = TimeVsPosX.Duration();

        // Runs at least one frame.
        do
        {
            // Unscaled time keeps it moving while Time.timeScale is 0.
            elapsed += Time.unscaledDeltaTime;

            rect.anchoredPosition = startingPosition + new Vector2(
                TimeVsPosX.Evaluate(elapsed),
                TimeVsPosY.Evaluate(elapsed)
            );

            yield return Timing.WaitForOneFrame;
        }
        while (elapsed / duration < 1.0f);

        // do it again if we aren't using the director
        if (!UsesDirector)
            DoMoveAnim();
    }
}
