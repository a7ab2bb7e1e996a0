using UnityEngine;

/// <summary>
/// File containing enumeration of possible states the player can be in regarding being in the air or on the ground
/// </summary>
enum JumpState
{
    /// <summary>
    /// Declared without an access modifier, so internal to its assembly.
    /// </summary>
    Crouching,
    Jumping,
    Standing,
}
