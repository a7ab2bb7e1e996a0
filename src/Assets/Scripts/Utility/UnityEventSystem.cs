/*
 * Selects a button in the current EventSystem, clearing the selection first so the new selection
 * is set afresh.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Utility
{
	internal static class UnityEventSystem
	{
		public static void SetButtonSelected(Button button)
		{
			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(button.gameObject);
		}
	}
}
