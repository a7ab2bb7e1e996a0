using UnityEngine;

/// <summary>
/// An item a player wears on a body part. When the player dies the item moves onto the ragdoll.
/// </summary>
public class ItemWearable : MonoBehaviour
{
    /// <summary>
    /// Whether the wearer holds the action button; set by Player every frame.
    /// </summary>
    [HideInInspector]
    public bool IsActivated;

    /// <summary>
    /// Moves the item onto the ragdoll's matching body part (the ragdoll itself when the item is
    /// not worn on a body part), keeping its local pose on that part.
    /// </summary>
    public void AttachToRagdoll(PlayerRagdoll ragdoll)
    {
        BodyPart wornOn = GetComponentInParent<BodyPart>();
        Transform target = wornOn != null ? ragdoll.GetBodyPart(wornOn.PartType).transform : ragdoll.transform;

        Vector3 localPosition = transform.localPosition;
        Quaternion localRotation = transform.localRotation;
        transform.parent = target;
        transform.localPosition = localPosition;
        transform.localRotation = localRotation;
    }
}
