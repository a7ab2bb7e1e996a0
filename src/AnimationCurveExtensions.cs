using UnityEngine;

/// <summary>
/// Helpers for AnimationCurve.
/// </summary>
public static class AnimationCurveExtensions
{
    /// <summary>
    /// How long the curve runs: the time of its last key. The curve needs at least one key.
    /// </summary>
    public static float Duration(this AnimationCurve curve)
    {
        return curve.keys[curve.keys.Length - 1].time;
    }
}
