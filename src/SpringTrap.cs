using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

/// <summary>
/// Spring pad that launches whatever lands on it along its forward axis, then animates the platform
/// up and back over ReleaseDuration before it can fire again.
/// </summary>
public class SpringTrap : MonoBehaviour {

    // Editor settings

    /// Time in seconds it'll take for the trap to reset
    [SerializeField]
    private float ReleaseDuration = 2;
    /// <summary>
    /// Impulse magnitude; the impulse is transform.forward times this, so a tilted pad launches at
    /// an angle.
    /// </summary>
    [SerializeField]
    private float SpringReleaseForce = 100;
    /// <summary>
    /// Multiplies the curve height to get the spring's Z scale, clamped below by SpringIdleScale.
    /// </summary>
    [SerializeField]
    private float SpringScaleFactor = 1;
    /// The scale of the spring when idle. Default: (0.1).
    [SerializeField]
    private float SpringIdleScale = 0.1f;
    /// Height of platform over time
    [SerializeField]
    private AnimationCurve PlatformHeightVsTime;

    [Header("Audio")]
    [SerializeField]
    private AudioClip SE_Spring;
    [SerializeField]
    private float Volume = 0.8f;

    [Header("Player Collision")]
    [SerializeField]
    private float NeckBreakInvincibilityTime = 0.5f;

    // Objects

    [SerializeField] GameObject Spring;

    // Runtime variables
    private bool SpringReleased = false;

    /// <summary>
    /// Seconds since release, used as the time input of PlatformHeightVsTime; reset to 0 when the
    /// cycle ends.
    /// </summary>
    private float releaseElapsed = 0f;

    // Components
    private AudioSource audioSource;

    // Cached things
    private Vector3 platformRestPos;

    private void Start() {
        platformRestPos = transform.localPosition;

        audioSource = GetComponent<AudioSource>();
    }

    private void Update() {
        if (SpringReleased) {
            // Offset is added to the rest position cached in Start, so the curve should return to
            // 0 by ReleaseDuration or the platform snaps back.
            transform.localPosition = platformRestPos + new Vector3(0f, PlatformHeightVsTime.Evaluate(releaseElapsed), 0f);
            // Only Z is scaled; the clamp keeps the spring from shrinking below its idle length
            // when the curve dips under it.
            Spring.transform.localScale = new Vector3(Spring.transform.localScale.x, Spring.transform.localScale.y, Mathf.Clamp(PlatformHeightVsTime.Evaluate(releaseElapsed) * SpringScaleFactor, SpringIdleScale, float.MaxValue));
            releaseElapsed += Time.deltaTime;

            // Ending the cycle re-arms OnCollisionEnter, since it only fires while SpringReleased
            // is false.
            if (releaseElapsed >= ReleaseDuration) {
                releaseElapsed = 0;
                SpringReleased = false;
            }
        } else {
            Spring.transform.localScale = new Vector3(Spring.transform.localScale.x, Spring.transform.localScale.y, SpringIdleScale);
        }
    }
    private void OnCollisionEnter(Collision collision) {
        // One launch per cycle: contacts during the animation are ignored.
        if (!SpringReleased) {
            SpringReleased = true;

            // Find the object that impacted the trap
            Rigidbody rb = collision.collider.GetComponent<Rigidbody>();

            // If collider is Player..
            // If there's a player..
            SpringTrapForceModifier forceModifier = collision.collider.gameObject.GetComponent<SpringTrapForceModifier>();
            // Searching from the root lets any child collider of the player's hierarchy count as a
            // hit on that player.
            Player p = collision.collider.transform.root.GetComponentInChildren<Player>();
            // A dead Player falls through to the ragdoll branch so the chest body gets the force.
            if (p != null && p.Alive) {

                // Get the Rigidbody of the chest.
                // We trust that a living player has an active body.
                rb = p.GetComponent<Rigidbody>();
            } else {

                // If collider is PlayerRagdoll..
                // Find player ragdoll
                PlayerRagdoll ragdoll = collision.collider.attachedRigidbody.GetComponentInChildren<PlayerRagdoll>();
                // If neither a live player nor a ragdoll is found, rb stays the collider's own
                // Rigidbody, which may be null.
                if (ragdoll != null) {

                    // Get the Rigidbody of the chest.
                    rb = ragdoll.Chest.GetComponent<Rigidbody>();
                }
            }

            if (rb != null) {

                // Give the player dead/alive a force upwards at the point of contact
                Vector3 force = transform.forward * SpringReleaseForce;

                // The modifier is read from the collider that touched the pad, not from the player
                // or ragdoll found afterwards.
                if (forceModifier != null) {
                    force *= forceModifier.Modifier;
                }

                // Suspends neck breaking briefly so the launch itself does not break the player's
                // neck.
                if (p != null && p.Body.GetNeckIsBreakable()) {
                    Timing.RunCoroutine(SetNeckInvincibleForTime(p.Body, NeckBreakInvincibilityTime));
                }

                // Applied at the first contact point, so an off-centre hit also adds spin.
                rb.AddForceAtPosition(
                        force,
                       collision.contacts[0].point,
                       ForceMode.Impulse);

                // SFX
                {
                    audioSource.PlayOneShot(SE_Spring, Volume);
                }
            }
        }
    }

    /// <summary>
    /// Counts frame time rather than waiting a fixed delay; always runs at least one frame even for
    /// a zero duration, then restores breakability.
    /// </summary>
    private IEnumerator<float> SetNeckInvincibleForTime(PlayerBody pb, float invincibilityTime) {
        pb.SetNeckBreakable(false);
        float elapsed = 0f;
        do {
            elapsed += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        } while (elapsed < invincibilityTime);
        pb.SetNeckBreakable(true);
    }
}
