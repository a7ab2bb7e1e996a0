using UnityEngine;

/// <summary>
/// A pickup that spawns at an ItemSpawnPoint during a deathmatch game. Only its type is used so
/// far, so it has no members.
/// </summary>
public class ItemPickupTrigger : MonoBehaviour
{
}
