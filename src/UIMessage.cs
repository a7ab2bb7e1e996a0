/*
 * Shows text on a UI Text component: Start caches the Text and the RectTransform's rect, and
 * SetMessage writes into that cached Text. _TransitionIn is a coroutine that counts frame time
 * against TransitionTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMessage : MonoBehaviour
{
    Text text;
    Rect rect;

    [SerializeField]
    float TransitionTime = 0.5f;

    // Use this for initialization
    void Start()
    {
        text = this.GetComponent<Text>();
        rect = this.GetComponent<RectTransform>().rect;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetMessage(string message)
    {
        // Relies on Start having cached the Text, so a call before Start runs finds the field
        // null.
        text.text = message;
    }

    public void Show()
    {

    }

    public void Hide()
    {
       
    }

    IEnumerator<float> _TransitionIn()
    {
        Vector2 startPos = rect.position;
        float elapsed = 0.0f;
        float t = 0.0f;

        do
        {
            elapsed += Time.deltaTime;
            // This uses scaled time, so the loop stalls while Time.timeScale is 0, and the
            // do-while always runs at least one frame.
            t = elapsed / TransitionTime;

            yield return MovementEffects.Timing.WaitForOneFrame;
        }
        while (t < 1.0f);
    }
}
