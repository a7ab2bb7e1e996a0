/*
 * Plays campaign levels through typed host input and checks what the player, level objects, save
 * data and console output show afterwards. Each run concatenates fixed pieces (a right roll, a
 * longer left roll, a short hop and n plain hops) into one command list, and Printed captures the
 * console during such a run so death analytics and logged exceptions can be searched. Private
 * fields of Player and CampaignGameManager are read by reflection, so renaming them breaks these
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The campaign level Level_N (J16-J18, J22 level part, J23, J24) through the host's typed input.
/// A roll of 5 frames tilts the player 40 degrees, so each jump lands 1.785 further on.</summary>
public class LevelTests : EngineTest
{
    static Player P { get { return Find<Player>(); } }
    /// <summary>
    /// Tilt begins with 30 idle frames, which J16 skips because it has already run that long.
    /// </summary>
    static readonly string[] Tilt = { "frames 30", "axis P1_Roll_Button 1", "frames 5", "axis P1_Roll_Button 0", "frames 30" };
    /// <summary>
    /// TiltLeft rolls the other way, for 8 frames instead of 5.
    /// </summary>
    static readonly string[] TiltLeft = { "frames 30", "axis P1_Roll_Button -1", "frames 8", "axis P1_Roll_Button 0", "frames 30" };
    /// <summary>
    /// Short is two jumps with a 5-frame left roll between them.
    /// </summary>
    static readonly string[] Short = { "press P1_Jump", "frames 20", "axis P1_Roll_Button -1", "frames 5", "axis P1_Roll_Button 0", "frames 20", "press P1_Jump", "frames 45" };
    /// <summary>
    /// Hops(2), for example, gives press P1_Jump, frames 45, press P1_Jump, frames 45.
    /// </summary>
    static string[] Hops(int n) { return Enumerable.Range(0, n).SelectMany(i => new[] { "press P1_Jump", "frames 45" }).ToArray(); }

    /// <summary>Runs commands and returns what the game printed, logged exceptions included.</summary>
    static string Printed(params string[] commands)
    {
        // Output and error both go to one writer and are restored in finally, so a command that
        // throws still leaves the console as it was.
        var (old, oldError) = (Console.Out, Console.Error);
        var text = new StringWriter();
        Console.SetOut(text);
        Console.SetError(text);
        try { Run(commands); }
        finally { Console.SetOut(old); Console.SetError(oldError); }
        return text.ToString();
    }

    /// <summary>
    /// First throws if no object has that name.
    /// </summary>
    static GameObject Named(string name) { return Engine.Objects.First(o => o.name == name); }
    static string Voice() { return P.GetComponentsInChildren<AudioSource>().First(a => a.name == "Voice").clip.name; }
    /// <summary>
    /// GrabStaminaPoints and hiddenTokenCount are non-public instance fields, so these casts fail
    /// if their names or types change.
    /// </summary>
    static float Stamina() { return (float)typeof(Player).GetField("GrabStaminaPoints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(P); }
    static int Tokens() { return (int)typeof(CampaignGameManager).GetField("hiddenTokenCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<CampaignGameManager>()); }

    [Fact]
    public void J16_Playing_ColourRollJumpKickFailGrabAndCamera()
    {
        Start("Level_1");
        Run("frames 30", "hold P1_Grab", "frames 2");
        // Material slot 2 of the player's skinned mesh carries P1's colour.
        Assert.Equal(PlayerColors.GetPlayerColor(1), P.GetComponentInChildren<SkinnedMeshRenderer>().materials[2].color);
        Assert.Equal(Find<Carrot>().rb, P.Body.GetGrabbedRigidbody());
        Run("release P1_Grab", "frames 1");
        Assert.False(P.Body.IsGrabbingSomething());
        UnityEngine.Object.Destroy(Find<Carrot>().gameObject);
        // With the carrot destroyed, the rest of Tilt must print no exception and leave z between
        // 315 and 325, a roll of about 40 degrees since 360 - 40 = 320.
        Assert.DoesNotContain("Exception", Printed(Tilt.Skip(1).ToArray()));
        Assert.InRange(P.transform.eulerAngles.z, 315, 325);
        // Holding jump for 3 frames does not crouch; the crouch appears one frame after release,
        // together with V_JumpSuccess.
        Run("hold P1_Jump", "frames 3");
        Assert.False(P.Body.IsCrouched);
        Run("release P1_Jump", "frames 1");
        Assert.True(P.Body.IsCrouched);
        Assert.Equal("V_JumpSuccess", Voice());
        // The kick target is at x 0.7 after a restart (J17 checks it there), so below 0.65 means
        // it has been kicked.
        Assert.True(Find<AddForceOnKicked>().transform.position.x < 0.65f);
        // A second jump 15 frames after the first plays V_JumpFail.
        Run("frames 40", "press P1_Jump", "frames 15", "press P1_Jump", "frames 1");
        Assert.Equal("V_JumpFail", Voice());
        Run("frames 45");
        // Precision 1 rounds both values to one decimal place before comparing them.
        Assert.Equal(P.Body.Chest.transform.position.x, Find<PlayerCamera>().transform.position.x, 1);
    }

    [Fact]
    public void Camera_FollowsTheCentreOfSeveralPlayers()
    {
        Start("Level_1");
        // Setting PlayerCount before any frame runs gives two players, and the camera's x settles
        // between -0.8 and -0.7.
        Find<PlayerManager>().PlayerCount = 2;
        Run("frames 60");
        Assert.Equal(2, Find<CampaignGameManager>().Players.Count);
        Assert.InRange(Find<PlayerCamera>().transform.position.x, -0.8f, -0.7f);
        Run("frames 20"); // the zoom to -curve(1.5) is done within its 1 s transition
        Assert.InRange(Find<PlayerCamera>().transform.position.z, -9.7f, -9.6f);
    }

    [Theory]
    [InlineData(1, true, "Spikes")]
    [InlineData(2, true, "Falling")]
    [InlineData(3, false, "Stalagmite")]
    [InlineData(4, false, "Stalagmite")]
    [InlineData(5, true, "Drowning")]
    [InlineData(6, true, "Falling")]
    [InlineData(8, false, "BrokenNeck")]
    public void J17_DeathAndRestart_EachHazardKillsAndTheLevelRestarts(int hops, bool shortHop, string death)
    {
        Start("Level_1");
        // For shortHop the last plain hop is swapped for Short: hops 5 gives Tilt, Hops(4), Short,
        // then 400 frames, while hops 3 without it gives Tilt, Hops(3), then 400 frames.
        var printed = Printed(Tilt.Concat(Hops(shortHop ? hops - 1 : hops)).Concat(shortHop ? Short : new string[0]).Concat(new[] { "frames 400" }).ToArray());
        Assert.Contains("Analytics PlayerDeath: Level=Level_1", printed);
        Assert.Contains("DeathType=" + death, printed);
        // After the 400 frames the level has restarted: the player is alive near x 0, its main
        // body is not kinematic, and the kick target is back at x 0.7.
        Assert.True(P.Alive);
        Assert.Equal(0, P.transform.position.x, 1);
        Assert.False(P.Body.MainRigidBody.isKinematic);
        Assert.Equal(0.7f, Find<AddForceOnKicked>().transform.position.x, 3);
    }

    [Fact]
    public void J18_LevelCompletion_CarrotIntoTheGoalSavesAndOpensLevelSelect()
    {
        Start("Level_1");
        Run("frames 30");
        // Moving the token onto the player collects it, and grab is held through the left roll and
        // two hops, which also bring the carrot in.
        Find<HiddenToken>().transform.position = P.transform.position;
        Run(new[] { "hold P1_Grab" }.Concat(TiltLeft).Concat(Hops(2)).ToArray());
        Assert.Equal(2, Tokens()); // the token and the carrot, each once
        Run("frames 150");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(MenuOnLoad_Screen.CampaignLevelSelect, MenuOnLoad.NextScreenToDisplay);
        // The run must store a record between 1000 and 5000 ms, all three badges, lastlevel 1 and
        // the time key in the save file, with no coop key for one player.
        Assert.InRange(SaveLoad.GetCampaignLevelTimeRecord_ms(1), 1000, 5000);
        Assert.True(new[] { BadgeType.Completion, BadgeType.TimeAttack, BadgeType.Carrot }.All(b => SaveLoad.CampaignBadgeIsUnlocked(1, b)));
        Assert.Equal(1, PlayerPrefs.GetInt("lastlevel"));
        var saved = File.ReadAllText(Path.Combine(DataFolder, "SBM_SaveData.sav"));
        Assert.Contains("LevelData.1.TimeRecord_ms", saved);
        Assert.DoesNotContain("CoopCompletion", saved);
    }

    [Fact]
    public void J22_AmbientMotion_LevelObjectsFloatGlowDriftAndHold()
    {
        Start("Level_1");
        Run("frames 10");
        // Positions and the light's intensity are taken after 10 frames and compared after the 65
        // frames of Tilt.
        float island = Named("FloatingIsland").transform.position.y, cloud = Named("Cloud").transform.position.x;
        float light = Named("Lantern").GetComponent<Light>().intensity;
        var clouds = Engine.Objects.Where(o => o.name == "LevelCloud(Clone)").ToList();
        var cloudsAt = clouds.Select(c => c.transform.position.x).ToList();
        Run(Tilt);
        Assert.Equal(20, clouds.Count);
        // Every one of the 20 clouds must have moved; an exact float match means it stood still.
        Assert.DoesNotContain(clouds.Zip(cloudsAt, (c, x) => c.transform.position.x == x), same => same);
        Assert.NotEqual(island, Named("FloatingIsland").transform.position.y);
        Assert.True(Named("Cloud").transform.position.x > cloud);
        Assert.NotEqual(light, Named("Lantern").GetComponent<Light>().intensity);
        // The sun, the backdrop and the player's projector keep fixed values while the other
        // objects move.
        Assert.Equal(new Vector3(50, 330, 0), Named("Sun").transform.eulerAngles);
        Assert.Equal(24, Named("Backdrop").transform.position.z, 3);
        Assert.Equal(350, P.GetComponentInChildren<Projector>().transform.eulerAngles.z, 1);
    }

    [Fact]
    public void J23_EffectHelpers_ImpactSoundsEffectsRemoveThemselves()
    {
        // Written before Start, the settings file sets sound volume 0.5, which the waterfall's
        // source picks up.
        File.WriteAllText(Path.Combine(DataFolder, "SBM_Settings.set"), "Settings.VolumeSound: 0.5\n");
        Start("Level_1");
        Run("frames 50");
        Assert.Equal(0.5f, Named("Waterfall").GetComponent<AudioSource>().volume);
        var rock = Named("Rock");
        Assert.Equal(0.2f, rock.transform.position.y, 2);
        Assert.True(rock.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(3, Engine.Objects.Count(o => o.name == "Thud(Clone)" && o.GetComponent<AudioSource>().isPlaying));
        Assert.Equal(0.4f, Named("Waterfall").GetComponent<AudioSource>().spatialBlend);
        // Tilt followed by Short is the input of J17's Spikes case, and it leaves a Blood effect.
        Run(Tilt.Concat(Short).Concat(new[] { "frames 20" }).ToArray());
        Assert.Contains(Engine.Objects, o => o.name == "Blood(Clone)");
        // Tilt, Hops(4) and Short match J17's Drowning case and leave a Bubble; by then the Thud
        // and Blood effects have removed themselves.
        Run(new[] { "frames 120" }.Concat(Tilt).Concat(Hops(4)).Concat(Short).Concat(new[] { "frames 60" }).ToArray());
        Assert.Contains(Engine.Objects, o => o.name == "Bubble(Clone)");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Thud(Clone)" || o.name == "Blood(Clone)");
    }

    [Fact]
    public void J24_MinecartTrack_HeightPointDirectionAndUpAtX()
    {
        Start("Level_1");
        Run("frames 1");
        var track = Find<MinecartCurveTrack>();
        Assert.Equal(0.5f, track.GetHeightAtX(31), 3);
        Assert.Equal(new Vector3(32, 1, 0), track.GetTrackPointAtX(2));
        Assert.True(track.GetTrackDirectionAtX(1).x < 0 && track.GetTrackDirectionAtX(1).y < 0);
        Assert.True(track.GetTrackUpAtX(33).y > 0 && track.GetTrackUpAtX(33).x > 0);
    }

    [Fact]
    public void StalagmiteTipNew_OneTiltForABodyMovingBelow()
    {
        Start("Level_1");
        Run("frames 1");
        var tip = Find<StalagmiteTipNew>().transform;
        // A rock two units below the tip leaves it upright (z about 0) after 20 frames and no
        // longer kinematic 10 frames later.
        Named("Rock").transform.position = tip.position + Vector3.down * 2;
        Run("frames 20");
        Assert.Equal(0, tip.eulerAngles.z, 1);
        Run("frames 10");
        Assert.False(tip.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void Spikes_OnlyACriticalPartKills()
    {
        Start("Level_1");
        Run("frames 30");
        var spikes = Find<Spikes>();
        // A 0.05 box centred on the right shin hits only that part, so the player bleeds but
        // lives; moved onto the player's root position, the spikes kill.
        spikes.GetComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 2);
        spikes.transform.position = P.Body.LegJoint_Shin_R.GetComponent<Collider>().bounds.center;
        Run("frames 2");
        Assert.True(P.Alive);
        Assert.True(P.GetComponentInChildren<EllipsoidParticleEmitter>().particleCount > 0);
        spikes.transform.position = P.transform.position;
        Run("frames 2");
        Assert.False(P.Alive);
    }

    [Fact]
    public void TimeRecord_KeptOnlyWhenBetter()
    {
        // The run takes 1000 ms or more, so level 1's record of 10 ms stays, while level 2's 99999
        // ms is replaced by the new time.
        SaveLoad.SetCampaignLevelTimeRecord(1, 10);
        SaveLoad.SetCampaignLevelTimeRecord(2, 99999);
        foreach (var level in new[] { "Level_1", "Level_2" })
        {
            Start(level);
            Run(TiltLeft.Concat(Hops(2)).Concat(new[] { "frames 150" }).ToArray());
        }
        Assert.Equal(10, SaveLoad.GetCampaignLevelTimeRecord_ms(1));
        Assert.InRange(SaveLoad.GetCampaignLevelTimeRecord_ms(2), 1000, 5000);
    }

    [Fact]
    public void CarrotBadge_OnlyWithAToken()
    {
        Start("Level_1");
        // Finishing Level_1 without a token gives the completion badge but not the carrot badge;
        // the route through Level_2 earns the carrot badge.
        Run(TiltLeft.Concat(Hops(2)).Concat(new[] { "frames 150" }).ToArray());
        Assert.True(SaveLoad.CampaignBadgeIsUnlocked(1, BadgeType.Completion));
        Assert.False(SaveLoad.CampaignBadgeIsUnlocked(1, BadgeType.Carrot));
        Start("Level_2");
        Run(Tilt.Concat(Hops(1)).Concat(new[] { "axis P1_Roll_Button -1", "frames 13", "axis P1_Roll_Button 0", "frames 30" }).Concat(Hops(3)).Concat(new[] { "frames 150" }).ToArray());
        Assert.True(SaveLoad.CampaignBadgeIsUnlocked(2, BadgeType.Carrot));
    }

    [Fact]
    public void GrabStamina_DrainsWhileHeldAndRecovers()
    {
        Start("Level_1");
        Run(TiltLeft);
        // Stamina is switched on after the roll and before the grab.
        P.SetGrabStaminaEnabled(true);
        Run("hold P1_Grab", "frames 50");
        Assert.Equal("Ground", P.Body.GrabbedCollider.name);
        // After 50 frames holding onto Ground, stamina is between 1 and 900; 100 frames after
        // release it is back at 1000.
        Assert.InRange(Stamina(), 1, 900);
        Run("release P1_Grab", "frames 100");
        Assert.Equal(1000, Stamina());
    }
}
