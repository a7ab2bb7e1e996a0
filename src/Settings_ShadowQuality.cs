using UnityEngine;

/// <summary>
/// Specifies each available shdow quality setting.
/// </summary>
public enum Settings_ShadowQuality
{
    /// <summary>
    /// Ordered low to high, so Off is 0 and VeryHigh is 4.
    /// </summary>
    Off,
    Low,
    Medium,
    High,
    VeryHigh,
}
