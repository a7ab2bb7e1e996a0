using UnityEngine;

/// <summary>
/// Describes a script that cooperatively handles collision events for child objects inside of the aggregator/parent object
/// </summary>
public interface IChildCollisionHandler
{
    /// <summary>
    /// Only the enter event passes through here; no stay or exit.
    /// </summary>
    void OnChildCollisionEnter(Collision collision);
}
