using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>The deathmatch arena: "Arena" for two players, "Arena_N" for N (the count a kept PlayerManager
    /// from the menu's player select overrides). Four spawner blocks on a floor, each with a kill zone block
    /// 0.7 to its right, where a jump from the spawn's tilt lands; GameManagerDeathmatch runs the round.</summary>
    static void Arena()
    {
        var scene = SceneManager.GetActiveScene().name;
        Add<PlayerManager>(Obj("PlayerManager"), "PlayerCount", scene.Length > 6 ? int.Parse(scene.Substring(6)) : 2);
        var prefab = PlayerPrefab();
        KeptMusicManager();
        PlayerView();
        Box("Ground", 0, -0.5f, 14, 1);
        for (int i = 1; i <= 4; i++)
        {
            Add<LevelBlockPlayerSpawner>(Obj("Spawner_" + i, null, 3 * i - 7.5f), "PlayerPrefab", prefab, "playerIndex", i);
            Box("KillZone", 3 * i - 6.8f, 0.2f, 0.4f, 0.4f, true).AddComponent<LevelBlockKillZone>();
        }
        Obj("ItemSpawnPoint", null, 0, 2).AddComponent<ItemSpawnPoint>();
        Obj("GameManager").AddComponent<GameManagerDeathmatch>();
    }
}
