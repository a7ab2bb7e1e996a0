using System;
using System.Collections.Generic;

/// <summary>
/// The table of campaign levels, indexed by campaign index 1..40 (index 0 is a blank entry that no
/// level uses, kept so the index matches the level number).
/// The values are placeholder data in their plainest form, not designed values: ten levels a
/// world, level N needs N - 1 badges (so level 1 needs 0), every time challenge is one minute and
/// every level is named "Level_N".
/// </summary>
public static class LevelManager
{
    private const int CampaignLevelCount = 40;
    private const int LevelsPerWorld = 10;
    private const int PlaceholderTimeAttack_ms = 60000;

    /// <summary>
    /// Campaign levels by campaign index; CampaignLevels[N].CampaignIndex is N.
    /// </summary>
    public static readonly List<CampaignLevel> CampaignLevels = BuildCampaignLevels();

    private static List<CampaignLevel> BuildCampaignLevels()
    {
        List<CampaignLevel> levels = new List<CampaignLevel>();
        levels.Add(new CampaignLevel(0, 0, 0, 0));
        for (int index = 1; index <= CampaignLevelCount; index++)
        {
            // Level 1..10 is world 1, 11..20 world 2, and so on.
            int world = (index - 1) / LevelsPerWorld + 1;
            levels.Add(new CampaignLevel(index, world, index - 1, PlaceholderTimeAttack_ms));
        }
        return levels;
    }
}

/// <summary>
/// A Level of type Campaign, with its place in the campaign and what it asks of the player.
/// </summary>
[Serializable]
public class CampaignLevel : Level
{
    public int CampaignIndex;
    public int WorldIndex;
    /// <summary>
    /// Badges needed before the level unlocks.
    /// </summary>
    public int BadgeUnlockRequirement;
    /// <summary>
    /// The time challenge: finishing within it earns the TimeAttack badge.
    /// </summary>
    public int TimeAttack_ms;

    public CampaignLevel(int campaignIndex, int worldIndex, int badgeUnlockRequirement, int timeAttack_ms)
        : base("Level_" + campaignIndex, LevelType.Campaign)
    {
        CampaignIndex = campaignIndex;
        WorldIndex = worldIndex;
        BadgeUnlockRequirement = badgeUnlockRequirement;
        TimeAttack_ms = timeAttack_ms;
    }
}
