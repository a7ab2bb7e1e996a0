using UnityEngine;

/// <summary>
/// Implemented to denote an object is grabbable by the player.
/// </summary>
interface IPlayerGrabbable
{
    /// <summary>
    /// Called when the player has grabbed an object.
    /// </summary>
    /// <param name="grabbedBy"> the player who is grabbing </param>
    void OnGrabbedByPlayer(Player grabbedBy);

    /// <summary>
    /// Called when the player has dropped something they were holding
    /// </summary>
    /// <param name="releasedBy"> the player who is dropping </param>
    void OnReleasedByPlayer(Player releasedBy);
}
