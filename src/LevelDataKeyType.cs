/// <summary>
/// Types of data to store on a per-level basis using a dictionary of enumeration:values pairs
/// </summary>
public enum LevelDataKeyType
{
    /// <summary>
    /// Badge keys mirror BadgeType member names with a BadgeUnlocked_ prefix.
    /// </summary>
    TimeRecord_ms,
    BadgeUnlocked_Completion,
    BadgeUnlocked_TimeAttack,
    BadgeUnlocked_Carrot,
    BadgeUnlocked_CoopCompletion,
}
