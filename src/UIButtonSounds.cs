/*
 * Adds UI sounds to a Button on the same object by routing its click, submit, move and
 * pointer-click events to the shared StandaloneInputModule_SBM instance. Start hooks the Button's
 * onClick and adds entries to an EventTrigger, so a Button component must be present. Two
 * inspector flags decide whether submitting plays the cancel sound instead of the submit sound,
 * and whether a mouse click also plays the move sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonSounds : MonoBehaviour
{
    [SerializeField] private bool PlayCancelSoundOnSubmit;

    [SerializeField] private bool PlayMoveSoundOnClick;

    private Button                button;
    private EventTrigger          eventTrigger;

    private void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnButtonSubmit);


        eventTrigger = GetComponent<EventTrigger>();

        // An existing EventTrigger is reused so its own entries stay, and one is added only when
        // none is present.
        if (eventTrigger == null)
            eventTrigger = gameObject.AddComponent<EventTrigger>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Move;
        entry.callback.AddListener((eventData) => { OnButtonMove(); });
        eventTrigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Submit;
        entry.callback.AddListener((eventData) => { OnButtonSubmit(); });
        eventTrigger.triggers.Add(entry);

        EventTrigger.Entry mouseclickentry = new EventTrigger.Entry();
        mouseclickentry.eventID = EventTriggerType.PointerClick;
        mouseclickentry.callback.AddListener(delegate { OnMouseClick(); });
        eventTrigger.triggers.Add(mouseclickentry);
    }

    private void OnButtonSubmit()
    {
        if (PlayCancelSoundOnSubmit)
            StandaloneInputModule_SBM.Instance.PlaySoundEffect_Cancel();
        else
            StandaloneInputModule_SBM.Instance.PlaySoundEffect_Submit();
    }

    private void OnButtonMove()
    {
        // The sound is skipped when this object is already the selected one.
        if (EventSystem.current.currentSelectedGameObject != gameObject)
            StandaloneInputModule_SBM.Instance.PlaySoundEffect_Move();
    }

    private void OnMouseClick()
    {
        if (PlayMoveSoundOnClick)
            StandaloneInputModule_SBM.Instance.PlaySoundEffect_Move();
    }
}
