/// <summary>
/// Enumeration describing what side of a level block we intend to access.
/// </summary>
public enum LevelBlock_SideType
{
    /// <summary>
    /// Covers straight and diagonal neighbours in the plane, plus Front and Back.
    /// </summary>
    Front,
    Back,
    Above,
    Below,
    Left,
    Right,
    UpperLeft,
    UpperRight,
    LowerLeft,
    LowerRight,
}
