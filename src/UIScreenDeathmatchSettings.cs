/*
 * Deathmatch settings screen. Start loads lives per round and the two on/off options from SaveLoad
 * and shows them. The increment and decrement methods, keyed by setting name, change one value,
 * update its label, store it and save everything.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenDeathmatchSettings : UIScreen
{
    [Header("Deathmatch Settings")]
    [SerializeField]
    Text Text_LivesPerRound;
    [SerializeField]
    Text Text_CrunchyNecks, Text_SweatyHands;

    /// <summary>
    /// These values are overwritten from SaveLoad in Start and hold only until then.
    /// </summary>
    int dm_config_livesPerRound = 10;
    bool dm_config_crunchyNecks = true;
    bool dm_config_sweatyHands = true;

    void Start()
    {
        dm_config_livesPerRound = SaveLoad.GetConfig_Deathmatch_LivesPerRound();
        dm_config_crunchyNecks = SaveLoad.GetConfig_Deathmatch_CrunchyNecks();
        dm_config_sweatyHands = SaveLoad.GetConfig_Deathmatch_SweatyHands();

        Text_LivesPerRound.text = dm_config_livesPerRound.ToString();
        Text_CrunchyNecks.text = (dm_config_crunchyNecks) ? "On" : "Off";
        Text_SweatyHands.text = (dm_config_sweatyHands) ? "On" : "Off";
    }

    public void Increment_DM_Setting(string settingName)
    {
        switch (settingName)
        {
            case "LivesPerRound":
                {
                    // Below 10, lives step by 1, and from 10 upward they step by 5, so values run
                    // 8, 9, 10, 15, 20. At the cap, 100 becomes 105 and clamps back to 100.
                    if (dm_config_livesPerRound < 10)
                    {
                        dm_config_livesPerRound++;
                    }
                    else
                    {
                        dm_config_livesPerRound += 5;
                    }

                    dm_config_livesPerRound = Mathf.Clamp(dm_config_livesPerRound, 1, 100);
                    Text_LivesPerRound.text = dm_config_livesPerRound.ToString();
                    SaveLoad.SetConfig_Deathmatch_LivesPerRound(dm_config_livesPerRound);
                }
                break;
            case "CrunchyNecks":
                {
                    // Increment always sets the option on rather than toggling it, and Decrement
                    // always sets it off.
                    dm_config_crunchyNecks = true;
                    Text_CrunchyNecks.text = "On";
                    SaveLoad.SetConfig_Deathmatch_CrunchyNecks(dm_config_crunchyNecks);
                }
                break;
            case "SweatyHands":
                {
                    dm_config_sweatyHands = true;
                    Text_SweatyHands.text = "On";
                    SaveLoad.SetConfig_Deathmatch_SweatyHands(dm_config_sweatyHands);
                }
                break;
        }
        // This runs even when settingName matches no case, so an unknown name changes nothing but
        // still triggers a save.
        SaveLoad.SaveAll();
    }

    public void Decrement_DM_Setting(string settingName)
    {
        switch (settingName)
        {
            case "LivesPerRound":
                {
                    // The <= here mirrors the < in Increment, making 10 the pivot: 15 goes to 10,
                    // 10 goes to 9, and 1 goes to 0, which clamps back to 1.
                    if (dm_config_livesPerRound <= 10)
                    {
                        dm_config_livesPerRound--;
                    }
                    else
                    {
                        dm_config_livesPerRound -= 5;
                    }

                    dm_config_livesPerRound = Mathf.Clamp(dm_config_livesPerRound, 1, 100);
                    Text_LivesPerRound.text = dm_config_livesPerRound.ToString();
                    SaveLoad.SetConfig_Deathmatch_LivesPerRound(dm_config_livesPerRound);
                }
                break;
            case "CrunchyNecks":
                {
                    dm_config_crunchyNecks = false;
                    Text_CrunchyNecks.text = "Off";
                    SaveLoad.SetConfig_Deathmatch_CrunchyNecks(dm_config_crunchyNecks);
                }
                break;
            case "SweatyHands":
                {
                    dm_config_sweatyHands = false;
                    Text_SweatyHands.text = "Off";
                    SaveLoad.SetConfig_Deathmatch_SweatyHands(dm_config_sweatyHands);
                }
                break;
        }
        SaveLoad.SaveAll();
    }
}
