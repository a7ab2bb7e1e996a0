using UnityEngine;

/// <summary>
/// While enabled, moves its transform along its time curves: each frame it moves by how much the
/// curves' offsets changed, so it follows the curves from wherever it was when enabled and leaves
/// moves made by others in place. Re-enabling starts the curves again from time 0.
/// </summary>
public class MoveVsTime : MonoBehaviour
{
    [Header("Offset vs Time")]
    [SerializeField] private AnimationCurve TimeVsOffsetX;
    [SerializeField] private AnimationCurve TimeVsOffsetY;
    [SerializeField] private AnimationCurve TimeVsOffsetZ;

    private float elapsed;

    void OnEnable()
    {
        elapsed = 0;
    }

    void Update()
    {
        Vector3 previousOffset = OffsetAt(elapsed);
        elapsed += Time.deltaTime;
        transform.localPosition += OffsetAt(elapsed) - previousOffset;
    }

    Vector3 OffsetAt(float time)
    {
        return new Vector3(TimeVsOffsetX.Evaluate(time), TimeVsOffsetY.Evaluate(time), TimeVsOffsetZ.Evaluate(time));
    }
}
