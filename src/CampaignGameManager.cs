using MovementEffects;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one campaign level, scene "Level_N": spawns the players, restarts the level after a death,
/// times the run and counts hidden tokens. Once no living player is left outside a goal, it saves
/// the results and returns to the menu's campaign level select.
/// </summary>
public class CampaignGameManager : GameManager
{
    static CampaignGameManager _instance;

    /// <summary>
    /// The scene's CampaignGameManager, or null outside campaign levels.
    /// </summary>
    public static CampaignGameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (CampaignGameManager)FindObjectOfType(typeof(CampaignGameManager));
            }
            return _instance;
        }
    }

    [Header("Level End")]
    [SerializeField] private float MenuLoadDelay = 2f;

    private int campaignIndex;
    private float levelTime;
    private int hiddenTokenCount;
    private bool restartPending;
    private bool levelComplete;

    /// <summary>
    /// The menu loads the save; a level started on its own loads it here, before any Start reads
    /// it, so its settings apply and completing it keeps the other records.
    /// </summary>
    void Awake()
    {
        SaveLoad.LoadAll();
    }

    void Start()
    {
        // "Level_7" gives campaign index 7.
        campaignIndex = int.Parse(SceneManager.GetActiveScene().name.Substring("Level_".Length));
        RestartLevel();
    }

    void Update()
    {
        if (!levelComplete)
        {
            levelTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Restarts the level the given seconds after a player's death.
    /// </summary>
    public void InformOfPlayerDeath(Player player, float secondsUntilRestart)
    {
        if (restartPending || levelComplete)
        {
            return;
        }
        restartPending = true;
        Timing.RunCoroutine(_RestartAfter(secondsUntilRestart).CancelWith(gameObject));
    }

    /// <summary>
    /// Completes the level once every living player has reached a goal.
    /// </summary>
    public void InformOfPlayerReachingGoal()
    {
        if (levelComplete)
        {
            return;
        }

        List<Player> capturedPlayers = FindObjectsOfType<LevelGoal>().SelectMany(g => g.CapturedPlayers).ToList();
        bool livingPlayerOutsideGoal = FindObjectsOfType<Player>().Any(p => p.Alive && !capturedPlayers.Contains(p));
        if (!livingPlayerOutsideGoal)
        {
            CompleteLevel();
        }
    }

    /// <summary>
    /// Counts one hidden token (a found token or a carrot brought into the goal).
    /// </summary>
    public void AwardHiddenToken()
    {
        hiddenTokenCount++;
    }

    /// <summary>
    /// Takes back one hidden token.
    /// </summary>
    public void UnawardHiddenToken()
    {
        hiddenTokenCount--;
    }

    void RestartLevel()
    {
        foreach (PlayerSpawner spawner in FindObjectsOfType<PlayerSpawner>())
        {
            spawner.RespawnPlayer();
        }
        foreach (Player player in FindObjectsOfType<Player>())
        {
            player.OnRespawn();
            // A death froze the body (kinematic); respawning does not thaw it by itself.
            player.Body.SetFrozen(false);
        }
        foreach (ILevelRestartable restartable in FindObjectsOfType<MonoBehaviour>().OfType<ILevelRestartable>())
        {
            restartable.OnLevelRestart();
        }

        levelTime = 0;
        hiddenTokenCount = 0;
        restartPending = false;
    }

    void CompleteLevel()
    {
        levelComplete = true;

        foreach (LevelGoal goal in FindObjectsOfType<LevelGoal>())
        {
            goal.CloseWormhole();
        }

        CampaignLevel level = LevelManager.CampaignLevels[campaignIndex];
        int time_ms = (int)(levelTime * 1000);

        // A stored record of 0 or less means there is none yet.
        int record_ms = SaveLoad.GetCampaignLevelTimeRecord_ms(campaignIndex);
        if (record_ms <= 0 || time_ms < record_ms)
        {
            SaveLoad.SetCampaignLevelTimeRecord(campaignIndex, time_ms);
        }

        SaveLoad.SetBadgeUnlocked_CampaignLevel(campaignIndex, BadgeType.Completion);
        if (time_ms <= level.TimeAttack_ms)
        {
            SaveLoad.SetBadgeUnlocked_CampaignLevel(campaignIndex, BadgeType.TimeAttack);
        }
        if (hiddenTokenCount > 0)
        {
            SaveLoad.SetBadgeUnlocked_CampaignLevel(campaignIndex, BadgeType.Carrot);
        }
        if (Players.Count > 1)
        {
            SaveLoad.SetBadgeUnlocked_CampaignLevel(campaignIndex, BadgeType.CoopCompletion);
        }
        SaveLoad.SetLastPlayedCampaignLevel(campaignIndex);
        SaveLoad.SaveAll();
        // The menu opens on the last level it finds here.
        PlayerPrefs.SetInt("lastlevel", campaignIndex);
        PlayerPrefs.Save();

        MusicManager.Instance.FadeOutMusic_World(level.WorldIndex);
        Timing.RunCoroutine(_LoadMenuAfter(MenuLoadDelay).CancelWith(gameObject));
    }

    IEnumerator<float> _RestartAfter(float seconds)
    {
        float elapsed = 0;
        while (elapsed < seconds)
        {
            elapsed += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        // A level completed in the meantime is not restarted.
        if (!levelComplete)
        {
            RestartLevel();
        }
    }

    IEnumerator<float> _LoadMenuAfter(float seconds)
    {
        float elapsed = 0;
        while (elapsed < seconds)
        {
            elapsed += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }

        MenuOnLoad.NextScreenToDisplay = MenuOnLoad_Screen.CampaignLevelSelect;
        ScreenFader.Instance.FadeOutToScene("Menu");
    }
}
