using UnityEngine;

/// <summary>
/// Enumeration describing the different type of level blocks configurable in the level editor.
/// </summary>
public enum LevelBlockType
{
    /// <summary>
    /// Null is value 0, so unset block fields read as Null.
    /// </summary>
    Null,
    Terrain,
    TerrainCorner,
    KillZone,
    Spawner,
    Spring,
    Spikes,
}
