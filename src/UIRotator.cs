using UnityEngine;

/// <summary>
/// Class responsible for rotating UI elements in a cyclic motion, ie. rotating back to start
/// </summary>
public class UIRotator : MonoBehaviour
{
    [SerializeField]
    AnimationCurve AngleVsTime;

    float startingRot;
    float elapsed = 0f;

    [SerializeField]
    bool AddToStartingRotation = true;

	void Start ()
    {
        // Initial z angle, added to the curve value when AddToStartingRotation is set.
        startingRot = transform.localEulerAngles.z;
    }
	
	void Update ()
    {
        elapsed += Time.unscaledDeltaTime;

        // Wraps to zero, dropping the overshoot, so the curve loops forever.
        if (elapsed >= AngleVsTime.Duration())
            elapsed = 0f;

        // only apply animation to z-axis
        transform.localEulerAngles = new Vector3(
            transform.localEulerAngles.x, 
            transform.localEulerAngles.y,
            AngleVsTime.Evaluate(elapsed) + (AddToStartingRotation ? startingRot : 0f)
        );
	}
}
