/// <summary>
/// Directional flags used FOR CORNER BLOCKS ONLY. To specify direction that the corner should be facing.
/// </summary>
public enum CornerDirection
{
    /// <summary>
    /// Members are ordered clockwise, starting from the upper-left corner.
    /// </summary>
    LeftUp,
    RightUp,
    RightDown,
    LeftDown,
}
