/// <summary>
/// Struct used to set attributes of spiral bits. Spirals are used for ambience in the background.
/// </summary>
public struct SpiralSettings
{
    /// <summary>
    /// Number of arms in the spiral
    /// </summary>
    public int numArms;

    /// <summary>
    /// Number of bits PER arm of the spiral
    /// </summary>
    public int numPPA;

    /// <summary>
    /// Being a struct, settings copy on assignment, so editing a copy leaves the original
    /// unchanged; total bits are numArms * numPPA, e.g. 4 arms of 25 give 100.
    /// </summary>
    public float partSep;
    public float turnDist;
    public float vertDist;
    public float originOffset;

    /// <summary>
    /// How fast the spiral arms are revolving
    /// </summary>
    public float turnSpeed;

    /// <summary>
    /// Can be used to 'fade out' spirals
    /// </summary>
    public float fade;

    /// <summary>
    /// Size of the bits in the spirals.
    /// </summary>
    public float size;
}
