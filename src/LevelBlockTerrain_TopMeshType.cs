/// <summary>
/// Used only by run-time code, mainly to rotate LevelBlocks so the grass layer isn't floating in space when the dirt portion has the collider.
/// Describes what direction a terrain block is facing & what orientation.
/// </summary>
public enum LevelBlockTerrain_TopMeshType
{
    /// <summary>
    /// None is 0, the value when no top mesh is set.
    /// </summary>
    None,
    LeftCorner,
    Middle,
    RightCorner,
    UnitBlock,
}
