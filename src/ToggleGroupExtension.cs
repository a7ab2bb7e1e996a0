/*
 * Adds GetActive to ToggleGroup, returning its first active toggle, or null when none is on.
 */
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Adapted from:
/// http://answers.unity3d.com/questions/836550/ugui-toggle-group-shows-two-selected-toggles.html
/// </summary>
public static class ToggleGroupExtension
{
    public static Toggle GetActive(this ToggleGroup aGroup)
    {
        return aGroup.ActiveToggles().FirstOrDefault();
    }
} 
