/// <summary>
/// Enumeration describing the modes that the level editor can run in.
/// </summary>
public enum LevelEditorMode
{
    /// <summary>
    /// Playtest is 0, so it is the default editor mode value.
    /// </summary>
    Playtest,
    Edit,
}
