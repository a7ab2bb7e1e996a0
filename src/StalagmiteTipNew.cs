/*
 * Falling stalagmite tip that watches for a moving body beneath it, plays a tilt driven by a
 * curve, then drops by turning its rigidbody non-kinematic. When its point hits a critical body
 * part, it kills a living player, pins the matching ragdoll part with a joint that leaves one
 * linear axis free, and records a StabPointMarker. Update releases each pin once its marker slides
 * outside the allowed range along the tip. A hit on terrain without a rigidbody freezes the tip in
 * place, and OnLevelRestart stops any running tilt, re-arms the trigger and removes every pin.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

using System.Linq;

public class StalagmiteTipNew : MonoBehaviour, ILevelRestartable {

    [Header("Fall Parameters")]
    [SerializeField] float StabTipOffset = 1.65f;
    [SerializeField] float FallTriggerRange = 10f;
    /// <summary>
    /// Compared against velocity magnitude, so a body resting in the ray's path does not set the
    /// tip off; for example, 0.4 units per second waits and 0.6 triggers.
    /// </summary>
    [SerializeField] float TriggeringBodyVelocityMagThreshold = 0.5f;
    [SerializeField] bool FallingEnabled = true;

    [SerializeField] float TipRadius = 0.05f;

    /// <summary>
    /// Signed distance bounds along the tip's up axis for a pinned marker; outside either bound,
    /// Update releases the pin.
    /// </summary>
    [SerializeField] float UnImpaleDistanceMin = -0.1f;
    [SerializeField] float UnImpaleDistanceMax = 2f;

    [SerializeField] bool ImpalesTerrain = true;
    
    [SerializeField, Header("Objects")]
    GameObject StalagmiteBase;

    [SerializeField, Header("Prefall Animation")]
    AnimationCurve PrefallTimeVsZRot;

    [SerializeField, Header("Debug")]
    bool ForceFall = false;

    /// <summary>
    /// Live pins: added in OnCollisionEnter, pruned in Update and cleared on restart.
    /// </summary>
    [SerializeField]
    List<StabPointMarker> stabPointMarkers = new List<StabPointMarker>();

    [SerializeField, Header("Tip")]
    Transform TipTransform;

    [SerializeField]
    float StaticTerrainPenetrationDepth = 0.4f;

    Rigidbody rb;
    MeshCollider tipCollider;
    
    /// <summary>
    /// Set by a restart so a tilt already in progress stops at its next check and never drops the
    /// tip.
    /// </summary>
    bool interruptFall = false;
    /// <summary>
    /// Latch that stops Update's ray check from starting more falls until a restart clears it.
    /// </summary>
    bool hasFallen = false;

    void Awake() {
        tipCollider = GetComponent<MeshCollider>();
        rb = GetComponent<Rigidbody>();
    }

    void LateUpdate() {
        // Runs after the frame's updates and keeps the tip on the z = 0 plane, rotating about z
        // only.
        transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
        transform.localEulerAngles = new Vector3(0f, 0f, transform.localEulerAngles.z);
    }

    void Update() {
        if (!hasFallen && FallingEnabled) {
            Rigidbody body = BodyBelowStalagmite();
            if (body != null) {
                // Only a moving body triggers the fall. The ray helper returns null for hits
                // without a rigidbody, so static geometry never does.
                if (body.velocity.magnitude > TriggeringBodyVelocityMagThreshold) {
                    DoFall();
                }
            }
        }

        // Cleared first, so the toggle fires a single fall; DoFall does not check hasFallen, so
        // this works even after a fall.
        if (ForceFall) {
            ForceFall = false;
            DoFall();
        }

        foreach (var marker in stabPointMarkers) {
            if (marker != null) {

                float dist = Vector3.Distance(TipTransform.position, marker.transform.position);
                // Signs the distance by which side of the tip the marker lies on in the tip's
                // local y. With bounds -0.1 and 2, a marker 2.5 above is released, one 1 above
                // stays, and one 0.3 below becomes -0.3 and is released.
                dist *= TipTransform.InverseTransformPoint(marker.transform.position).y > 0f ? 1f : -1f;
                if (marker.StabbedRigidbody != null) {

                    // Dynamic object
                    if (dist > UnImpaleDistanceMax || dist < UnImpaleDistanceMin) {
                        // The joint goes first, so the body is freed this frame; the destroyed
                        // marker stays in the list until the filter below.
                        DestroyImmediate(marker.StabJointReference);
                        DestroyImmediate(marker.gameObject);
                    }
                }
            }
        }
        // Unity's overloaded null check treats destroyed markers as null, so this drops the ones
        // released above as well as any destroyed elsewhere.
        stabPointMarkers = stabPointMarkers.Where(spm => spm != null).ToList();
    }

    /// <summary>
    /// The blue line shows the trigger ray, the cyan sphere the tip contact radius, and the red
    /// spheres the two release bounds along the tip's up axis.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position - (transform.up * StabTipOffset), (transform.position - (transform.up * StabTipOffset)) - (transform.up * FallTriggerRange));
    
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(TipTransform.position, TipRadius);
        
        // GIZMO: Stabbing/unimpal region
        Gizmos.color = Color.red;

            Gizmos.DrawWireSphere(TipTransform.position + (UnImpaleDistanceMin * TipTransform.up), TipRadius);
            Gizmos.DrawWireSphere(TipTransform.position + (UnImpaleDistanceMax * TipTransform.up), TipRadius);
    }

    public void OnLevelRestart() {

        // Kinematic again, so a dropped tip stops moving under physics; its position is not
        // restored here.
        rb.isKinematic = true;
        interruptFall = true;
        hasFallen = false;

        foreach (var marker in stabPointMarkers) {

            // Restore collisions with the objects it was impaling
            if (marker.StabbedCollider != null) {
                Physics.IgnoreCollision(marker.StabbedCollider, tipCollider, false);
            }

            DestroyImmediate(marker.StabJointReference);
            // The joint is removed at once, while the marker object goes at the end of the frame;
            // the list is replaced just below either way.
            Destroy(marker.gameObject);
        }

        stabPointMarkers = new List<StabPointMarker>();
    }

    /// <summary>
    /// Casts from StabTipOffset below the pivot, down the tip's axis, for FallTriggerRange. Only
    /// the first hit counts, so anything in between shields a body further down.
    /// </summary>
    Rigidbody BodyBelowStalagmite() {
       
        RaycastHit hit;

        // Search for physical objects
        if (Physics.Raycast(transform.position - (transform.up * StabTipOffset), -transform.up, out hit, FallTriggerRange)) {
            // Null when the hit collider has no attached rigidbody.
            return hit.collider.attachedRigidbody;
        } 

        return null;
    }

    void OnCollisionEnter(Collision collision) {
        // Only a first contact within TipRadius of the point is handled. With 0.05, a contact 0.04
        // away counts and one 0.06 away is ignored.
        if (Vector3.Distance(collision.contacts[0].point, TipTransform.position) <= TipRadius) {

            if (collision.gameObject.GetComponent<ResistSpikes>() != null) {
                // Prevent collisions with things like boulders, etc.
                return;
            }

                
            // With ImpalesTerrain off, a hit on a collider without a rigidbody goes on to the
            // body-part test instead.
            if (collision.rigidbody == null && ImpalesTerrain) {
                rb.isKinematic = true;
                return;
            }

            // Test for player ragdoll
            {
                BodyPart bodypart = collision.collider.GetComponent<BodyPart>();

                // Non-critical parts and colliders without a BodyPart are ignored.
                if (bodypart != null && bodypart.IsCritical) {
                    Player player = bodypart.GetComponentInParent<Player>();

                    if (player != null) {
                        player.Kill(3f, VoiceType.ImpaleLethal, DeathType.Stalagmite);

                        ConfigurableJoint newJoint = gameObject.AddComponent<ConfigurableJoint>();
                        // Pins the ragdoll part of the same type, reached through the player's
                        // body, which may not be the collider that was struck.
                        newJoint.connectedBody = player.Body.Ragdoll.GetBodyPart(bodypart.PartType).attachedRigidbody;
                        newJoint.connectedAnchor = newJoint.connectedBody.transform.position;

                        GameObject stabPointMarker = new GameObject();
                        stabPointMarker.name = "StabPointMarker: Stalagmite";
                        StabPointMarker spm = stabPointMarker.AddComponent<StabPointMarker>();
                        spm.StabJointReference = newJoint;
                        spm.StabbedRigidbody = newJoint.connectedBody;
                        spm.StabbedCollider = newJoint.connectedBody.GetComponent<Collider>();

                        spm.transform.position = collision.contacts[0].point;
                        // Parented to the body so it moves with it; Update measures its distance
                        // from the tip to decide when to release.
                        spm.transform.parent = newJoint.connectedBody.transform;

                        stabPointMarkers.Add(spm);

                        newJoint.angularXMotion = ConfigurableJointMotion.Locked;
                        newJoint.angularYMotion = ConfigurableJointMotion.Locked;
                        newJoint.angularZMotion = ConfigurableJointMotion.Locked;
                        newJoint.xMotion = ConfigurableJointMotion.Locked;
                        // All rotation and two linear axes are locked. Only the joint's Y stays
                        // free, so the pinned part can slide along that one axis until it leaves
                        // the range checked in Update.
                        newJoint.yMotion = ConfigurableJointMotion.Free;
                        newJoint.zMotion = ConfigurableJointMotion.Locked;

                        player.Body.Ragdoll.InflictBleeding(collision.contacts[0].point, 10);
                    }

                    // Test for dead ragdoll
                    PlayerRagdoll ragdoll = bodypart.GetComponentInParent<PlayerRagdoll>();

                    // Only when the player branch did not run, so a part that matches both gets one
                    // joint, one marker and one bleed.
                    if (ragdoll != null && player == null) {
                        ConfigurableJoint newJoint = gameObject.AddComponent<ConfigurableJoint>();
                        newJoint.connectedBody = ragdoll.GetBodyPart(bodypart.PartType).attachedRigidbody;
                        newJoint.connectedAnchor = newJoint.connectedBody.transform.position;

                        GameObject stabPointMarker = new GameObject();
                        stabPointMarker.name = "StabPointMarker: Stalagmite";
                        StabPointMarker spm = stabPointMarker.AddComponent<StabPointMarker>();
                        spm.StabJointReference = newJoint;
                        spm.StabbedRigidbody = newJoint.connectedBody;
                        spm.StabbedCollider = newJoint.connectedBody.GetComponent<Collider>();

                        spm.transform.position = collision.contacts[0].point;
                        spm.transform.parent = newJoint.connectedBody.transform;

                        stabPointMarkers.Add(spm);
                        newJoint.angularXMotion = ConfigurableJointMotion.Locked;
                        newJoint.angularYMotion = ConfigurableJointMotion.Locked;
                        newJoint.angularZMotion = ConfigurableJointMotion.Locked;
                        newJoint.xMotion = ConfigurableJointMotion.Locked;
                        newJoint.yMotion = ConfigurableJointMotion.Free;
                        newJoint.zMotion = ConfigurableJointMotion.Locked;

                        ragdoll.InflictBleeding(collision.contacts[0].point, 10);
                    }
                }
            }
        }
    }

    void DoFall() {
        // Started on the Timing scheduler; restarting the level stops it through interruptFall.
        Timing.RunCoroutine(IEnum_DoFall());
    }

    IEnumerator<float> IEnum_DoFall() {

        interruptFall = false;
        // Set as the tilt starts too, so a body still moving below does not start another tilt.
        hasFallen = true;
        float elapsed = 0;
        // The curve is sampled at elapsed divided by this value. With 0.5, after 0.25 s it is
        // sampled at 0.5.
        float duration = PrefallTimeVsZRot.Duration();

        do {
            elapsed += Time.deltaTime;
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, PrefallTimeVsZRot.Evaluate(elapsed / duration));
            yield return Timing.WaitForOneFrame;
        } while (elapsed / duration < 1f && !interruptFall);

        // An interrupted tilt leaves the tip kinematic; otherwise physics takes over the tip.
        if (!interruptFall) {
            rb.isKinematic = false;
            hasFallen = true;
        }
    }

}
