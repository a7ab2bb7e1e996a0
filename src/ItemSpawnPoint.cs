/*
 * Marks a spawn position and holds the item pickup trigger currently occupying it.
 */
using UnityEngine;

public class ItemSpawnPoint : MonoBehaviour {
  public ItemPickupTrigger OccupyingItemPickupTrigger;
}
