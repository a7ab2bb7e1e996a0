/*
 * A spike trap trigger that impales whatever enters it. On entry it cancels the motion of every
 * rigidbody under the entering object's root and makes players and ragdolls bleed by amounts read
 * from impact-speed curves. It also plays a throttled stab sound and kills a player hit in a
 * critical body part. ImpaledColliders remembers what is inside, and Update keeps damping those
 * bodies each frame. A side collider is switched off while something is impaled and back on once
 * the list empties.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class Spikes : MonoBehaviour {

    [SerializeField]
    AnimationCurve ImpactSpeedVsBleedCount;

    [SerializeField]
    AudioClip SE_Stab;

    [Header("Bleed Effect")]
    [SerializeField]
    AnimationCurve ImpactSpeedVsStabSoundVolume;

    [SerializeField]
    AnimationCurve ImpactSpeedVsStabSoundPitch;

    [SerializeField]
    AnimationCurve ImpactSpeedVsBloodForce;

    [Header("Collision")]
    [SerializeField]
    GameObject SideCollider;

    AudioSource audioSource;

    [SerializeField]
    float MinSoundReplayDelay = 0.5f;

    /// <summary>
    /// Seconds since the last stab sound. PlayStabSound plays only once this reaches
    /// MinSoundReplayDelay (0.5 by default) and then resets it.
    /// </summary>
    float soundDelayElapsed;

    float TimeToGOAfterDeath = 2.5f;

    [SerializeField]
    List<Collider> ImpaledColliders = new List<Collider>();

    /// <summary>
    /// Clearing the list on every enable stops colliders from an earlier activation from counting
    /// as still impaled.
    /// </summary>
    void OnEnable()
    {
        ImpaledColliders = new List<Collider>();
        //Start with side collider active
        SideCollider.gameObject.SetActive(true);
    }

	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
        soundDelayElapsed += Time.deltaTime;

        // A destroyed collider sends no exit, so it is dropped here, as an exit would.
        if (ImpaledColliders.RemoveAll(c => c == null) > 0 && ImpaledColliders.Count == 0)
            SideCollider.gameObject.SetActive(true);

        //Constantly "pin" the player to their local Y velocity
        Vector3 spikeUpDir = this.transform.up;
        foreach (Collider col in ImpaledColliders)
        {
            Player player = col.transform.root.GetComponentInChildren<Player>();
            if (player != null)
            {
                Rigidbody mainBody = player.GetComponent<Rigidbody>();
                // Multiplying by the up direction's components keeps only motion along the spike's
                // axis. For an upright spike with up (0,1,0), velocity (3,-5,2) becomes (0,-5,2);
                // z is never scaled.
                mainBody.velocity = new Vector3(mainBody.velocity.x * spikeUpDir.x,
                                                mainBody.velocity.y * spikeUpDir.y,
                                                mainBody.velocity.z);
            }
            else
            {
                Rigidbody mainBody = col.GetComponent<Rigidbody>();
                if (mainBody != null)
                {
                    mainBody.velocity = new Vector3(mainBody.velocity.x * spikeUpDir.x,
                                                    mainBody.velocity.y * spikeUpDir.y,
                                                    mainBody.velocity.z);
                }
            }
        }
	}

    void OnTriggerEnter(Collider col)
    {
        //Stop the spikes from moving if hit
        Vector3 spikeUpDir = this.transform.up;
        // Every rigidbody under the entering object's root is stopped, not only the one that
        // touched, and its angular velocity is zeroed too.
        List<Rigidbody> bodies = new List<Rigidbody>(col.transform.root.GetComponentsInChildren<Rigidbody>());
        foreach (Rigidbody body in bodies)
        {
            if (body != null)
            {
                //Don't stop atomic crates from moving
                if (body.GetComponent<ResistSpikes>() != null)
                {
                    // Returning here skips everything below, so a body with ResistSpikes is not
                    // bled, sounded or added to ImpaledColliders. Rigidbodies listed before it
                    // have already been slowed.
                    return;
                }

                body.velocity = new Vector3(body.velocity.x * spikeUpDir.x,
                                                    body.velocity.y * spikeUpDir.y,
                                                    body.velocity.z);
                body.angularVelocity = Vector3.zero;
            }

        }

        Player player = col.attachedRigidbody.GetComponent<Player>();
        PlayerRagdoll ragdoll = col.attachedRigidbody.GetComponent<PlayerRagdoll>();
        if (player != null)
        {
            // The curve output becomes the upward part of the blood direction. The bleed count is
            // the curve value truncated to an int, so 7.8 gives 7.
            float impactSpeed = player.Body.MainRigidBody.velocity.magnitude;
            Vector3 direction = new Vector3(transform.up.x, ImpactSpeedVsBloodForce.Evaluate(impactSpeed), transform.up.z);
            player.InflictBleeding(col.bounds.center, direction, (int)ImpactSpeedVsBleedCount.Evaluate(impactSpeed), VoiceType.ImpaleNonLethal);
            SideCollider.gameObject.SetActive(false);
            //PlayStabSound
            if(!ImpaledColliders.Contains(col))
            {
                // The sound and a possible kill happen only on this collider's first entry; a
                // collider already in the list only bleeds again.
                PlayStabSound(impactSpeed);

                //Is the collider a critical body part? If so, kill the player after a just bit
                BodyPart bp = col.GetComponent<BodyPart>();
                if (bp != null)
                {
                    if (bp.IsCritical)
                    {
                        // Only a BodyPart marked critical triggers the kill, with
                        // TimeToGOAfterDeath (2.5) passed as the first argument.
                        player.Kill(TimeToGOAfterDeath, VoiceType.ImpaleLethal, DeathType.Spikes);
                    }
                }
            }
        }
        else if (ragdoll != null)
        {
            // Ragdolls bleed and make the sound but, unlike players and plain bodies, leave the
            // side collider active.
            float impactSpeed = ragdoll.MainRigidBody.velocity.magnitude;
            ragdoll.InflictBleeding(col.bounds.center, (int)ImpactSpeedVsBleedCount.Evaluate(impactSpeed));
            if (!ImpaledColliders.Contains(col))
            {
                PlayStabSound(impactSpeed);
            }
        }
        else if (col.GetComponent<Rigidbody>() != null)
        {
            float impactSpeed = col.GetComponent<Rigidbody>().velocity.magnitude;
            if (!ImpaledColliders.Contains(col))
            {
                PlayStabSound(impactSpeed);
            }
            SideCollider.gameObject.SetActive(false);
            
        }

        // Every collider that reaches this point is recorded, even one matching none of the
        // branches above. Distinct keeps one entry per collider, so a single exit removes it.
        ImpaledColliders.Add(col);
        ImpaledColliders = ImpaledColliders.Distinct().ToList();

    }

    void PlayStabSound(float impactSpeed)
    {
        if (soundDelayElapsed >= MinSoundReplayDelay)
        {
            soundDelayElapsed = 0f;
            // The pitch is set on the shared AudioSource, so it also changes any stab sound still
            // playing from it.
            audioSource.pitch = ImpactSpeedVsStabSoundPitch.Evaluate(impactSpeed);
            audioSource.PlayOneShot(SE_Stab, ImpactSpeedVsStabSoundVolume.Evaluate(impactSpeed));
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (ImpaledColliders.Contains(col))
        {
            ImpaledColliders.Remove(col);
        }
        // The side collider returns only when no collider remains, even if the exiting collider
        // was never in the list.
        if (ImpaledColliders.Count == 0)
        {
            SideCollider.gameObject.SetActive(true);
        }
    }
}
