/// <summary>
/// Enumeration describing all valid ways the player can die
/// </summary>
public enum DeathType
{
    /// <summary>
    /// Spikes is 0, so it is the default for unset fields.
    /// </summary>
    Spikes,
    Falling,
    Stalagmite,
    Impalement,
    Drowning,
    BrokenNeck
}
