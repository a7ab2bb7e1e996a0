/*
 * Fades an image from black over a curve, then loads the "Menu" scene. The cursor is shown only
 * while running in the editor.
 */
using MovementEffects;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ObrimexLogo : MonoBehaviour
{
    [SerializeField]
    private Image Fade;
    [SerializeField]
    private AnimationCurve TimeVsFadeAlpha;

    private float elapsed = 0;

    // Use this for initialization
    void Start()
    {
        Fade.color = Color.black;

        Timing.RunCoroutine(DoIntro().CancelWith(this.gameObject));
        Cursor.visible = Application.isEditor;
    }

    IEnumerator<float> DoIntro()
    {
        float elapsed = 0;
        // The fade lasts until the time of the curve's last key, so the curve needs at least one
        // key.
        float duration = TimeVsFadeAlpha.keys[TimeVsFadeAlpha.keys.Length - 1].time;
        do
        {
            elapsed += Time.deltaTime;

            //Animate fade
            Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, TimeVsFadeAlpha.Evaluate(elapsed));
            yield return Timing.WaitForOneFrame;
        } while (elapsed < duration);

        SceneManager.LoadSceneAsync("Menu");
    }
}
