/// <summary>
/// This class contains static constants for use throughout the program, like setting leaderboard location
/// </summary>
public static class Constants
{
    /// <summary>
    /// Const values are copied into each using assembly at compile time.
    /// </summary>
    public const string achievement_welcome = "ACHIEVEMENT_ID_PLACEHOLDER";
    public const string leaderboard_level_1 = "LEADERBOARD_ID_PLACEHOLDER";
}
