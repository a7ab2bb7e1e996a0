using System;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenSettingsControls : UIScreen
{
	private UIButtonInputAssignment assigningInputTo;


	/// <summary>
	/// OnGUI can run several times per frame, so the same input may be printed more than once.
	/// </summary>
	private void OnGUI()
	{
		string inputName = GetEnteredInputName();
		if (inputName != null)
		{
			print(inputName);
		}
	}

	private string GetEnteredInputName()
	{
		//If any key was pressed
		if (Input.anyKeyDown)
		{
			string key = null;
			// Scans every KeyCode; if several are down, the last one in enum order wins.
			foreach (KeyCode possibleInput in Enum.GetValues(typeof(KeyCode)))
			{
				if (Input.GetKeyDown(possibleInput))
				{
					key = possibleInput.ToString();
				}
			}
			key = key.ToLower();
			return key;
		}
		//iterate through the controller buttons
		for (int controllerIndex = 1; controllerIndex < 5; controllerIndex++)
		{
			for(int buttonIndex = 0; buttonIndex<20; buttonIndex++)
			{
				string controllerButtonInput = "joystick " + controllerIndex + " button " + buttonIndex;
				// A key name, not an Input Manager button, so it is read as a key.
				if (Input.GetKeyDown(controllerButtonInput))
				{
					return controllerButtonInput;
				}
			}
		}

		return null;
	}

	public void BeginKeyBind(UIButtonInputAssignment inputAssignmentButton)
	{
		assigningInputTo = inputAssignmentButton;
	}


}
