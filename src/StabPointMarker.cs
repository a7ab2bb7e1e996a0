/*
 * Records one impale point on a stabbed body: the joint that pins it and that body's rigidbody and
 * collider, so the stalagmite tip can later release it.
 */
using UnityEngine;

[System.Serializable]
public class StabPointMarker : MonoBehaviour {

    [SerializeField]
    public Rigidbody StabbedRigidbody;
    [SerializeField]
    public Collider StabbedCollider;

    public ConfigurableJoint StabJointReference;

}
