/*
 * Drives a falling stalagmite tip that impales players. It stays held until Fall plays a
 * curve-driven wobble, then turns the body non-kinematic so it drops. While it falls, its trigger
 * decides whether the tip sticks in place or kills a player it hits in the chest. FixedUpdate
 * reapplies the rigidbody constraints every step from the Released and Stuck flags. OnLevelRestart
 * puts back the held state and the player collisions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MovementEffects;

public class StalagmiteTip : MonoBehaviour, ILevelRestartable
{
    private Rigidbody rb;
    private Collider tipCollider;
    [SerializeField] private Stalagmite stalagmite;

    /// <summary>
    /// Released is set by Fall. Stuck, once set, stops further trigger handling and freezes the
    /// body.
    /// </summary>
    public bool Released, Stuck;
    private Player impaledPlayer;

    [Header("Prefall Animation")]
    [SerializeField] private AnimationCurve PrefallTimeVsZRot;
    [SerializeField] private float MinimumKillSpeed = 0.1f, MinimumStuckSpeed = 1f, PrefallAnimDuration = 0.5f;
    private float timeSinceFall;

    /// <summary>
    /// All three masks freeze Z position and X/Y rotation, so motion stays in the XY plane. They
    /// differ only in whether Z rotation and X/Y position are free.
    /// </summary>
    private RigidbodyConstraints RBC_LockedRotation = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
    private RigidbodyConstraints RBC_FreeRotation = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
    private RigidbodyConstraints RBC_LockedPosAndRot = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        tipCollider = transform.GetChild(0).GetComponent<Collider>();
        // rb is assigned in Awake, so it is ready here. The child tip collider ignores this
        // object's own collider and every stalagmite collider, so it never triggers on its own
        // mount.
        Physics.IgnoreCollision(tipCollider, rb.GetComponent<Collider>(), true);
        foreach (var col in stalagmite.GetComponents<Collider>())
        {
            Physics.IgnoreCollision(col, tipCollider, true);
        }
    }

    private void FixedUpdate()
    {
        // Constraints are rebuilt from the flags each physics step. A mask set elsewhere lasts
        // only until the next step.
        if (Released)
        {
            if (Stuck)
            {
                rb.constraints = RBC_LockedPosAndRot;
            }
            else
            {
                rb.constraints = RBC_FreeRotation;

            }
        }
        else
        {
            rb.constraints = RBC_LockedRotation;
        }

        if (impaledPlayer != null)
        {
            // Zeroing only the impaled ragdoll's X velocity each step keeps it from sliding
            // sideways off the tip, while Y and Z motion stay free.
            impaledPlayer.Body.Ragdoll.MainRigidBody.velocity = new Vector3(0, impaledPlayer.Body.Ragdoll.MainRigidBody.velocity.y, impaledPlayer.Body.Ragdoll.MainRigidBody.velocity.z);
        }
    }

    public void OnLevelRestart()
    {
        Released = false;
        Stuck = false;
        rb.constraints = RBC_LockedRotation;
        timeSinceFall = 0;
        rb.isKinematic = true;
        impaledPlayer = null;

        // A player killed in an earlier run may still ignore this tip, so every Player found in
        // the scene gets its collisions re-enabled.
        List<Player> listOfPlayers = FindObjectsOfType<Player>().ToList();
        foreach (var p in listOfPlayers)
        {
            // Restart turns collisions with chest, head and hips back on after an impale ignored them.
            Physics.IgnoreCollision(p.Body.Ragdoll.Chest.GetComponent<Collider>(), rb.GetComponent<Collider>(), false);
            Physics.IgnoreCollision(p.Body.Ragdoll.Head.GetComponent<Collider>(), rb.GetComponent<Collider>(), false);
            Physics.IgnoreCollision(p.Body.Ragdoll.Hips.GetComponent<Collider>(), rb.GetComponent<Collider>(), false);
        }
    }

    public void Fall()
    {
        // The wobble runs while the body is still kinematic. The tip only starts to drop when the
        // coroutine clears isKinematic.
        Timing.RunCoroutine(DoPreFallAnimation());
        Released = true;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (stalagmite.FacesUp) return;
        if (Stuck) return;
        // Hits on the object two levels up the hierarchy are skipped.
        if (col.gameObject.transform == transform.parent.parent) return;
        if (col.GetComponent<GameOverTrigger>() != null)
            return;
        if (col.GetComponent<StalagmiteTip>() != null && col.GetComponent<StalagmiteTip>().Stuck)
        {
            // Touching a tip that is already stuck makes this one stuck too, so tips can pile up.
            Stuck = true; return;
        }
        if (col.GetComponent<ResistSpikes>() != null)
        {
            rb.constraints = RBC_FreeRotation;
            return;
        }

        var attRb = col.attachedRigidbody;
        if (attRb != null)
        {

            
            var p = attRb.GetComponent<Player>();
            if (p != null)
            {
                // A slow tip with free rotation passes through players without harm. A held tip
                // with locked rotation can still kill at any speed.
                if (rb.velocity.magnitude < MinimumKillSpeed && rb.constraints == RBC_FreeRotation) return;


                if (col == p.Body.Chest.GetComponent<Collider>())
                {
                    p.Body.MainRigidBody.velocity = Vector3.zero;
                    // Only X and Z position are frozen, so the body can still move vertically and
                    // rotate while pinned.
                    p.Body.Ragdoll.MainRigidBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
                    p.Body.Ragdoll.MainRigidBody.angularVelocity = Vector3.zero;
                    p.Body.Ragdoll.Chest.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                    // Chest, head and hips ignore the tip so it can pass into the body instead of
                    // pushing it away.
                    Physics.IgnoreCollision(p.Body.Ragdoll.Chest.GetComponent<Collider>(), rb.GetComponent<Collider>(), true);
                    Physics.IgnoreCollision(p.Body.Ragdoll.Head.GetComponent<Collider>(), rb.GetComponent<Collider>(), true);
                    Physics.IgnoreCollision(p.Body.Ragdoll.Hips.GetComponent<Collider>(), rb.GetComponent<Collider>(), true);
                    p.InflictBleeding(p.Body.Chest.transform.position, Vector3.back * 1f, 10, VoiceType.Silence);
                    p.Kill(1.4f, VoiceType.ImpaleLethal, DeathType.Stalagmite);
                    impaledPlayer = p;
                }
            }
            else if (Released)
            {
                // A non-player rigidbody stops the tip only when it is moving faster than
                // MinimumStuckSpeed. Slower hits, or hits before release, are ignored.
                if (rb.velocity.magnitude > MinimumStuckSpeed)
                {
                    Stuck = true;
                    return;
                }
            }
        }
        else
        {
            // A collider with no rigidbody, such as static level geometry, always stops the tip.
            Stuck = true;
            return;
        }
    }

    private IEnumerator<float> DoPreFallAnimation()
    {
        float elapsed = 0;
        do
        {
            elapsed += Time.deltaTime;
            // Only Z rotation follows the curve, sampled at normalized time. With a duration of
            // 0.5 and a deltaTime of 0.02, about 25 frames sample 0.04 up to 1.0.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, PrefallTimeVsZRot.Evaluate(elapsed / PrefallAnimDuration));
            yield return Timing.WaitForOneFrame;
        } while (elapsed / PrefallAnimDuration < 1 && Released);
        // A level restart during the wobble clears Released; the reset tip then stays hung.
        if (!Released) yield break;
        timeSinceFall = 0;
        rb.isKinematic = false;
    }
}
