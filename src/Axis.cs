/// <summary>
/// Enumeration representing the local axes of an object. Makes it easy to modularize code so that we don't have 3 methods for each axis.
/// </summary>
public enum Axis
{
    /// <summary>
    /// Values 0-2 match Vector3 component indices, so they can index a vector.
    /// </summary>
    X = 0,
    Y = 1,
    Z = 2,
}
