using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level button: shows its level's name and a lock image. Under MenuManager it sits on a Toggle;
/// on the level select screen it sits on a Button that, when clicked, selects this level there.
/// </summary>
public class UILevelButton : MonoBehaviour
{
    [Header("Level")]
    public int LevelIndex;
    public string LevelScenePath;
    public int BadgeCountUnlockRequirement;

    [Header("UI")]
    [SerializeField] private Text DisplayText;
    [SerializeField] private Image LockImage;

    /// <summary>
    /// Set by SetLockState.
    /// </summary>
    public bool IsLocked;

    void Start()
    {
        // Only the level select screen's buttons choose their level there; the menu's toggles are
        // read by MenuManager and the campaign screen wires its own buttons.
        Button button = GetComponent<Button>();
        UIScreenLevelSelect levelSelect = GetComponentInParent<UIScreenLevelSelect>();
        if (button != null && levelSelect != null)
        {
            button.onClick.AddListener(() => levelSelect.SetSelectedLevelButton(this));
        }
    }

    /// <summary>
    /// Shows the given text on the button.
    /// </summary>
    public void SetDisplayText(string text)
    {
        DisplayText.text = text;
    }

    /// <summary>
    /// Locks or unlocks the button and shows the lock image while locked.
    /// </summary>
    public void SetLockState(bool isLocked)
    {
        IsLocked = isLocked;
        LockImage.enabled = isLocked;
    }
}
