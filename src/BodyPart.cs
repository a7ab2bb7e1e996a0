using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tags a limb of a player's body or ragdoll with its type, and keeps the players now holding it.
/// </summary>
public class BodyPart : MonoBehaviour, IPlayerGrabbable
{
    [Header("Body Part")]
    public BodyPartType PartType;
    /// <summary>
    /// Whether impaling this part kills.
    /// </summary>
    public bool IsCritical;

    /// <summary>
    /// The players holding this part, filled by their grabs and releases.
    /// </summary>
    [HideInInspector]
    public List<Player> GrabbedByPlayers = new List<Player>();

    /// <summary>
    /// Adds the player to GrabbedByPlayers.
    /// </summary>
    public void OnGrabbedByPlayer(Player grabbedBy)
    {
        if (!GrabbedByPlayers.Contains(grabbedBy))
        {
            GrabbedByPlayers.Add(grabbedBy);
        }
    }

    /// <summary>
    /// Removes the player from GrabbedByPlayers.
    /// </summary>
    public void OnReleasedByPlayer(Player releasedBy)
    {
        GrabbedByPlayers.Remove(releasedBy);
    }
}
