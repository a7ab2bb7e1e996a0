/// <summary>
/// Four badge kinds, matching the BadgeUnlocked keys of LevelDataKeyType.
/// </summary>
public enum BadgeType
{
    Completion,
    TimeAttack,
    Carrot,
    CoopCompletion,
}
