using UnityEngine;

/// <summary>
/// Describes the valid directions of a screen transition on a 2D plane.
/// </summary>
public enum ScreenTransitionDirection
{
    /// <summary>
    /// Horizontal directions are 0 and 1, vertical ones 2 and 3.
    /// </summary>
    Left,
    Right,
    Up,
    Down,
}
