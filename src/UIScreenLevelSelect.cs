/*
 * Builds the level-select list of campaign level buttons from a prefab, remembers which one was
 * chosen and opens the level-details screen for it. The chosen button's scene path is read back
 * later through GetSelectedLevelScenePath.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenLevelSelect : UIScreen
{
	[Header("Prefabs")]
	[SerializeField]
	private GameObject Prefab_UILevelButton;
	[Header("UI")]
	[SerializeField]
	private RectTransform Panel_LevelButtons;
	[SerializeField]
	private UIScreen Screen_LevelDetails;

	private UILevelButton selectedLevelButton;
	private List<UILevelButton> generatedLevelButtons = new List<UILevelButton>();
	private void Start()
	{
		RegenerateLevelButtons();
		// Until a button is picked, the first generated button counts as selected.
		selectedLevelButton = generatedLevelButtons.FirstOrDefault();
	}

	private void Update()
	{
	}

	public void RegenerateLevelButtons()
	{
		generatedLevelButtons = new List<UILevelButton>();
		var allLevelButtons = FindObjectsOfType<UILevelButton>();
		foreach (var levelButton in allLevelButtons)
		{
			// Every active UILevelButton found in the scene is removed, not only ones this screen
			// made.
			Destroy(levelButton.gameObject);
		}


		int numberOfCampaignLevels = 40;
		for (int levelIndex = 1; levelIndex < numberOfCampaignLevels + 1; levelIndex++)
		{
			// Levels are numbered from 1, so index 3 gives scene path Level_3, label Level 3 and
			// the badge requirement of CampaignLevels[3].
			AddUILevelButton(levelIndex, "Level_" + levelIndex, "Level " + levelIndex, LevelManager.CampaignLevels[levelIndex].BadgeUnlockRequirement);
		}
	}

	public void AddUILevelButton(int LevelSceneIndex, string LevelScenePath, string LevelDisplayName, int BadgeCountUnlockRequirement)
	{
		var newUILevelButton = Instantiate<GameObject>(Prefab_UILevelButton, Panel_LevelButtons.transform);
		var levelButtonScript = newUILevelButton.GetComponent<UILevelButton>();
		levelButtonScript.LevelIndex = LevelSceneIndex;
		levelButtonScript.LevelScenePath = LevelScenePath;
		levelButtonScript.SetDisplayText(LevelDisplayName);
		levelButtonScript.BadgeCountUnlockRequirement = BadgeCountUnlockRequirement;

		generatedLevelButtons.Add(levelButtonScript);

		Navigation levelButtonNavigation = new Navigation
		{
			mode = Navigation.Mode.None
		};

		// With navigation mode None, arrow keys or a gamepad do not move the selection between
		// these buttons.
		levelButtonScript.GetComponent<Selectable>().navigation = levelButtonNavigation;
	}

	public void SetSelectedLevelButton(UILevelButton button)
	{
		selectedLevelButton = button;

		UIManagerMenu.Instance.SetTransitionDirection(ScreenTransitionDirection.Right);
		UIManagerMenu.Instance.TransitionToScreen(Screen_LevelDetails);
	}

	public string GetSelectedLevelScenePath()
	{
		return selectedLevelButton.LevelScenePath;
	}

	public override void OnTransitionStart()
	{
		// The default is assigned before the base call, so that call can use the first level
		// button.
		DefaultSelectedButton = generatedLevelButtons[0].GetComponent<Button>();
		base.OnTransitionStart();
	}
}
