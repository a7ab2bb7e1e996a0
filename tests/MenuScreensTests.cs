/*
 * Drives the menu scene through host clicks, moves and presses, then calls the settings screens'
 * step methods directly to check their ranges and where values are saved. Open starts the scene
 * and waits 30 frames after each click so a screen's slide has finished before the next click;
 * tests that need mid-slide states add their own frames. Among objects that share a name, O
 * prefers an active one, and saved values are read back from the settings and save files in the
 * test's data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>The MenuScreens scene (J6-J13) driven through the host, then the rules its screens rest on.</summary>
public class MenuScreensTests : EngineTest
{
    /// <summary>
    /// OrderBy on !activeInHierarchy puts active objects (false) first; First throws if no object
    /// has the name.
    /// </summary>
    static GameObject O(string name) { return Engine.Objects.Where(o => o.name == name).OrderBy(o => !o.activeInHierarchy).First(); }
    static string Text(string name) { return O(name).GetComponent<Text>().text; }
    static string Selected { get { return EventSystem.current.currentSelectedGameObject.name; } }
    /// <summary>
    /// First throws when no object has a T.
    /// </summary>
    static T Screen<T>() where T : UIScreen { return Engine.Objects.Select(o => o.GetComponent<T>()).First(s => s != null); }
    string File(string name) { return System.IO.File.ReadAllText(Path.Combine(DataFolder, name)); }

    /// <summary>Starts the scene and clicks each button, letting each slide finish.</summary>
    static void Open(params string[] clicks)
    {
        Start("MenuScreens");
        Run("frames 2");
        foreach (var c in clicks) Run("click " + c, "frames 30");
    }

    [Fact]
    public void J6_ScreenNavigation_SlidesInSelectsDefaultAndGoesBack()
    {
        // The default button is selected as soon as Players_1 is clicked, before any frame runs.
        Open();
        Run("click Players_1");
        Assert.Equal("Button_SP_Campaign", Selected);
        // 10 frames into the slide both screens are part way, Gamemode coming in from the right
        // and PlayerSelect leaving to the left; at 30 frames Gamemode is at 0 and PlayerSelect is
        // inactive.
        Run("click Players_1", "frames 10");
        Assert.InRange(O("Screen_Gamemode").transform.position.x, 1f, 799f);
        Assert.InRange(O("Screen_PlayerSelect").transform.position.x, -799f, -1f);
        Run("frames 20");
        Assert.Equal(0f, O("Screen_Gamemode").transform.position.x);
        Assert.False(O("Screen_PlayerSelect").activeInHierarchy);
        // Players_1 clicked only 5 frames into the slide back leaves PlayerSelect showing, with
        // Players_1 selected.
        Run("click Back", "frames 5", "click Players_1", "frames 30");
        Assert.True(O("Screen_PlayerSelect").activeInHierarchy);
        Assert.False(O("Screen_Gamemode").activeInHierarchy);
        Assert.Equal("Players_1", Selected);
    }

    [Fact]
    public void J7_PlayerCountAndGameMode_FollowPlayerManager()
    {
        // Two players hide the single-player panel and select the coop campaign; three also hide
        // the coop campaign and select deathmatch.
        Open("AddPlayer", "Players_2");
        Assert.False(O("Panel_SP").activeInHierarchy);
        Assert.Equal("Button_MP_CoopCampaign", Selected);
        Run("click Back", "frames 30", "click AddPlayer", "click Players_3", "frames 30");
        Assert.False(O("Button_MP_CoopCampaign").activeInHierarchy);
        Assert.Equal("Button_MP_Deathmatch", Selected);
        Run("click Back", "frames 30");
        Assert.Equal("Players_3", Selected);
        // Two removals from three players leave PlayerManager with one player and bring back the
        // single-player panel.
        Run("click RemovePlayer", "click RemovePlayer", "click Players_1", "frames 30");
        Assert.Equal(1, PlayerManager.Instance.PlayerCount);
        Assert.True(O("Panel_SP").activeInHierarchy);
        Assert.Equal("Button_SP_Campaign", Selected);
    }

    [Fact]
    public void J8_Campaign_OpensOnLastPlayedLevelWithDetailsAndPagesWorlds()
    {
        SaveLoad.SetLastPlayedCampaignLevel(15);
        // 83450 ms is 1 minute, 23 seconds and 45 hundredths, shown as 01:23:45; with only the
        // carrot badge set, level 15 stays locked behind its x14 badge count.
        SaveLoad.SetCampaignLevelTimeRecord(15, 83450);
        SaveLoad.SetBadgeUnlocked_CampaignLevel(15, BadgeType.Carrot);
        SaveLoad.SaveAll();
        Open("Players_1", "Button_SP_Campaign");
        Assert.Equal("World 2", Text("Text_WorldName"));
        Assert.True(O("World_2").activeInHierarchy);
        Assert.Equal("CampaignLevel_15", Selected);
        Assert.Equal("01:00:00", Text("LevelDetails_Text_TimeAttackValue"));
        Assert.Equal("01:23:45", Text("LevelDetails_Text_PlayerRecord"));
        Assert.Equal(new[] { false, false, true }, new[] { "Completion", "TimeAttack", "Carrot" }.Select(b => O("Badge_" + b).GetComponent<Image>().enabled));
        Assert.Equal("x14", Text("LevelDetails_Text_UnlocksAtBadgeCount"));
        Assert.True(O("Panel_IfLevelIsLocked").activeInHierarchy);
        // Level 1 has no record, so it shows None set yet! and its unlocked panel.
        Run("click Button_PreviousWorld", "click Button_PreviousWorld", "click CampaignLevel_1");
        Assert.Equal("World 1", Text("Text_WorldName"));
        Assert.Equal("None set yet!", Text("LevelDetails_Text_PlayerRecord"));
        Assert.True(O("Panel_IfLevelIsUnlocked").activeInHierarchy);
        Run("click Button_NextWorld", "click Button_NextWorld", "click Button_NextWorld");
        Assert.Equal("World 3", Text("Text_WorldName"));
    }

    [Fact]
    public void J9_LevelSelect_FortyLevelsAndTheChosenScenePath()
    {
        Open("Players_1", "Button_LevelSelect");
        var buttons = O("Panel_LevelButtons").GetComponentsInChildren<UILevelButton>();
        // Buttons are compared in child order, so Level_1 to Level_40 must come in sequence, and
        // the fortieth needs 39 badges.
        Assert.Equal(Enumerable.Range(1, 40).Select(i => "Level_" + i), buttons.Select(b => b.LevelScenePath));
        Assert.Equal("Level 40", buttons[39].GetComponentInChildren<Text>().text);
        Assert.Equal(39, buttons[39].BadgeCountUnlockRequirement);
        Run("click Level 5", "frames 30");
        Assert.True(O("Screen_LevelDetails").activeInHierarchy);
        Assert.False(O("Screen_LevelSelect").activeInHierarchy);
        Assert.Equal("Level_5", Screen<UIScreenLevelSelect>().GetSelectedLevelScenePath());
        // Back returns to the list; picking Level 7 and then Button_Play loads Level_7 and starts
        // World1Music.
        Run("click Back", "frames 30", "click Level 7", "frames 30", "click Button_Play", "frames 2");
        Assert.Equal("Level_7", SceneManager.GetActiveScene().name);
        Assert.True(O("World1Music").GetComponent<StudioEventEmitter>().IsPlaying());
    }

    [Fact]
    public void J10_Settings_StepAreAppliedAndKeptInSettingsFile()
    {
        // Antialiasing steps Off, 2x, 4x; VSync, shadow quality, ambient occlusion and music
        // volume each move one step.
        Open("Button_Settings", "Antialiasing_Up", "Antialiasing_Up", "VSync_Up", "ShadowQuality_Up", "AmbientOcclusion_Down", "VolumeMusic_Down");
        Assert.Equal("4x", Text("Text_Antialiasing"));
        Assert.Equal(4, QualitySettings.antiAliasing);
        Assert.Equal("High", Text("Text_ShadowQuality"));
        Assert.Equal(2, QualitySettings.shadowCascades);
        Assert.Equal("Off", Text("Text_AmbientOcclusion"));
        // Ambient occlusion Off disables the camera's effect component.
        Assert.False(O("MainCamera").GetComponent<ScreenSpaceAmbientOcclusion>().enabled);
        Assert.Equal("90%", Text("Text_VolumeMusic"));
        // One step down sets both the label and the music emitter's Volume parameter to 0.9.
        Assert.Equal(0.9f, O("MenuMusic").GetComponent<StudioEventEmitter>().Params.First(p => p.Name == "Volume").Value);
        Assert.Contains("Settings.ShadowQuality: High", File("SBM_Settings.set"));
        Assert.Contains("Settings.VolumeMusic: 0.9", File("SBM_Settings.set"));
        // Engine.Reset clears the scene but not the data folder, so VSync On is read back from
        // SBM_Settings.set.
        Engine.Reset();
        Open("Button_Settings");
        Assert.Equal("On", Text("Text_VSync"));
    }

    [Fact]
    public void J11_DeathmatchSettings_StepAndAreKeptInSaveFile()
    {
        Open("AddPlayer", "Players_2", "Button_MP_Deathmatch", "LivesPerRound_Up", "CrunchyNecks_Down");
        // One step up from 10 gives 15, since lives step by five above ten.
        Assert.Equal("15", Text("Text_LivesPerRound"));
        Assert.Equal("Off", Text("Text_CrunchyNecks"));
        Assert.Contains("Config.Deathmatch.LivesPerRound: 15", File("SBM_SaveData.sav"));
        Assert.Contains("Config.Deathmatch.CrunchyNecks: False", File("SBM_SaveData.sav"));
    }

    [Fact]
    public void J12_Controls_PrintPressedInputAndBindingText()
    {
        Open("Button_Settings", "Button_Controls", "Button_Bind_Jump");
        Assert.Equal("Press a key", Text("Text_Bind_Jump"));
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { Run("press Space", "press joystick 2 button 3"); }
        finally { Console.SetOut(console); }
        // Split drops empty lines and Trim strips a trailing carriage return, so each pressed
        // input becomes one line holding its name.
        Assert.Equal(new[] { "space", "joystick 2 button 3" }, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
    }

    [Fact]
    public void J13_ButtonSounds_MoveSubmitClickAndBack()
    {
        Open();
        var audio = O("SoundEffects").GetComponent<AudioSource>();
        // A move to no object plays nothing and leaves the clip null.
        Run("move nowhere");
        Assert.Null(audio.clip);
        Run("move Players_2");
        Assert.Equal("SE_Move", audio.clip.name);
        Assert.True(audio.isPlaying);
        Run("submit", "frames 30");
        Assert.Equal("SE_Submit", audio.clip.name);
        Run("click Back");
        Assert.Equal("SE_Cancel", audio.clip.name);
        // Two steps down on sound volume play the submit sound at the new volume of 0.8.
        Run("frames 30", "click Button_Settings", "frames 30", "click VolumeSound_Down", "click VolumeSound_Down");
        Assert.Equal("SE_Submit", audio.clip.name);
        Assert.Equal(0.8f, audio.volume);
    }

    [Fact]
    public void LivesPerRound_StepsByOneUpToTenThenByFiveWithin1To100()
    {
        Start("MenuScreens");
        var dm = Screen<UIScreenDeathmatchSettings>();
        // Step presses the lives button the given number of times and returns the label parsed as
        // a number.
        int Step(bool up, int times)
        {
            for (int i = 0; i < times; i++)
                if (up) dm.Increment_DM_Setting("LivesPerRound"); else dm.Decrement_DM_Setting("LivesPerRound");
            return int.Parse(Text("Text_LivesPerRound"));
        }
        // Traced from 10: down 1 gives 9; nine more reach 1 after eight and stay there; nine up
        // reach 10; one up jumps by five to 15; eighteen up reach 100 after seventeen and stay;
        // one down gives 95; seventeen down step by five to exactly 10, which is also the saved
        // value.
        Assert.Equal(9, Step(false, 1));
        Assert.Equal(1, Step(false, 9));
        Assert.Equal(10, Step(true, 9));
        Assert.Equal(15, Step(true, 1));
        Assert.Equal(100, Step(true, 18));
        Assert.Equal(95, Step(false, 1));
        Assert.Equal(10, Step(false, 17));
        Assert.Equal(10, SaveLoad.GetConfig_Deathmatch_LivesPerRound());
    }

    [Fact]
    public void Antialiasing_Steps0To2To4To8AndStopsAtTheEnds()
    {
        Start("MenuScreens");
        var settings = Screen<UIScreenSettings>();
        var seen = new List<string>();
        foreach (bool up in new[] { true, true, true, true, false, false, false, false })
        {
            if (up) settings.IncrementSetting((int)SettingsType.Antialiasing); else settings.DecrementSetting((int)SettingsType.Antialiasing);
            seen.Add(Text("Text_Antialiasing") + "/" + QualitySettings.antiAliasing);
        }
        // Each entry is the label and the QualitySettings value; the fourth up and the fourth down
        // repeat the ends, 8x and Off.
        Assert.Equal(new[] { "2x/2", "4x/4", "8x/8", "8x/8", "4x/4", "2x/2", "Off/0", "Off/0" }, seen);
    }

    [Fact]
    public void Volume_StepsStayOnTenthsWithin0To1()
    {
        Start("MenuScreens");
        var settings = Screen<UIScreenSettings>();
        for (int i = 1; i <= 11; i++)
        {
            settings.IncrementSetting((int)SettingsType.VolumeSound);
            // Equal on floats is exact here, so each step must land on i / 10f itself rather than
            // on a drifting sum of tenths; the eleventh increment stays at 1.
            Assert.Equal(Math.Min(i, 10) / 10f, SaveLoad.GetSettings_VolumeSound());
        }
        for (int i = 9; i >= -1; i--)
        {
            settings.DecrementSetting((int)SettingsType.VolumeSound);
            // Counting i from 9 down to -1 checks 0.9 down to 0, with the last decrement held at
            // 0.
            Assert.Equal(Math.Max(i, 0) / 10f, SaveLoad.GetSettings_VolumeSound());
        }
        Assert.Equal("0%", Text("Text_VolumeSound"));
    }

    [Fact]
    public void SettingsAndSaveFile_EachGetTheirOwnKeys()
    {
        Start("MenuScreens");
        // One VSync step writes Settings.VSync: 1 to the settings file and one SweatyHands step
        // writes False to the save file; neither file gets the other's prefix.
        Screen<UIScreenSettings>().IncrementSetting((int)SettingsType.VSync);
        Screen<UIScreenDeathmatchSettings>().Decrement_DM_Setting("SweatyHands");
        Assert.Contains("Settings.VSync: 1", File("SBM_Settings.set"));
        Assert.DoesNotContain("Config.", File("SBM_Settings.set"));
        Assert.Contains("Config.Deathmatch.SweatyHands: False", File("SBM_SaveData.sav"));
        Assert.DoesNotContain("Settings.", File("SBM_SaveData.sav"));
    }
}
