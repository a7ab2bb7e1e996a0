/*
 * Drives the front-end menu: sliding main, level select and settings panels, a campaign level
 * picker grouped into worlds, and looping camera and title animation. Awake loads the save and
 * badge count. Start restores settings, reopens the last-played world and level, and places the
 * panels by MenuOnLoad.NextScreenToDisplay. Button handlers only raise a transition flag; Update
 * then slides the panels using one shared progress value, advancing one transition per frame.
 * Loading a level plays an exit animation, stops the random camera changes and fades to that
 * level's scene.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using MovementEffects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;

public class MenuManager : MonoBehaviour
{
	private static MenuManager _instance;
	/// <summary>
	/// Found lazily with FindObjectOfType on first use and cached; yields null when no MenuManager
	/// exists in the scene.
	/// </summary>
	public static MenuManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (MenuManager)FindObjectOfType(typeof(MenuManager));
			}
			return _instance;
		}
	}

	[SerializeField]
	private RectTransform MainMenuPanel;

	[SerializeField]
	private RectTransform LevelSelectPanel;
	[SerializeField]
	private RectTransform SettingsPanel;

	[SerializeField]
	private RectTransform LockOverlayPanel;
	
	[SerializeField]
	private float TransitionSpeed = 1.0f;

	[Header("Start Screen")]
	[SerializeField]
	private Image TitleTextImage;
	[SerializeField]
	private AnimationCurve TimeVsTitleScaleX;
	[SerializeField]
	private AnimationCurve TimeVsTitleScaleY;

	/// <summary>
	/// Looping clocks for the two title scale curves, wrapped to zero at each curve's last key in
	/// Update.
	/// </summary>
	private float titleScaleXElapsed;
	private float titleScaleYElapsed;
	private Vector3 titleInitialScale;

	[Header("Level Select Screen")]
	[SerializeField]
	private int MaxWorld = 3;
	public Color SelectedLevelColor = Color.yellow;
	public Color DeselectedLevelColor = Color.white;

	/// <summary>
	/// Progress from 0 to 1 shared by all four slide transitions; each transition resets it to 0
	/// when it finishes, so the next one starts from the beginning.
	/// </summary>
	private float transition_t;
	private bool transitionToLevelSelectPanel;
	private bool transitionToSettingsPanel;
	private bool transitionLevelSelectToMainMenuPanel;
	private bool transitionSettingsToMainMenuPanel;

	public GameObject LevelButtonPrefab;
	public GameObject LevelButtonsPanel;
	public UILevelButton SelectedLevelButton;

	[SerializeField]
	private Button WorldDecrementButton;
	[SerializeField]
	private Button WorldIncrementButton;
	[SerializeField]
	private Button GoToLevelButton;

	[SerializeField]
	private Text WorldRecordText;
	public Text LocalUserRecordText;
	public Text TimeChallengeText;
	public Text BadgeCountText;

	[SerializeField]
	private RectTransform LevelButtonsContentPanel;
	[SerializeField]
	private ToggleGroup LevelToggleGroup;

	public Text DebugText;

	public int BadgeCount;

	[SerializeField]
	private int CurrentSelectedWorld = 1;

	[SerializeField]
	private GameObject SelectionStatusObject;
	[SerializeField]
	private Text SelectionStatusBadgeReqText;

	[SerializeField]
	private GameObject WorldPanel_1;
	[SerializeField]
	private GameObject WorldPanel_2;
	[SerializeField]
	private GameObject WorldPanel_3;
	[SerializeField]
	private GameObject WorldPanel_4;
	[SerializeField]
	private GameObject WorldPanel_5;

	[Header("Settings Screen")]
	[SerializeField] private Toggle Settings_Blood;
	[SerializeField] private Slider Settings_MusicVolume;
	[SerializeField] private Slider Settings_SoundVolume;

	private void LoadSaveFile()
	{
		SaveLoad.LoadAll();
    }

	private void Awake()
	{
        // The save is loaded and the badge count read before Start, so other scripts can read
        // BadgeCount from their own Start.
        LoadSaveFile();
        // SetSelectedLevelButton compares level badge requirements against this count to decide
        // the lock state.
        BadgeCount = SaveLoad.GetCampaignBadgeCount();
        foreach(UITextBadgeCount text in FindObjectsOfType<UITextBadgeCount>())
        {
            text.SetBadgeCount(BadgeCount);
        }
    }

    [SerializeField]
	private float LerpRate = 1f;

	[SerializeField]
	private float FadeOutDuration = 0.5f;
	[SerializeField]
	private float FadeOutStartTime = 1.0f;
	[SerializeField]
	private float FadeInDuration = 0.5f;

	[Header("Level Selected Transition Effect")]
	[SerializeField]
	private LevelGoal TransitionEffectLevelGoal;
	[SerializeField]
	private Transform StartPos;
	[SerializeField]
	private Transform EndPos;

	[Header("Menu Music")]
	[SerializeField]
	private float MenuMusic_FadeOutDuration = 1.0f;

	private bool menuMusicStarted = false;

	[Header("Camera Juice")]
	[SerializeField]
	private Camera MenuCamera;

	[SerializeField]
	private AnimationCurve MenuCamera_TimeVsRotX;

	[SerializeField]
	private AnimationCurve MenuCamera_TimeVsRotY;


	[SerializeField]
	private float MinFov = 25f;
	[SerializeField]
	private float MaxFov = 45f;
	[SerializeField]
	private float FovChangeDelay = 120f / 70f;
	[SerializeField]
	private float FovChangeDuration = 0.3f;

	[SerializeField]
	private float MinRot = 340f;
	[SerializeField]
	private float MaxRot = 380f;
	[SerializeField]
	private float RotChangeDuration = 0.3f;

	private bool cameraChangesEnabled = true;

	private float nextFOV;
	private float cameraFOVElapsed;

	private float nextRot;
	private float cameraRotX_Elapsed;
	private float cameraRotY_Elapsed;

	private int currentWorldNumber = 1;

	// Use this for initialization
	private void Start ()
	{
        Time.timeScale = 1;

	    LoadSettings();

        // Parks the level select panel one panel width to the right, off screen, which is where
        // the slide to it begins.
        LevelSelectPanel.anchoredPosition = new Vector3((MainMenuPanel.rect.width), 0, 0);

	    int selectedLevelIndex = 1;
        if (PlayerPrefs.HasKey("lastlevel"))
	    {
	        selectedLevelIndex = PlayerPrefs.GetInt("lastlevel");
	    }
        if (selectedLevelIndex < 1)
	    {
	        selectedLevelIndex = 1;
	    }

	    // Ten levels per world: level 23 gives (22 / 10) + 1 = 3, level 10 gives 1, level 11 gives
	    // 2. A missing or below-1 value was clamped to 1, so world 1.
	    currentWorldNumber = ((selectedLevelIndex - 1) / 10) + 1;
        SetSelectedWorldPanel(currentWorldNumber);

        // SetSelectedWorldPanel has just activated this world's panel and selected its first
        // level; this replaces that with the last-played level. FindObjectsOfType sees only active
        // objects, and First throws if no button has that index.
        var lastLevelButton = FindObjectsOfType<UILevelButton>().Where(b => b.LevelIndex == selectedLevelIndex).First();
        SetSelectedLevelButton(lastLevelButton);

	    TransitionEffectLevelGoal.gameObject.SetActive(false);


        // Each non-main screen moves the main menu one width to the left; only the level select
        // case also brings its own panel to the origin, matching where the slide transition would
        // leave it.
        if (MenuOnLoad.NextScreenToDisplay == MenuOnLoad_Screen.CampaignLevelSelect)
        {
            LevelSelectPanel.anchoredPosition = Vector3.zero;
            MainMenuPanel.anchoredPosition = new Vector3(- MainMenuPanel.rect.width, 0, 0);
        }
        else if (MenuOnLoad.NextScreenToDisplay == MenuOnLoad_Screen.DeathmatchSettings)
        {
            MainMenuPanel.anchoredPosition = new Vector3(-MainMenuPanel.rect.width, 0, 0);
        }
        else if (MenuOnLoad.NextScreenToDisplay == MenuOnLoad_Screen.DeathmatchLevelSelect)
        {
            MainMenuPanel.anchoredPosition = new Vector3(-MainMenuPanel.rect.width, 0, 0);
        }

	    titleInitialScale = TitleTextImage.transform.localScale;

        ScreenFader.Instance.FadeIn();
        TransitionEffectLevelGoal.GetComponent<FMODUnity.StudioEventEmitter>().Stop();
	    MusicManager.Instance.StartMenuMusic();
	}

	/// <summary>
	/// worldNumber must be 1 to 5, or panel stays null and the SetActive call below fails. It hides
	/// the decrement button at world 1 and the increment button at MaxWorld.
	/// </summary>
	public void SetSelectedWorldPanel(int worldNumber)
	{
        GoToLevelButton.interactable = false;

	    GameObject panel = null;

        // Every panel is hidden before the chosen one is shown.
        WorldPanel_1.SetActive(false);
        WorldPanel_2.SetActive(false);
        WorldPanel_3.SetActive(false);
        WorldPanel_4.SetActive(false);
        WorldPanel_5.SetActive(false);

        CurrentSelectedWorld = worldNumber;
        WorldDecrementButton.gameObject.SetActive(true);
        WorldIncrementButton.gameObject.SetActive(true);

        if (worldNumber == 1)
	    {
	        panel = WorldPanel_1;
            WorldDecrementButton.gameObject.SetActive(false);
	    }
        if (worldNumber == 2)
	    {
	        panel = WorldPanel_2;
	    }
        if (worldNumber == 3)
	    {
	        panel = WorldPanel_3;
	    }
        if (worldNumber == 4)
	    {
	        panel = WorldPanel_4;
	    }
        if (worldNumber == 5)
	    {
	        panel = WorldPanel_5;
	    }

        if (worldNumber == MaxWorld)
        {
            WorldIncrementButton.gameObject.SetActive(false);
        }

	    panel.SetActive(true);

	    var allChildButtons = panel.GetComponentsInChildren<UILevelButton>().ToList();
	    // The first level of world w is (w - 1) * 10 + 1; world 3 gives 21. That button must be a
	    // child of the panel or the [0] index throws.
	    var firstLevelButton = allChildButtons.Where(l => l.LevelIndex == (CurrentSelectedWorld - 1) * 10 + 1).ToList()[0];

	    SetSelectedLevelButton(firstLevelButton);

	    LockOverlayPanel.gameObject.SetActive(false);
	}

    /// <summary>
    /// currentWorldNumber is kept apart from CurrentSelectedWorld; the hidden edge buttons keep it
    /// between 1 and MaxWorld as long as it only changes through them.
    /// </summary>
    public void IncrementSelectedWorld()
	{
        currentWorldNumber++;
	    SetSelectedWorldPanel(currentWorldNumber);
	}

    public void DecrementSelectedWorld()
    {
        currentWorldNumber--;
        SetSelectedWorldPanel(currentWorldNumber);
    }

    public void SetSelectedLevelButton(UILevelButton button)
    {
        SelectedLevelButton = button;
        // Turning the toggle on can raise its value-change event; if that reaches
        // SetSelectedLevelIndex, the nested call re-runs this method once and stops, because isOn
        // is already true.
        SelectedLevelButton.GetComponent<Toggle>().isOn = true;
        GoToLevelButton.interactable = false;

	    int timeMs = SaveLoad.GetCampaignLevelTimeRecord_ms(button.LevelIndex);
        // A record of zero or less means no time is stored for the level, so a placeholder is
        // shown.
        if (timeMs > 0)
	    {
	        LocalUserRecordText.text = TimeConverter.ConvertMillisecondsToStopwatchString(timeMs);
	    }
        else
	    {
	        LocalUserRecordText.text = "--:--:--";
	    }

        TimeChallengeText.text = TimeConverter.ConvertMillisecondsToStopwatchString(LevelManager.CampaignLevels[SelectedLevelButton.LevelIndex].TimeAttack_ms);

        // Locked only when the requirement exceeds the badge count: requirement 5 with 5 badges is
        // unlocked.
        if (LevelManager.CampaignLevels[SelectedLevelButton.LevelIndex].BadgeUnlockRequirement > MenuManager.Instance.BadgeCount)
	    {
	        SelectedLevelButton.SetLockState(true);
	    }
        else
	    {
	        SelectedLevelButton.SetLockState(false);
	    }

	    if (SelectedLevelButton.IsLocked)
        {
            int badgeUnlockReq = LevelManager.CampaignLevels[SelectedLevelButton.LevelIndex].BadgeUnlockRequirement;
            SelectionStatusBadgeReqText.text = "x";
            // Pads to two digits: a requirement of 7 shows "x07", 12 shows "x12".
            if (badgeUnlockReq < 10)
	        {
	            SelectionStatusBadgeReqText.text += "0";
	        }
            SelectionStatusBadgeReqText.text += badgeUnlockReq;

            SelectionStatusObject.SetActive(true);
            GoToLevelButton.interactable = false;
	    }
	    else
	    {
	        GoToLevelButton.interactable = true;
	        SelectionStatusObject.SetActive(false);
	    }
    }

    public void LoadSelectedLevel()
    {
        if (SelectedLevelButton != null)
        {
            LevelSelectPanel.gameObject.SetActive(false);

            // The camera stops its random changes so Update starts no new FOV or roll lerps that
            // would fight the fixed zoom to 45.
            Timing.RunCoroutine(DoLevelGoalExitAnimation().CancelWith(gameObject));
            cameraChangesEnabled = false;
            nextFOV = 45;
            Timing.RunCoroutine(LerpCameraFOV());

            // The scene name is built from the level index, e.g. level 23 loads "Level_23".
            FadeOutToScene("Level_" + SelectedLevelButton.LevelIndex);
            MusicManager.Instance.FadeOutMenuMusic();
        }
    }

    public void FadeOutToScene(string sceneName)
    {
        ScreenFader.Instance.FadeOutToScene(sceneName);
    }

    public void TransitionToLevelSelectPanel()
    {
        transitionToLevelSelectPanel = true;
    }

    public void TransitionToSettingsPanel()
    {
        // Shown here, not at Start: the slider's change sets the menu ragdoll's face, which the
        // ragdoll takes up only in its own Start.
        this.Settings_MusicVolume.value = SaveLoad.GetSettings_VolumeMusic();
        transitionToSettingsPanel = true;
    }

    public void TransitionLevelSelectToMainMenuPanel()
    {
        transitionLevelSelectToMainMenuPanel = true;
    }

    public void TransitionSettingsToMainMenuPanel()
    {
        transitionSettingsToMainMenuPanel = true;
    }

    // Update is called once per frame
    private void Update()
    {
        // With TransitionSpeed 2 a slide lasts about 0.5 s; Vector3.Lerp clamps t, so the frame
        // that passes 1 lands exactly on the end positions.
        if (transitionToLevelSelectPanel)
        {
            transition_t += Time.deltaTime * TransitionSpeed;
            LevelSelectPanel.anchoredPosition = Vector3.Lerp(new Vector3((MainMenuPanel.rect.width), 0, 0), Vector3.zero, transition_t);
            MainMenuPanel.anchoredPosition = Vector3.Lerp(Vector3.zero, new Vector3(-MainMenuPanel.rect.width, 0, 0), transition_t);
            if (transition_t >= 1)
            {
                transitionToLevelSelectPanel = false;
                transition_t = 0;
            }
        }
        else if (transitionToSettingsPanel)
        {
            transition_t += Time.deltaTime * TransitionSpeed;
            // Settings enters from the left while the main menu leaves to the right, the opposite
            // direction to level select.
            SettingsPanel.anchoredPosition = Vector3.Lerp(new Vector3((-MainMenuPanel.rect.width), 0, 0), Vector3.zero, transition_t);
            MainMenuPanel.anchoredPosition = Vector3.Lerp(Vector3.zero, new Vector3(MainMenuPanel.rect.width, 0, 0), transition_t);
            if (transition_t >= 1)
            {
                transitionToSettingsPanel = false;
                transition_t = 0;
            }
        }
        else if (transitionLevelSelectToMainMenuPanel)
        {
            transition_t += Time.deltaTime * TransitionSpeed;
            LevelSelectPanel.anchoredPosition = Vector3.Lerp(Vector3.zero, new Vector3((MainMenuPanel.rect.width), 0, 0), transition_t);
            MainMenuPanel.anchoredPosition = Vector3.Lerp(new Vector3(-MainMenuPanel.rect.width, 0, 0), Vector3.zero, transition_t);
            if (transition_t >= 1)
            {
                transitionLevelSelectToMainMenuPanel = false;
                transition_t = 0;
            }
        }
        else if (transitionSettingsToMainMenuPanel)
        {
            transition_t += Time.deltaTime * TransitionSpeed;
            SettingsPanel.anchoredPosition = Vector3.Lerp(Vector3.zero, new Vector3((-MainMenuPanel.rect.width), 0, 0), transition_t);
            MainMenuPanel.anchoredPosition = Vector3.Lerp(new Vector3(MainMenuPanel.rect.width, 0, 0), Vector3.zero, transition_t);
            if (transition_t >= 1)
            {
                transitionSettingsToMainMenuPanel = false;
                transition_t = 0;
            }
        }

        // Keeps SelectedLevelButton in step with the group's active toggle every frame, without
        // refreshing the record and lock texts.
        if (LevelToggleGroup.GetActive() != null)
        {
            SelectedLevelButton = LevelToggleGroup.GetActive().GetComponent<UILevelButton>();
        }

	    if (cameraChangesEnabled)
	    {
	        cameraFOVElapsed += Time.deltaTime;
	        // Every FovChangeDelay seconds (about 1.71 s by default) a random FOV and roll are
	        // picked and eased in by coroutines.
	        if (cameraFOVElapsed >= FovChangeDelay)
	        {
	            cameraFOVElapsed = 0;
	            nextFOV = UnityEngine.Random.Range(MinFov, MaxFov);
	            Timing.RunCoroutine(LerpCameraFOV());

	            nextRot = UnityEngine.Random.Range(MinRot, MaxRot);
	            Timing.RunCoroutine(LerpCameraRot());
	        }

	        cameraRotY_Elapsed += Time.deltaTime;
	        cameraRotX_Elapsed += Time.deltaTime;

	        // The rotation curves loop by wrapping their clocks at the last key's time; each curve
	        // needs at least one key or this index throws.
	        if (cameraRotY_Elapsed >= MenuCamera_TimeVsRotY.keys[MenuCamera_TimeVsRotY.keys.Length - 1].time)
	        {
	            cameraRotY_Elapsed = 0;
            }
	        if (cameraRotX_Elapsed >= MenuCamera_TimeVsRotX.keys[MenuCamera_TimeVsRotX.keys.Length - 1].time)
	        {
	            cameraRotX_Elapsed = 0;
	        }

            // Only x and y come from the curves; z is kept so the roll set by LerpCameraRot
            // survives.
            MenuCamera.transform.localEulerAngles = new Vector3(MenuCamera_TimeVsRotX.Evaluate(cameraRotX_Elapsed), MenuCamera_TimeVsRotY.Evaluate(cameraRotY_Elapsed), MenuCamera.transform.localEulerAngles.z);
        }

	    titleScaleXElapsed += Time.deltaTime;
	    titleScaleYElapsed += Time.deltaTime;
	    if (titleScaleXElapsed >= TimeVsTitleScaleX.keys[TimeVsTitleScaleX.keys.Length - 1].time)
	    {
	        titleScaleXElapsed = 0;
        }
	    if (titleScaleYElapsed >= TimeVsTitleScaleY.keys[TimeVsTitleScaleY.keys.Length - 1].time)
	    {
	        titleScaleYElapsed = 0;
	    }
        TitleTextImage.transform.localScale = new Vector3(TimeVsTitleScaleX.Evaluate(titleScaleXElapsed), TimeVsTitleScaleY.Evaluate(titleScaleYElapsed), TitleTextImage.transform.localScale.z);

	}

    /// <summary>
    /// Music volume goes straight to MusicManager here; its slider is only filled in when the
    /// settings panel opens. The blood toggle keeps its Inspector state when no value was ever
    /// saved.
    /// </summary>
    void LoadSettings()
    {
        MusicManager.Instance.OnMusicVolumeChanged(SaveLoad.GetSettings_VolumeMusic());
        this.Settings_SoundVolume.value = SaveLoad.GetSettings_VolumeSound();
        if (PlayerPrefs.HasKey("blood"))
        {
            this.Settings_Blood.isOn = PlayerPrefs.GetInt("blood") == 1;
        }
    }


    /// <summary>
    /// The do-while runs at least one frame. t may pass 1 on the last frame, but Mathf.Lerp clamps
    /// it. nextFOV is read every frame, so changing it retargets any lerp already running.
    /// </summary>
    private IEnumerator<float> LerpCameraFOV()
    {
        float startFOV = MenuCamera.fov;
        float elapsed = 0;
        float t = 0;

        do
        {
            elapsed += Time.deltaTime;
            t = elapsed / FovChangeDuration;

            MenuCamera.fov = Mathf.Lerp(startFOV, nextFOV, t);

            yield return Timing.WaitForOneFrame;

        } while (t < 1);
    }

    /// <summary>
    /// LerpAngle takes the shortest way round, so a target of 370 from 350 turns 20 degrees through
    /// 360 rather than back.
    /// </summary>
    private IEnumerator<float> LerpCameraRot()
    {
        float startRot = MenuCamera.transform.localEulerAngles.z;
        float elapsed = 0;
        float t = 0;

        do
        {
            elapsed += Time.deltaTime;
            t = elapsed / RotChangeDuration;

            MenuCamera.transform.localEulerAngles = new Vector3(MenuCamera.transform.localEulerAngles.x, MenuCamera.transform.localEulerAngles.y, Mathf.LerpAngle(startRot, nextRot, t));
            
            yield return Timing.WaitForOneFrame;
        }
        while (t < 1);
    }
    /// <summary>
    /// Always lasts 2 s whatever LerpRate is; with LerpRate 1 the goal reaches EndPos after 1 s and
    /// stays there because Lerp clamps. After 0.1 s the ragdoll is set to scared on every frame.
    /// </summary>
    private IEnumerator<float> DoLevelGoalExitAnimation()
    {
        TransitionEffectLevelGoal.GetComponent<FMODUnity.StudioEventEmitter>().Play();
        TransitionEffectLevelGoal.gameObject.SetActive(true);
        float exitTime = 0f;
        float lerp_t = 0f;
        do
        {
            exitTime += Time.deltaTime;
            lerp_t += LerpRate * Time.deltaTime;

            TransitionEffectLevelGoal.transform.position = Vector3.Lerp(StartPos.position, EndPos.position, lerp_t);

            if (exitTime > 0.1f)
            {
                FindObjectOfType<RagdollMenu>().SetExpression_Scared();
            }

            yield return Timing.WaitForOneFrame;

        } while (exitTime < 2);

        TransitionEffectLevelGoal.GetComponent<FMODUnity.StudioEventEmitter>().Stop();
    }

    public void Settings_OnToggle_Blood(bool bloodOn)
    {
        // Stored as 1 or 0; LoadSettings reads it back with a comparison to 1.
        PlayerPrefs.SetInt("blood", bloodOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void Settings_OnSlider_MusicVolume(float newValue)
    {
        PlayerPrefs.SetFloat("musicvolume", newValue);
        PlayerPrefs.Save();
        SaveLoad.SetVolumeMusic(newValue);
        // Only an exact zero gives the WTF face; any other value gives the grin.
        if (newValue == 0)
        {
            FindObjectOfType<RagdollMenu>().SetExpression_WTF();
        }
        else
        {
            FindObjectOfType<RagdollMenu>().SetExpression_CheeseGrin();
        }
    }

    public void Settings_OnSlider_SoundVolume(float newValue)
    {
        PlayerPrefs.SetFloat("soundvolume", newValue);
        PlayerPrefs.Save();
        SaveLoad.SetVolumeSound(newValue);
    }

    public void TransitionToQuit()
    {
        // Leaves through the fader like a level load, to the scene named "Quit".
        ScreenFader.Instance.FadeOutToScene("Quit");
    }

    /// <summary>
    /// Called by a level toggle's value change: the toggle turned on selects its level, with its
    /// record and lock state.
    /// </summary>
    public void SetSelectedLevelIndex(UILevelButton button)
    {
        // Turning on a toggle in a group also turns off the previous one; that off event is
        // ignored here.
        if (button.GetComponent<Toggle>().isOn)
        {
            SetSelectedLevelButton(button);
        }
    }
}
