/*
 * Base class for menu screens that slide in and out by animating their RectTransform's
 * anchoredPosition in MovementEffects.Timing coroutines. TransitionIn activates the object,
 * selects DefaultSelectedButton and slides from one screen width or height off-screen to the
 * origin. TransitionOut slides from the origin off-screen and then deactivates the object.
 * Subclasses override OnTransitionStart to choose the selected button. Two separate flags each
 * block a repeat of their own kind only, so an in and an out can run at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utility;
using System.Collections.Generic;

public class UIScreen : MonoBehaviour
{
    public Button DefaultSelectedButton;
    public Button CurrentSelectedButton;
    RectTransform screenRect;

    [Header("Previous Screen")]
    public UIScreen PreviousScreen;
    public ScreenTransitionDirection DirectionToPreviousScreen;

    bool transitioningOut = false;
    bool transitioningIn = false;

    public RectTransform GetScreenRect()
    {
        // The component is fetched once, on first use, and cached for later calls.
        if (screenRect == null)
        {
            screenRect = GetComponent<RectTransform>();
        }

        return screenRect;
    }

    /// <summary>
    /// This is a virtual hook that only selects DefaultSelectedButton when one is set. Overrides
    /// that change that field must assign it before calling the base.
    /// </summary>
    public virtual void OnTransitionStart()
    {
        if (DefaultSelectedButton != null)
        {
            UnityEventSystem.SetButtonSelected(DefaultSelectedButton);
        }

    }

    public void TransitionIn(ScreenTransitionDirection transitionInFrom)
    {
        if (!transitioningIn)
        {
            MovementEffects.Timing.RunCoroutine(IEnum_TransitionIn(transitionInFrom));
        }
    }

    public void TransitionOut(ScreenTransitionDirection transitionOutTo)
    {
        if (!transitioningOut)
        {
            MovementEffects.Timing.RunCoroutine(IEnum_TransitionOut(transitionOutTo));
        }
    }

    IEnumerator<float> IEnum_TransitionIn(ScreenTransitionDirection fromDirection)
    {
        transitioningIn = true;

        gameObject.SetActive(true);

        if (DefaultSelectedButton != null)
        {
            // Set default selected button.
            UnityEventSystem.SetButtonSelected(DefaultSelectedButton);
        }

        RectTransform rt = GetComponent<RectTransform>();
        float screenWidth = rt.rect.width;
        float screenHeight = rt.rect.height;
        // endPosition stays at zero, so every slide-in finishes at anchoredPosition (0,0). A
        // direction outside the four cases also leaves startPosition at zero, so the screen does
        // not move.
        Vector3 startPosition = Vector3.zero;
        Vector3 endPosition = Vector3.zero;

        switch (fromDirection)
        {
            case ScreenTransitionDirection.Left:
                {
                    startPosition = new Vector3(-screenWidth, 0.0f, 0.0f);
                }
                break;
            case ScreenTransitionDirection.Right:
                {
                    startPosition = new Vector3(screenWidth, 0.0f, 0.0f);
                }
                break;
            case ScreenTransitionDirection.Up:
                {
                    startPosition = new Vector3(0.0f, screenHeight, 0.0f);
                }
                break;
            case ScreenTransitionDirection.Down:
                {
                    startPosition = new Vector3(0.0f, -screenHeight, 0.0f);
                }
                break;
        }

        float elapsed = 0.0f;

        do
        {
            // Unscaled time keeps the slide running while Time.timeScale is 0.
            elapsed += Time.unscaledDeltaTime;

            // Lerp clamps its fraction to 1, so the last frame lands exactly on endPosition even
            // when elapsed overshoots. For example, with an 800-wide rect coming from Left, it
            // starts at (-800,0) and sits at (-400,0) halfway through.
            rt.anchoredPosition = Vector3.Lerp(startPosition, endPosition, elapsed / SBMConstants.UIPanelTransitionsDuration);

            yield return MovementEffects.Timing.WaitForOneFrame;
        }
        while ((elapsed / SBMConstants.UIPanelTransitionsDuration) < 1.0f);

        transitioningIn = false;
    }

    IEnumerator<float> IEnum_TransitionOut(ScreenTransitionDirection toDirection)
    {
        transitioningOut = true;

        RectTransform rt = GetComponent<RectTransform>();
        float screenWidth = rt.rect.width;
        float screenHeight = rt.rect.height;
        // The slide-out always starts from (0,0), not from the current position, so a screen
        // caught mid-slide-in jumps to the origin first.
        Vector3 startPosition = Vector3.zero;
        Vector3 endPosition = Vector3.zero;

        switch (toDirection)
        {
            case ScreenTransitionDirection.Left:
                {
                    endPosition = new Vector3(-screenWidth, 0.0f, 0.0f);
                }
                break;
            case ScreenTransitionDirection.Right:
                {
                    endPosition = new Vector3(screenWidth, 0.0f, 0.0f);
                }
                break;
            case ScreenTransitionDirection.Up:
                {
                    endPosition = new Vector3(0.0f, screenHeight, 0.0f);
                }
                break;
            case ScreenTransitionDirection.Down:
                {
                    endPosition = new Vector3(0.0f, -screenHeight, 0.0f);
                }
                break;
        }

        float elapsed = 0.0f;

        do
        {
            elapsed += Time.unscaledDeltaTime;

            rt.anchoredPosition = Vector3.Lerp(startPosition, endPosition, elapsed / SBMConstants.UIPanelTransitionsDuration);

            yield return MovementEffects.Timing.WaitForOneFrame;
        }
        while ((elapsed / SBMConstants.UIPanelTransitionsDuration) < 1.0f);


        // Deactivation comes only after the final frame, so the screen stays visible for the whole
        // slide.
        gameObject.SetActive(false);
        transitioningOut = false;
    }
}
