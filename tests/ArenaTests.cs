/*
 * Plays deathmatch arena scenes through the host and checks spawning, deaths, respawns, the
 * round's end and how the deathmatch config reaches every player. Each test calls Config before
 * Start, so the values are in SaveLoad when the scene loads, and Player looks a player up by its
 * PlayerIndex.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The deathmatch arena (J19): every spawner has a kill zone where its player's first jump lands.</summary>
public class ArenaTests : EngineTest
{
    static Player Player(int index) { return Object.FindObjectsOfType<Player>().First(p => p.PlayerIndex == index); }

    static void Config(int lives, bool necks, bool hands)
    {
        SaveLoad.SetConfig_Deathmatch_LivesPerRound(lives);
        SaveLoad.SetConfig_Deathmatch_CrunchyNecks(necks);
        SaveLoad.SetConfig_Deathmatch_SweatyHands(hands);
    }

    [Fact]
    public void J19_DeathmatchRound_LivesRespawnsAndTheLastPlayerLeftEndsIt()
    {
        Config(2, true, true);
        Start("Arena_3");
        Run("frames 15");
        // Spawn x values and player x values are both sorted, so the order FindObjectsOfType
        // returns does not matter.
        var spawns = Object.FindObjectsOfType<LevelBlockPlayerSpawner>().Where(s => s.PlayerIndex <= 3).Select(s => s.GetSpawnLocation().x).OrderBy(x => x);
        Assert.Equal(spawns, Object.FindObjectsOfType<Player>().Select(p => p.transform.position.x).OrderBy(x => x), new FloatEq());
        // With two lives, P1's jump into the kill zone costs one life; 135 frames later it is
        // alive again at x about -4.5, and despawn smoke has appeared by then.
        Run("press P1_Jump", "frames 60");
        Assert.False(Player(1).Alive);
        Run("frames 90");
        Assert.Contains(Engine.Objects, o => o.name == "DespawnSmoke(Clone)");
        Run("frames 45");
        Assert.True(Player(1).Alive);
        Assert.Equal(-4.5f, Player(1).transform.position.x, 1);
        // P1's second death uses up both lives while P2 lives on; P2's death keeps Arena_3 for 40
        // frames, and 200 frames later the menu opens on deathmatch level select.
        Run("press P1_Jump", "frames 40", "press P2_Jump", "frames 200");
        Assert.False(Player(1).Alive);
        Assert.True(Player(2).Alive);
        Run("press P2_Jump", "frames 40");
        Assert.Equal("Arena_3", SceneManager.GetActiveScene().name);
        Run("frames 200");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(MenuOnLoad_Screen.DeathmatchLevelSelect, MenuOnLoad.NextScreenToDisplay);
    }

    [Fact]
    public void Config_ReachesEveryPlayer()
    {
        Config(3, false, false);
        Start("Arena_4");
        Run("frames 2");
        Assert.Equal(4, Object.FindObjectsOfType<Player>().Length);
        // Config turned both flags off, so every one of the four players needs an unbreakable neck
        // and grab stamina disabled.
        Assert.All(Object.FindObjectsOfType<Player>(), p => Assert.Equal((false, false), (p.Body.GetNeckIsBreakable(), p.GrabStaminaEnabled)));
    }

    class FloatEq : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.01f; }
        /// <summary>
        /// A constant hash puts every value in one bucket, so only the 0.01 tolerance in Equals
        /// decides equality.
        /// </summary>
        public int GetHashCode(float f) { return 0; }
    }
}
