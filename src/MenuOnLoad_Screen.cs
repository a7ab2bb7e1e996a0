/// <summary>
/// Specifies enumerations that dictate what screen of the menu will be open when the game starts up.
/// </summary>
public enum MenuOnLoad_Screen
{
    /// <summary>
    /// Main is 0, so an unset value opens the main menu.
    /// </summary>
    Main,
    CampaignLevelSelect,
    DeathmatchSettings,
    DeathmatchLevelSelect,
}
