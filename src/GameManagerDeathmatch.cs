using MovementEffects;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a deathmatch arena round: spawns the players at the spawner blocks, applies the saved
/// deathmatch config and shuffles the players. Each death costs a life; a player with lives left
/// despawns and respawns at its spawner. When only one player has lives left the round ends and
/// the menu opens on the deathmatch level select.
/// </summary>
public class GameManagerDeathmatch : GameManager
{
    static GameManagerDeathmatch _instance;

    /// <summary>
    /// The scene's GameManagerDeathmatch, or null outside deathmatch arenas.
    /// </summary>
    public static GameManagerDeathmatch Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (GameManagerDeathmatch)FindObjectOfType(typeof(GameManagerDeathmatch));
            }
            return _instance;
        }
    }

    [Header("Respawning")]
    [SerializeField] private float DespawnDelay = 2f;
    [SerializeField] private float DespawnDuration = 1f;

    [Header("Round End")]
    [SerializeField] private float MenuLoadDelay = 2f;

    private Dictionary<Player, int> livesLeft = new Dictionary<Player, int>();
    private bool roundOver;

    /// <summary>
    /// The menu loads the save (and its deathmatch config); an arena started on its own loads it
    /// here, before any Start reads it.
    /// </summary>
    void Awake()
    {
        SaveLoad.LoadAll();
    }

    void Start()
    {
        foreach (LevelBlockPlayerSpawner spawner in FindObjectsOfType<LevelBlockPlayerSpawner>())
        {
            spawner.RespawnPlayer();
        }

        int livesPerRound = SaveLoad.GetConfig_Deathmatch_LivesPerRound();
        bool crunchyNecks = SaveLoad.GetConfig_Deathmatch_CrunchyNecks();
        bool sweatyHands = SaveLoad.GetConfig_Deathmatch_SweatyHands();
        foreach (Player player in FindObjectsOfType<Player>())
        {
            livesLeft[player] = livesPerRound;
            player.Body.SetNeckBreakable(crunchyNecks);
            player.SetGrabStaminaEnabled(sweatyHands);
        }

        ShufflePlayerPositions();
    }

    /// <summary>
    /// Takes a life from the player, then respawns it or, with one player left standing, ends the
    /// round.
    /// </summary>
    public void InformOfPlayerDeath(Player player)
    {
        if (roundOver)
        {
            return;
        }

        livesLeft[player]--;

        if (livesLeft.Values.Count(lives => lives > 0) <= 1)
        {
            roundOver = true;
            Timing.RunCoroutine(_EndRound().CancelWith(gameObject));
        }
        else if (livesLeft[player] > 0)
        {
            Timing.RunCoroutine(_DespawnAndRespawn(player).CancelWith(gameObject));
        }
    }

    IEnumerator<float> _DespawnAndRespawn(Player player)
    {
        float elapsed = 0;
        while (elapsed < DespawnDelay)
        {
            elapsed += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        player.Body.Ragdoll.DoDespawnAnimation();

        elapsed = 0;
        while (elapsed < DespawnDuration)
        {
            elapsed += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        if (!roundOver)
        {
            FindObjectsOfType<LevelBlockPlayerSpawner>().First(s => s.PlayerIndex == player.PlayerIndex).RespawnPlayer();
            // A death froze the body (kinematic); respawning does not thaw it by itself.
            player.Body.SetFrozen(false);
        }
    }

    IEnumerator<float> _EndRound()
    {
        float elapsed = 0;
        while (elapsed < MenuLoadDelay)
        {
            elapsed += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        MenuOnLoad.NextScreenToDisplay = MenuOnLoad_Screen.DeathmatchLevelSelect;
        ScreenFader.Instance.FadeOutToScene("Menu");
    }
}
