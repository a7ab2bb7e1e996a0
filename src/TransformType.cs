/// <summary>
/// Enumeration identifying the two types of transforms in Unity. Local is defined as being relative to the parent object exactly.
/// World is relative to the game world.
/// </summary>
[System.Serializable]
public enum TransformType
{
    /// <summary>
    /// Unity serializes enums by number; reordering shifts saved transform choices.
    /// </summary>
    Local,
    World,
}
