/// <summary>
/// Type of settings that can be tweaked in the options menu. Used to index the Dictionary of Setting key:value pairs in it
/// </summary>
public enum SettingsType
{
    /// <summary>
    /// Graphics settings take values 0-4; the two volumes are 5 and 6.
    /// </summary>
    Antialiasing,
    VSync,
    ShadowQuality,
    ShadowResolution,
    AmbientOcclusion,
    VolumeMusic,
    VolumeSound,
}
