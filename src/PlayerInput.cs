/*
 * Wraps Unity's legacy Input manager for one player, building axis and button names from the
 * player index and reading roll, jump, grab and action through them. Every getter that sees a
 * non-zero or pressed input also sets firstInputReceived, so callers can tell whether the player
 * has touched the controls since construction or the last ResetInput.
 */
using System;
using UnityEngine;

[Serializable]
public struct PlayerInput
{
    public bool Enabled;

    public string InputAxisName_Roll_Button;
    public string InputAxisName_Roll_Joystick;
    public string InputAxisName_Jump;
    public string InputAxisName_Grab;
    public string InputAxisName_Action;

    /// <summary>
    /// Once set, it stays true until ResetInput. Because this is a struct, each copy keeps its own
    /// flag, so the getters must be called on the stored instance for it to update.
    /// </summary>
    bool firstInputReceived;

    public PlayerInput(int PlayerIndex)
    {
        Enabled = true;
        // For PlayerIndex 2 this gives names such as P2_Roll_Button. Each name must be defined in
        // the Input manager, or Input.GetAxis and GetButton throw.
        InputAxisName_Roll_Button = "P" + PlayerIndex.ToString() + "_Roll_Button";
        InputAxisName_Roll_Joystick = "P" + PlayerIndex.ToString() + "_Roll_Joystick";
        InputAxisName_Jump = "P" + PlayerIndex.ToString() + "_Jump";
        InputAxisName_Grab = "P" + PlayerIndex.ToString() + "_Grab";
        InputAxisName_Action = "P" + PlayerIndex.ToString() + "_Action";
        firstInputReceived = false;
    }

    public float GetAxisRoll()
    {
        float rollButton = Input.GetAxis(InputAxisName_Roll_Button);
        float rollJoystick = Input.GetAxis(InputAxisName_Roll_Joystick);

        if ((rollButton != 0 || rollJoystick != 0))
        { firstInputReceived = true; }

        // The button and joystick values are added and then clamped to [-1, 1]. For example, 1
        // plus 0.6 gives 1, and -1 plus 1 cancels to 0.
        return Mathf.Clamp(rollButton + rollJoystick, -1, 1);
    }

    public bool GetButtonJump()
    {
        bool jumpButton = Input.GetButton(InputAxisName_Jump);
        if (jumpButton)
        { firstInputReceived = true; }
        return jumpButton;
    }

    public bool GetButtonDownJump()
    {
        bool jumpButton = Input.GetButtonDown(InputAxisName_Jump);
        if (jumpButton)
        { firstInputReceived = true; }
        return jumpButton;
    }

    public bool GetButtonUpJump()
    {
        bool jumpButton = Input.GetButtonUp(InputAxisName_Jump);
        if (jumpButton)
        { firstInputReceived = true; }
        return jumpButton;
    }

    public bool GetButtonGrab()
    {
        bool grab = Input.GetButton(InputAxisName_Grab);
        if (grab)
        { firstInputReceived = true; }
        return grab;
    }

    public bool GetButtonDownGrab()
    {
        bool grabDown = Input.GetButtonDown(InputAxisName_Grab);
        if (grabDown)
        { firstInputReceived = true; }
        return grabDown;
    }

    public bool GetButtonUpGrab()
    {
        bool grabUp = Input.GetButtonUp(InputAxisName_Grab);
        if (grabUp)
        { firstInputReceived = true; }
        return grabUp;
    }

    public bool GetButtonAction()
    {
        bool actionButton = Input.GetButton(InputAxisName_Action);
        if (actionButton)
        { firstInputReceived = true; }
        return actionButton;
    }

    public bool GetButtonDownAction()
    {
        bool actionButton = Input.GetButtonDown(InputAxisName_Action);
        if (actionButton)
        { firstInputReceived = true; }
        return actionButton;
    }

    public bool GetButtonUpAction()
    {
        bool actionButton = Input.GetButtonUp(InputAxisName_Action);
        if (actionButton)
        { firstInputReceived = true; }
        return actionButton;
    }

    public bool AnyInputsAreActive()
    {
        // The jump check short-circuits, roll is read up to twice, and action is not checked. Any
        // active input found here also sets firstInputReceived.
        return GetButtonJump() || GetAxisRoll() > 0 || GetAxisRoll() < 0 || GetButtonGrab();
    }

    public void ResetInput()
    {
        firstInputReceived = false;
    }

    public bool FirstInputReceived()
    {
        return firstInputReceived;
    }
}
