/*
 * Tests SaveLoad round trips. Each test stores values through the setters, saves them, empties the
 * in-memory stores and then calls LoadAll to check that the values come back and are applied.
 * MusicInScene builds a MusicManager holding one emitter, so loading the settings has an emitter
 * to put the music volume on.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FMODUnity;
using UnityEngine;
using Xunit;

public class SaveLoadTests : EngineTest
{
    /// <summary>The menu's MusicManager with its menu emitter, which loading the settings sets the volume on.</summary>
    static StudioEventEmitter MusicInScene()
    {
        StudioEventEmitter emitter = null;
        Engine.Build(() =>
        {
            var go = new GameObject("MusicManager");
            emitter = go.AddComponent<StudioEventEmitter>();
            // The MusicManager is given a list holding only this emitter as its MusicEmitters.
            Scenes.Set(go.AddComponent<MusicManager>(), "MusicEmitters", new List<StudioEventEmitter> { emitter });
        });
        return emitter;
    }

    static void ClearStores()
    {
        // Replaces the private static CloudData and LocalData dictionaries with empty ones, so any
        // value read afterwards must come from what LoadAll reads back; if a field is renamed,
        // GetField returns null and SetValue throws.
        foreach (var store in new[] { "CloudData", "LocalData" })
            typeof(SaveLoad).GetField(store, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Dictionary<string, string>());
    }

    [Fact]
    public void J15_SaveData_ProgressAndConfigSurviveSaveAndLoad()
    {
        MusicInScene();
        SaveLoad.SetBadgeUnlocked_CampaignLevel(1, BadgeType.Completion);
        SaveLoad.SetBadgeUnlocked_CampaignLevel(1, BadgeType.TimeAttack);
        SaveLoad.SetBadgeUnlocked_CampaignLevel(2, BadgeType.Carrot);
        // Four badges are set but the count after loading is 3, because CoopCompletion is still
        // stored as unlocked but is not counted.
        SaveLoad.SetBadgeUnlocked_CampaignLevel(2, BadgeType.CoopCompletion);
        SaveLoad.SetCampaignLevelTimeRecord(2, 83456);
        SaveLoad.SetLastPlayedCampaignLevel(2);
        SaveLoad.SetConfig_Deathmatch_LivesPerRound(3);
        SaveLoad.SetConfig_Deathmatch_CrunchyNecks(false);
        SaveLoad.SaveAll();
        ClearStores();
        // A count of 0 after clearing shows that nothing survived in memory.
        Assert.Equal(0, SaveLoad.GetCampaignBadgeCount());

        SaveLoad.LoadAll();

        Assert.Equal(3, SaveLoad.GetCampaignBadgeCount());
        Assert.True(SaveLoad.CampaignBadgeIsUnlocked(2, BadgeType.Carrot));
        Assert.False(SaveLoad.CampaignBadgeIsUnlocked(2, BadgeType.TimeAttack));
        Assert.True(SaveLoad.CampaignBadgeIsUnlocked(2, BadgeType.CoopCompletion));
        Assert.False(SaveLoad.CampaignBadgeIsUnlocked(1, BadgeType.CoopCompletion));
        Assert.Equal(83456, SaveLoad.GetCampaignLevelTimeRecord_ms(2));
        // A level with no record reads -1.
        Assert.Equal(-1, SaveLoad.GetCampaignLevelTimeRecord_ms(1));
        Assert.Equal(2, SaveLoad.GetLastPlayedCampaignLevelIndex());
        Assert.Equal(3, SaveLoad.GetConfig_Deathmatch_LivesPerRound());
        Assert.False(SaveLoad.GetConfig_Deathmatch_CrunchyNecks());
        // SweatyHands was never set, so it reads its default of true.
        Assert.True(SaveLoad.GetConfig_Deathmatch_SweatyHands());
        // Each of the 40 levels must be locked exactly when it asks for more than the 3 badges
        // unlocked.
        for (int level = 1; level <= 40; level++)
            Assert.Equal(LevelManager.CampaignLevels[level].BadgeUnlockRequirement > 3, SaveLoad.CampaignLevelIsLocked(level));
    }

    [Fact]
    public void SettingsFile_WrittenAndReadBack_AppliesQualityAndMusicVolume()
    {
        var emitter = MusicInScene();
        // These setters write SBM_Settings.set straight away, without SaveAll.
        SaveLoad.SetAntialiasingLevel(4);
        SaveLoad.SetShadowQuality(Settings_ShadowQuality.High);
        SaveLoad.SetVolumeMusic(0.3f);
        Assert.Contains("Settings.Antialiasing", File.ReadAllText(Path.Combine(DataFolder, "SBM_Settings.set")));
        ClearStores();
        // Resets the quality settings and the emitter volume, so the checks below can only pass if
        // LoadAll applied the file.
        QualitySettings.antiAliasing = 0;
        QualitySettings.shadowCascades = 0;
        emitter.SetParameter("Volume", 1f);

        SaveLoad.LoadAll();

        Assert.Equal(4, QualitySettings.antiAliasing);
        // High shadow quality maps to ShadowQuality.All with 2 cascades.
        Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
        Assert.Equal(2, QualitySettings.shadowCascades);
        Assert.Equal(0.3f, emitter.Params[0].Value);
    }
}
