using UnityEngine;

/// <summary>
/// Holds the menu's current UIScreen and slides between screens: the new screen comes in from the
/// set direction while the current one leaves to the opposite side.
/// </summary>
public class UIManagerMenu : MonoBehaviour
{
    static UIManagerMenu _instance;

    /// <summary>
    /// The scene's UIManagerMenu, looked up again whenever the cached one is gone.
    /// </summary>
    public static UIManagerMenu Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (UIManagerMenu)FindObjectOfType(typeof(UIManagerMenu));
            }
            return _instance;
        }
    }

    [Header("Screens")]
    [SerializeField] private UIScreen FirstScreen;

    private UIScreen currentScreen;
    private ScreenTransitionDirection transitionDirection = ScreenTransitionDirection.Right;
    private float transitionEndTime;

    /// <summary>
    /// Loads the save and settings files before any screen reads them, as the menu does.
    /// </summary>
    void Awake()
    {
        SaveLoad.LoadAll();
    }

    void Start()
    {
        currentScreen = FirstScreen;
        currentScreen.gameObject.SetActive(true);
        currentScreen.GetScreenRect().anchoredPosition = Vector2.zero;
        currentScreen.OnTransitionStart();
    }

    /// <summary>
    /// Sets the side the next screen slides in from.
    /// </summary>
    public void SetTransitionDirection(ScreenTransitionDirection direction)
    {
        transitionDirection = direction;
    }

    /// <summary>
    /// Slides the current screen out and the given one in, then makes it the current screen.
    /// Does nothing for the current screen or while a slide is still running.
    /// </summary>
    public void TransitionToScreen(UIScreen screen)
    {
        if (screen == currentScreen || Time.unscaledTime < transitionEndTime)
        {
            return;
        }
        transitionEndTime = Time.unscaledTime + SBMConstants.UIPanelTransitionsDuration;
        if (currentScreen != null)
        {
            currentScreen.TransitionOut(Opposite(transitionDirection));
        }
        screen.TransitionIn(transitionDirection);
        screen.OnTransitionStart();
        currentScreen = screen;
    }

    /// <summary>
    /// Goes back to the current screen's PreviousScreen, which comes in from its
    /// DirectionToPreviousScreen. Does nothing on a screen with no previous one or while a slide
    /// is still running.
    /// </summary>
    public void TransitionToPreviousScreen()
    {
        if (currentScreen.PreviousScreen == null || Time.unscaledTime < transitionEndTime)
        {
            return;
        }
        SetTransitionDirection(currentScreen.DirectionToPreviousScreen);
        TransitionToScreen(currentScreen.PreviousScreen);
    }

    static ScreenTransitionDirection Opposite(ScreenTransitionDirection direction)
    {
        switch (direction)
        {
            case ScreenTransitionDirection.Left: return ScreenTransitionDirection.Right;
            case ScreenTransitionDirection.Right: return ScreenTransitionDirection.Left;
            case ScreenTransitionDirection.Up: return ScreenTransitionDirection.Down;
            default: return ScreenTransitionDirection.Up;
        }
    }
}
