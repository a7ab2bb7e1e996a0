/*
 * Drives one player's ragdoll: it colors the model by player index, plays collision sounds, spawns
 * throttled blood on hard impacts, and switches the hierarchy between visible physics and a
 * hidden, frozen state. The chest rigidbody fetched in Awake is the main body; SetKinematic
 * toggles it, and SetFrozen freezes it and every rigidbody under it. DoDespawnAnimation runs a
 * Timing coroutine that shrinks the ragdoll along a curve, releases any grab on it, then hides it.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;

public class PlayerRagdoll : MonoBehaviour
{
    [Header("Misc")]
    public Transform CameraTarget;
    public int PlayerIndex;

    [Header("Models")]
    [SerializeField] SkinnedMeshRenderer model_Body;
    [SerializeField] MeshRenderer modelEar_R;
    [SerializeField] MeshRenderer modelEar_L;

    private Color defaultModelColor = new Color(255, 237, 236, 255);
    [SerializeField] Color playerColor;

    [Header("Body Parts")]
    public GameObject Head;
    public GameObject Chest;
    public GameObject Hips;
    public GameObject ArmUpper_R;
    public GameObject ArmUpper_L;
    public GameObject ArmLower_R;
    public GameObject ArmLower_L;
    public GameObject Thigh_R;
    public GameObject Thigh_L;
    public GameObject Shin_R;
    public GameObject Shin_L;

    [Header("Blood")]
    [SerializeField] GameObject BloodPrefab;
    [SerializeField] float ImpactSpeedThreshold = 8;
    [SerializeField] int EmissionPerImpact = 10;
    [SerializeField] float MinTimeBetweenBleeds = 0.1f;
    /// <summary>
    /// Seconds since the last accepted bleed. Update advances it, and InflictBleeding compares it
    /// with MinTimeBetweenBleeds.
    /// </summary>
    float timeSinceLastBleed;

    [Header("Audio")]
    [SerializeField] AudioClip SE_Collision;
    [SerializeField] AnimationCurve CollisionSpeedVsVolume;
    AudioSource audioSource;

    [Header("Despawn Smoke Effect")]
    [SerializeField] GameObject Prefab_DespawnParticles;
    [SerializeField] AnimationCurve Despawn_ScaleVsTime;
    [SerializeField] AudioClip SE_SmokePoof;
    [SerializeField] float DespawnSmokeSE_PitchMin = 0.9f;
    [SerializeField] float DespawnSmokeSE_PitchMax = 1.1f;

    Rigidbody mainRigidBody;

    [Header("Movement")]
    public bool LockZPosition = true;

    public Rigidbody MainRigidBody { get { return mainRigidBody; } }

    private void Awake()
    {
        // Chest must carry a Rigidbody; setting it in Awake makes MainRigidBody available before
        // any Start call.
        mainRigidBody = Chest.GetComponent<Rigidbody>();
    }

    private void Start()
    {
        // Only the chest's z position is frozen. It also starts kinematic until
        // SetKinematic(false) or SetFrozen(false) releases it.
        mainRigidBody.constraints = RigidbodyConstraints.FreezePositionZ;
        mainRigidBody.isKinematic = true;

        audioSource = GetComponent<AudioSource>();

        SetColor(PlayerColors.GetPlayerColor(PlayerIndex));
    }

    void Update()
    {
        timeSinceLastBleed += Time.deltaTime;

        if (LockZPosition)
        {
            // While LockZPosition is set, the root is pinned to z = 0 every frame.
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        float magnitude = collision.relativeVelocity.magnitude;
        // Every collision plays the sound, with its volume taken from the curve at the relative
        // speed. Blood needs at least ImpactSpeedThreshold (8 by default), so a 5 m/s hit only
        // makes a sound.
        audioSource.PlayOneShot(SE_Collision, CollisionSpeedVsVolume.Evaluate(magnitude));

        if (collision.relativeVelocity.magnitude >= ImpactSpeedThreshold)
        {
            InflictBleeding(collision.contacts[0].point, EmissionPerImpact);
        }
    }

    public void InflictBleeding(Vector3 bleedPosition, int bloodCount)
    {
        // A call within MinTimeBetweenBleeds of the last accepted one spawns nothing and leaves
        // the timer running. With 0.1 s, hits 0.05 s and 0.12 s after a bleed yield one bleed, at
        // 0.12 s.
        if (timeSinceLastBleed < MinTimeBetweenBleeds) { return; }
        timeSinceLastBleed = 0;

        for (int i = 0; i < bloodCount; i++)
        {
            Instantiate(BloodPrefab, bleedPosition, Quaternion.identity);
        }
    }

    public void ResetTransform()
    {
        var resettables = GetComponentsInChildren<ResettableTransform>();
        foreach (var r in resettables)
        {
            r.OnLevelRestart();
        }
    }

    public void ResetScale()
    {
        transform.localScale = Vector3.one;
    }

    public void SetKinematic(bool isKinematic)
    {
        mainRigidBody.isKinematic = isKinematic;
    }

    public void SetFrozen(bool isFrozen)
    {
        // Only rigidbodies under the chest, the chest itself included, are affected.
        var rBodies = MainRigidBody.GetComponentsInChildren<Rigidbody>();
        foreach (var r in rBodies)
        {
            r.isKinematic = isFrozen;
        }
    }

    public void SetRagdollVisible(bool visible)
    {
        // Both branches return the scale to one, undoing any despawn shrink.
        ResetScale();

        if (visible)
        {
            SetFrozen(false);

            gameObject.layer = LayerMask.NameToLayer("Default");
            foreach (Transform child in GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = LayerMask.NameToLayer("Default");
            }
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("HideFromPhysicsAndRender");
            foreach (Transform child in GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = LayerMask.NameToLayer("HideFromPhysicsAndRender");
            }

            // Freezing and the transform reset run after the layer change; ResetTransform calls
            // OnLevelRestart on each ResettableTransform child.
            SetFrozen(true);
            ResetTransform();
        }
    }

    public void SetColor(Color color)
    {
        // Body material slot 2 is tinted; the ears use slot 0. Renderer.materials returns this
        // renderer's own instanced materials.
        model_Body.materials[2].color = color;
        modelEar_L.materials[0].color = color;
        modelEar_R.materials[0].color = color;
    }

    public Collider GetBodyPart(BodyPartType tag)
    {
        var bodyParts = GetComponentsInChildren<BodyPart>();
        // The first BodyPart whose PartType matches is used. One must exist under this object and
        // carry a Collider.
        BodyPart thisBodyPart = bodyParts.Where(b => b.PartType == tag).FirstOrDefault();
        return thisBodyPart.GetComponent<Collider>();
    }

    public void SetLimbVelocities(BodyPartType limb, Vector3 velocity, Vector3 angularVelocity)
    {
        var bodyParts = GetComponentsInChildren<BodyPart>();
        // This uses the same lookup as GetBodyPart; the matching part must carry a Rigidbody,
        // whose velocities are overwritten.
        BodyPart thisBodyPart = bodyParts.Where(b => b.PartType == limb).FirstOrDefault();
        Rigidbody limbRigidBody = thisBodyPart.GetComponent<Rigidbody>();
        limbRigidBody.velocity = velocity;
        limbRigidBody.angularVelocity = angularVelocity;
    }

    #region Despawn Animation
    public void DoDespawnAnimation()
    {
        Timing.RunCoroutine(_DespawnAnim());
    }

    IEnumerator<float> _DespawnAnim()
    {
        Vector3 originalScale = transform.localScale;
        // The player list is taken once, so players created during the animation are not checked
        // for grabs.
        var players = FindObjectsOfType<Player>().ToList();

        SetFrozen(true);

        GameObject particles = Instantiate(Prefab_DespawnParticles, transform.position, Quaternion.identity);
        ParticleSystem ps = particles.GetComponent<ParticleSystem>();
        var ps_main = ps.main;
        ps_main.startColor = PlayerColors.GetPlayerColor(PlayerIndex);

        float originalPitch = audioSource.pitch;
        // The pitch is randomized for the poof only and restored afterwards; the volume comes from
        // the saved sound settings.
        audioSource.pitch = Random.Range(DespawnSmokeSE_PitchMin, DespawnSmokeSE_PitchMax);
        audioSource.PlayOneShot(SE_SmokePoof, SaveLoad.GetSettings_VolumeSound());

        float elapsed = 0;
        float duration = Despawn_ScaleVsTime.Duration();
        // As a do-while, the loop runs at least one frame even for a zero duration. Each frame,
        // any player whose body holds this ragdoll drops its grab joint.
        do
        {
            foreach (var player in players)
            {
                var grabbed = player.Body.GetGrabbedPlayerRagdoll();
                if (grabbed == this)
                {
                    player.Body.DestroyGrabJoint();
                }
            }

            elapsed += Time.deltaTime;
            // The scale follows the curve at the elapsed time; a curve running from 1 to 0 shrinks
            // the ragdoll to nothing by the end.
            transform.localScale = Vector3.one * Despawn_ScaleVsTime.Evaluate(elapsed);
            yield return Timing.WaitForOneFrame;
        }
        while (elapsed < duration);

        // Once the ragdoll is hidden, the scale from before the animation is restored, overriding
        // the reset done inside SetRagdollVisible, and so is the pitch for later collision sounds.
        SetRagdollVisible(false);
        transform.localScale = originalScale;
        audioSource.pitch = originalPitch;
    }
    #endregion
}
