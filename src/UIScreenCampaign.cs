/*
 * Campaign level-select screen that shows one world panel at a time and fills a details panel for
 * a level from LevelManager data and SaveLoad progress. On transition start it jumps to the world
 * and button of the last played level. The increment and decrement methods step through worlds 1
 * to maxWorldIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Utility;

public class UIScreenCampaign : UIScreen
{
    [Header("World Panels")]
    [SerializeField]
    List<GameObject> WorldPanels;

    [Header("Level Details Panel")]
    [SerializeField]
    Text Text_WorldName;

    [SerializeField]
    Button Button_NextWorld, Button_PreviousWorld;

    [Header("Level Details Panel")]
    [SerializeField]
    GameObject Panel_IfLevelIsLocked;
    [SerializeField]
    GameObject Panel_IfLevelIsUnlocked;
    [SerializeField]
    Text LevelDetails_Text_TimeAttackValue;
    [SerializeField]
    Text LevelDetails_Text_PlayerRecord;
    [SerializeField]
    UIBadge LevelDetails_Badge_Completion;
    [SerializeField]
    UIBadge LevelDetails_Badge_TimeAttack;
    [SerializeField]
    UIBadge LevelDetails_Badge_Carrot;
    [SerializeField]
    Text LevelDetails_Text_UnlocksAtBadgeCount;

    /// <summary>
    /// World numbers are 1-based. SelectWorldPanel maps world n to WorldPanels[n - 1], so the list
    /// needs at least maxWorldIndex entries.
    /// </summary>
    [SerializeField]
    int selectedWorldIndex = 1;

    int maxWorldIndex = 3;

    public void DisplayLevelDetails(int campaignIndex)
    {
        // campaignIndex indexes CampaignLevels by position and is also the key passed to SaveLoad.
        LevelDetails_Text_TimeAttackValue.text = TimeConverter.ConvertMillisecondsToStopwatchString(LevelManager.CampaignLevels[campaignIndex].TimeAttack_ms);

        int playerRecordTimeInMs = SaveLoad.GetCampaignLevelTimeRecord_ms(campaignIndex);

        // A record of 0 or below counts as none set.
        if (playerRecordTimeInMs > 0)
        {
            LevelDetails_Text_PlayerRecord.text = TimeConverter.ConvertMillisecondsToStopwatchString(playerRecordTimeInMs);
        }
        else
        {
            LevelDetails_Text_PlayerRecord.text = "None set yet!";
        }

        LevelDetails_Badge_Completion.SetDisplayed(SaveLoad.CampaignBadgeIsUnlocked(campaignIndex, BadgeType.Completion));
        LevelDetails_Badge_TimeAttack.SetDisplayed(SaveLoad.CampaignBadgeIsUnlocked(campaignIndex, BadgeType.TimeAttack));
        LevelDetails_Badge_Carrot.SetDisplayed(SaveLoad.CampaignBadgeIsUnlocked(campaignIndex, BadgeType.Carrot));

        // For example, a requirement of 12 shows as x12.
        LevelDetails_Text_UnlocksAtBadgeCount.text = "x" + LevelManager.CampaignLevels[campaignIndex].BadgeUnlockRequirement.ToString();

        Panel_IfLevelIsLocked.SetActive(SaveLoad.CampaignLevelIsLocked(campaignIndex));
        Panel_IfLevelIsUnlocked.SetActive(!SaveLoad.CampaignLevelIsLocked(campaignIndex));
    }

    public override void OnTransitionStart()
    {
        int campaignIndex = SaveLoad.GetLastPlayedCampaignLevelIndex();
        // This lookup matches on the CampaignIndex property, whereas DisplayLevelDetails indexes
        // the list by position. The two agree only while each level's CampaignIndex equals its
        // position.
        int worldIndex = LevelManager.CampaignLevels.Where(l => l.CampaignIndex == campaignIndex).FirstOrDefault().WorldIndex;

        // This must run before the button search, because FindObjectsOfType returns only active
        // objects. The level's button is found only once its world panel is active.
        SelectWorldPanel(worldIndex);

        UILevelButton buttonToSelect = FindObjectsOfType<UILevelButton>().Where(b => b.LevelIndex == campaignIndex).FirstOrDefault();
        UnityEventSystem.SetButtonSelected(buttonToSelect.GetComponent<Button>());
        // The base method is not called, so DefaultSelectedButton plays no part here.
        DisplayLevelDetails(buttonToSelect.LevelIndex);
    }

    public void IncrementWorldPanel()
    {
        selectedWorldIndex++;

        // For example, at world 3 an increment gives 4, which clamps back to 3 and redisplays
        // world 3.
        if (selectedWorldIndex > maxWorldIndex)
        {
            selectedWorldIndex = maxWorldIndex;
        }

        SelectWorldPanel(selectedWorldIndex);
    }

    public void DecrementWorldPanel()
    {
        selectedWorldIndex--;

        if (selectedWorldIndex < 1)
        {
            selectedWorldIndex = 1;
        }

        SelectWorldPanel(selectedWorldIndex);
    }

    void SelectWorldPanel(int worldPanelIndex)
    {
        selectedWorldIndex = worldPanelIndex;

        foreach (GameObject go in WorldPanels)
        {
            go.SetActive(false);
        }

        WorldPanels[selectedWorldIndex - 1].SetActive(true);
        Text_WorldName.text = "World " + (selectedWorldIndex).ToString();
    }
}
