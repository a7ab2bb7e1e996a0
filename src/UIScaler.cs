/*
 * Scales a UI element each frame from two looping curves, one per axis. Each axis has its own
 * clock that restarts after its curve's duration. The clocks use unscaled time, so the scaling
 * keeps running while the game is paused.
 */
using UnityEngine;

/// <summary>
/// Class responsible for scaling UI elements in potentially non-uniform cyclic motion.
/// </summary>
public class UIScaler : MonoBehaviour
{
    [SerializeField]
    AnimationCurve TimeVsScaleX, TimeVsScaleY;

    Vector3 startingScale;
    float elapsedX = 0f, elapsedY = 0f;

    [SerializeField]
    float ScaleFactor = 1f;
    [SerializeField]
    bool AddToStartingScale = true;
    [SerializeField]
    bool MaintainAspectRatio;
    [SerializeField]
    bool disableX, disableY;

	void Start ()
    {
        startingScale = transform.localScale;
    }
	
	void Update ()
    {
        elapsedX += Time.unscaledDeltaTime;
        elapsedY += Time.unscaledDeltaTime;

        if (elapsedX > TimeVsScaleX.Duration())
            elapsedX = 0f;

        if (elapsedY > TimeVsScaleY.Duration())
            elapsedY = 0f;

        var x = disableX ? 0 : TimeVsScaleX.Evaluate(elapsedX);
        var y = disableY ? 0 : TimeVsScaleY.Evaluate(elapsedY);

        if (MaintainAspectRatio)
            y = x;
        // Curve values are offsets on the starting scale, or absolute when AddToStartingScale is
        // false; e.g. start 1, curve 0.2, factor 2 gives 1.4, and z keeps its start value or
        // becomes 0.
        transform.localScale = (AddToStartingScale ? startingScale : Vector3.zero) + new Vector3(x, y, 0f)*ScaleFactor;
	}
}
