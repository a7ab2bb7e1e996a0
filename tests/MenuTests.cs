/*
 * Each test seeds saved data or PlayerPrefs if it needs to, starts a scene with Start, then drives
 * it through Run with frame counts, clicks and slider moves addressed by object name. It checks
 * the results through named scene objects, the text dump from Program.Show, PlayerPrefs, files in
 * DataFolder and the active scene name. Seeding always happens before Start, so the menu reads the
 * values as it loads.
 */
using System.IO;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The Logo, Menu and Quit scenes driven through the host (J1-J5, J14, J22 menu part) and the rules they rest on.</summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// First throws when no object has the name, so a missing object fails the test at the lookup
    /// rather than with a null reference later.
    /// </summary>
    static GameObject Obj(string name) { return Engine.Objects.First(o => o.name == name); }
    static string Show(string name) { return Program.Show(name); }
    static StudioEventEmitter MenuMusic { get { return Obj("MenuMusic").GetComponent<StudioEventEmitter>(); } }
    /// <summary>
    /// Takes the texture name of the second material on RagdollMesh; the tests use it to see which
    /// face the ragdoll is showing.
    /// </summary>
    static string Face { get { return Obj("RagdollMesh").GetComponent<Renderer>().materials[1].mainTexture.name; } }

    /// <summary>
    /// Five frames let the menu start before the click, and sixty frames give the slide to the
    /// level select panel time to settle.
    /// </summary>
    static void OpenLevelSelect() { Start("Menu"); Run("frames 5", "click Play", "frames 60"); }

    [Fact]
    public void J1_IntroFadesByItsCurveThenLoadsTheMenu()
    {
        Start("Logo");
        Run("frames 50");
        // Fifty frames in, the fade's alpha must be near half; the range allows for frame timing
        // instead of pinning one curve value.
        Assert.InRange(Obj("Fade").GetComponent<UnityEngine.UI.Image>().color.a, 0.45f, 0.55f);
        Assert.False(Cursor.visible);
        // Sixty more frames, 110 in all, must be enough for the intro to end and the Menu scene to
        // be active.
        Run("frames 60");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find<MenuManager>());
    }

    [Fact]
    public void J2_MenuOpensOnTheLastLevelWithItsRecordAndSlidesBetweenPanels()
    {
        // Three badges on each of levels 1 to 12 give 36 badges, which the BadgeCount text must
        // show as x36.
        foreach (var level in Enumerable.Range(1, 12))
            foreach (var badge in new[] { BadgeType.Completion, BadgeType.TimeAttack, BadgeType.Carrot }) SaveLoad.SetBadgeUnlocked_CampaignLevel(level, badge);
        // A record of 45670 ms is 45.67 seconds, so the Record text reads 00:45:67 as minutes,
        // seconds and hundredths.
        SaveLoad.SetCampaignLevelTimeRecord(35, 45670);
        SaveLoad.SaveAll();
        // The last level is saved before Start so the menu opens with Level_35 selected.
        PlayerPrefs.SetInt("lastlevel", 35);
        PlayerPrefs.Save();
        Start("Menu");
        Run("frames 5");
        Assert.Contains("text \"x36\"", Show("BadgeCount"));
        Assert.Contains("on True", Show("Level_35"));
        Assert.Contains("text \"00:45:67\"", Show("Record"));
        Assert.Contains("text \"01:00:00\"", Show("TimeChallenge"));
        Assert.Contains("interactable True", Show("GoToLevel"));
        // Level 35 is in the last world, so NextWorld is hidden until PrevWorld pages back.
        Assert.False(Obj("NextWorld").activeSelf);
        Run("click PrevWorld");
        Assert.True(Obj("NextWorld").activeSelf);
        Run("click Play", "frames 60");
        // Play moves the main menu panel off to the left and brings the level select panel to the
        // origin.
        Assert.Equal(new Vector2(-1920, 0), Obj("MainMenuPanel").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(Vector2.zero, Obj("LevelSelectPanel").GetComponent<RectTransform>().anchoredPosition);
        Run("click LevelSelectBack", "frames 60", "click Settings", "frames 60");
        Assert.Equal(Vector2.zero, Obj("SettingsPanel").GetComponent<RectTransform>().anchoredPosition);
        Run("click SettingsBack", "frames 60");
        Assert.Equal(Vector2.zero, Obj("MainMenuPanel").GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void J3_StartingAnUnlockedLevelPlaysTheExitEffectFadesAndLoadsIt()
    {
        OpenLevelSelect();
        // Level_1 can be started with no earlier progress; ten frames in, the exit effect is
        // midway.
        Run("click Level_1", "click GoToLevel", "frames 10");
        Assert.True(Obj("TransitionGoal").activeSelf);
        Assert.True(Obj("TransitionGoal").transform.position.z < 10);
        Assert.Equal("Scared", Face);
        // The menu music volume is checked while it is being lowered, somewhere between 0.5 and
        // 0.9.
        Assert.InRange(MenuMusic.Params.First(p => p.Name == "Volume").Value, 0.5f, 0.9f);
        Assert.True(Obj("ScreenFader").GetComponent<UnityEngine.UI.Image>().color.a > 0.3f);
        // Steps one frame at a time for up to 30 frames until the scene changes, so the test does
        // not depend on the exact frame of the load.
        for (int i = 0; i < 30 && SceneManager.GetActiveScene().name == "Menu"; i++) Run("frames 1");
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J4_MusicAndSoundSlidersAndBloodToggleSetTheirPrefs()
    {
        Start("Menu");
        Run("frames 5", "slide MusicVolume 0");
        // The default of -1 tells a missing key apart from a stored zero.
        Assert.Equal(0f, PlayerPrefs.GetFloat("musicvolume", -1));
        Assert.Equal("WTF", Face);
        Run("slide MusicVolume 0.6", "slide SoundVolume 0.3", "click Blood");
        Assert.Equal(0.6f, MenuMusic.Params.First(p => p.Name == "Volume").Value);
        Assert.Equal("CheeseGrin", Face);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("soundvolume"));
        // The default of 1 means a missing key would fail; clicking Blood must have stored 0.
        Assert.Equal(0, PlayerPrefs.GetInt("blood", 1));
        // The prefs must also be written to PlayerPrefs.txt, with each key and value separated by
        // a tab.
        Assert.Contains("musicvolume\t0.6", File.ReadAllText(Path.Combine(DataFolder, "PlayerPrefs.txt")));
        // After the reload the values can only come from the saved prefs. The sound slider is
        // checked on the main panel, and the music slider and the Blood toggle after Settings
        // opens.
        SceneManager.LoadScene("Menu");
        Run("frames 5");
        Assert.Equal(0.6f, MenuMusic.Params.First(p => p.Name == "Volume").Value);
        Assert.Equal(0.3f, Obj("SoundVolume").GetComponent<UnityEngine.UI.Slider>().value);
        Run("click Settings");
        Assert.Equal(0.6f, Obj("MusicVolume").GetComponent<UnityEngine.UI.Slider>().value);
        Assert.False(Obj("Blood").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }

    [Fact]
    public void J5_QuitFadesToTheQuitSceneWhichEndsTheProgram()
    {
        Start("Menu");
        // Forty frames cover the fade before the Quit scene loads and asks the engine to quit.
        Run("frames 5", "click Quit", "frames 40");
        Assert.Equal("Quit", SceneManager.GetActiveScene().name);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void J14_MenuMusicPlaysAtTheSavedVolumeWithItsFirstVisitFlagAndIsKept()
    {
        // The settings file is written before Start, so the emitter's two parameters read 1 for
        // the first-visit flag and 0.8 for the volume.
        File.WriteAllText(Path.Combine(DataFolder, "SBM_Settings.set"), "Settings.VolumeMusic: 0.8\n");
        Start("Menu");
        Run("frames 5");
        Assert.True(MenuMusic.IsPlaying());
        Assert.Equal(new[] { 1f, 0.8f }, MenuMusic.Params.Select(p => p.Value));
        var kept = Find<MusicManager>();
        // On a reload, Single throws if a second MusicManager was added, and the first-visit flag
        // must drop to 0 while the music keeps playing.
        SceneManager.LoadScene("Menu");
        Run("frames 5");
        Assert.Same(kept, Object.FindObjectsOfType<MusicManager>().Single());
        Assert.Equal(0f, MenuMusic.Params[0].Value);
        Assert.True(MenuMusic.IsPlaying());
    }

    [Fact]
    public void J22_MenuRagdollCameraCloudsAndUIMove()
    {
        Start("Menu");
        // After 100 frames the camera, its field of view, the 50 orbiting objects, the banner, the
        // ragdoll's hand and the hint text must all have moved from their start values.
        Run("frames 100");
        Assert.True(Obj("MenuCamera").transform.position.z > -20);
        Assert.NotEqual(60f, Obj("MenuCamera").GetComponent<Camera>().fieldOfView);
        Assert.Equal(50, Object.FindObjectsOfType<OrbitAroundObject>().Length);
        Assert.NotEqual(Vector3.zero, Obj("Banner").transform.localPosition);
        Assert.True(Vector3.Distance(Obj("IKT_Hand_R").transform.position, Obj("Ragdoll").transform.position) > 1);
        Assert.True(Obj("HintText").GetComponent<UnityEngine.UI.Text>().color.a > 0);
        // Enabled again, the hint fades in and holds with no loop of the first enable left.
        Run("frames 50");
        Obj("Hint").SetActive(false);
        Obj("Hint").SetActive(true);
        Run("frames 75");
        // The alpha must be exactly 1, which holds only if no fade from the first enable is still
        // running.
        Assert.Equal(1f, Obj("HintText").GetComponent<UnityEngine.UI.Text>().color.a);
    }

    [Fact]
    public void LockedLevel_ShowsItsBadgeRequirementWithTwoDigits()
    {
        OpenLevelSelect();
        // Level_8 asks for 7 badges, shown padded to two digits as x07. The level shown in the
        // next world asks for 10 and is shown as locked.
        Run("click Level_8");
        Assert.Contains("text \"x07\"", Show("BadgeRequirement"));
        Run("click NextWorld");
        Assert.Contains("text \"x10\"", Show("BadgeRequirement"));
        Assert.True(Obj("LockedStatus").activeSelf);
    }

    [Fact]
    public void LockedLevel_StartIsRefused()
    {
        OpenLevelSelect();
        // With no badges Level_2 is locked, so GoToLevel is disabled and the scene is still Menu
        // 40 frames later.
        Run("click Level_2", "click GoToLevel", "frames 40");
        Assert.Contains("interactable False", Show("GoToLevel"));
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WorldPaging_EndsHideTheirButtons()
    {
        OpenLevelSelect();
        Assert.False(Obj("PrevWorld").activeSelf);
        // The level select opens on the first world, and three clicks reach the last one, which
        // starts at Level_31.
        Run("click NextWorld", "click NextWorld", "click NextWorld");
        Assert.Contains("on True", Show("Level_31"));
        Assert.False(Obj("NextWorld").activeSelf);
        Assert.True(Obj("PrevWorld").activeSelf);
    }

    [Fact]
    public void MenuOnLoad_CampaignLevelSelectOpensOnLevelSelect()
    {
        // The static screen choice is set before Start, so a single frame opens the menu directly
        // on the level select, with no slide.
        MenuOnLoad.NextScreenToDisplay = MenuOnLoad_Screen.CampaignLevelSelect;
        Start("Menu");
        Run("frames 1");
        Assert.Equal(Vector2.zero, Obj("LevelSelectPanel").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(-1920, 0), Obj("MainMenuPanel").GetComponent<RectTransform>().anchoredPosition);
    }
}
