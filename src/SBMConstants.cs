/// <summary>
/// This class contains static constants for use throughout the program, like setting leaderboard location
/// </summary>
public static class SBMConstants
{
    /// <summary>
    /// Const values are copied into each using assembly at compile time.
    /// </summary>
    public const string achievement_welcome = "ACHIEVEMENT_ID_PLACEHOLDER";
    public const string leaderboard_level_1 = "LEADERBOARD_ID_PLACEHOLDER";

    /// <summary>
    /// Seconds a screen fade in, fade out and UI panel slide take.
    /// </summary>
    public const float ScreenFadeInTime = 0.5f;
    public const float ScreenFadeOutTime = 0.5f;
    public const float UIPanelTransitionsDuration = 0.5f;
}
