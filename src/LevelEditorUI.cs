/*
 * Shows the editor instructions and slides a toolbox panel on and off screen. The editor sets
 * ToolboxIsOpen each frame and reads ToolboxIsOpen and MouseIsInToolbox to decide whether to zoom
 * or paint. OnMouseEnterToolbox and OnMouseExitToolbox keep MouseIsInToolbox in step with the
 * pointer. Update moves the panel a little each frame toward its target, so opening and closing
 * take effect gradually.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEditorUI : MonoBehaviour
{
    [SerializeField] private Text InstructionsText;

    [Header("Toolbox")]
    [SerializeField] private RectTransform ToolboxPanel;
    [SerializeField] private float ToolboxTransitionSpeed = 100f;
    [SerializeField] private GameObject ToolboxButtonsPanel;
    public bool ToolboxIsOpen = false;
    public bool MouseIsInToolbox = false;
    
    // Use this for initialization
    void Start ()
    {
        // Starts hidden, shifted right by its own width.
        ToolboxPanel.anchoredPosition = new Vector2(ToolboxPanel.sizeDelta.x, 0);
    }

    // Update is called once per frame
    void Update ()
    {
        if(ToolboxIsOpen)
        {
            if(ToolboxPanel.anchoredPosition.x > 0)
            {
                // Slides left at ToolboxTransitionSpeed units per second and snaps to 0 if a frame
                // overshoots; a 200-wide panel at speed 100 takes 2 seconds to open.
                ToolboxPanel.anchoredPosition -= new Vector2(ToolboxTransitionSpeed * Time.deltaTime, 0);

                if(ToolboxPanel.anchoredPosition.x < 0)
                {
                    ToolboxPanel.anchoredPosition = new Vector2(0, 0);
                }
            }
        }
        else
        {
            if(ToolboxPanel.anchoredPosition.x < ToolboxPanel.sizeDelta.x)
            {
                // Closing slides back until x equals the panel width, clamped the same way.
                ToolboxPanel.anchoredPosition += new Vector2(ToolboxTransitionSpeed * Time.deltaTime, 0);

                if(ToolboxPanel.anchoredPosition.x > ToolboxPanel.sizeDelta.x)
                {
                    ToolboxPanel.anchoredPosition = new Vector2(ToolboxPanel.sizeDelta.x, 0);
                }
            }
        }
    }

    public void SetToolboxOpen(bool openToolbox)
    {
        ToolboxIsOpen = openToolbox;
    }

    public void OnEditorModeChange(LevelEditorMode newMode)
    {
        if (newMode == LevelEditorMode.Edit)
        {
            InstructionsText.text = "T - Test level\n" +
                "Tab - Toolbox\n" +
                "Y - Clear players\n" +
                "Left-click - Place block\n" +
                "Right-click Delete block\n" +
                "Middle-Click - Move block\n" +
                "R - Rotate block";
        }
        else if(newMode == LevelEditorMode.Playtest)
        {
            InstructionsText.text = "T - Return to level editor\n" +
                "R - Respawn players";
        }
    }

    public void OnMouseEnterToolbox()
    {
        MouseIsInToolbox = true;
    }

    public void OnMouseExitToolbox()
    {
        MouseIsInToolbox = false;
    }

    public void SetSelectedIcon(LevelBlockType blockType)
    {

    }
}
