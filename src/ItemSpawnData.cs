/// <summary>
/// Stores the data for a pickup trigger object that should randomly spawn during a deathmatch game. Allows us to set membership and probability of spawn.
/// </summary>
[System.Serializable]
public struct ItemSpawnData
{
    /// <summary>
    /// The pickup trigger that should spawn.
    /// </summary>
    public ItemPickupTrigger Prefab;

    /// <summary>
    /// How important of a pick-up it is, which determines the probability of spawning it.
    /// 0 is common like spikes, 100 is super important like a score multiplier. Common things will prevent super rare things from spawning.
    /// </summary>
    public int SpawnPriority;
}
