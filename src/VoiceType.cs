using UnityEngine;

/// <summary>
/// This files contains an enumeration describing valid voice types
/// </summary>
public enum VoiceType
{
    /// <summary>
    /// Silence is 0, so an unset voice field defaults to it.
    /// </summary>
    Silence,
    JumpFail,
    JumpSuccess,
    Impact,
    ScreamShort,
    ScreamLong,
    ImpaleNonLethal,
    ImpaleLethal,
}
