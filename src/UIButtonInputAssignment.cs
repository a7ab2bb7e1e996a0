/*
 * Stores an input name and sets a button's label text; starting a key bind does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonInputAssignment : MonoBehaviour
{
    public string InputName;

    [SerializeField] private Text TextButton;
    public void SetText(string text)
    {
        TextButton.text = text;
    }

    public void BeginKeyBind()
    {
    }
}
