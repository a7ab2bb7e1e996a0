/// <summary>
/// Four values naming Unity's trigger and collision enter and stay callbacks.
/// </summary>
public enum CollisionCheckerType
{
    OnTriggerStay,
    OnTriggerEnter,
    OnCollisionStay,
    OnCollisionEnter,
}
