/*
 * Drives a physics-based player body. Four leg hinge springs switch between a crouched and a
 * standing pose. A configurable joint ties the head to the main rigidbody and can break under
 * load, and a joint added at runtime lets the hands hold what the grab checker touches. OnRespawn
 * resets in a set order: velocities cleared, ragdoll created if absent and hidden, crouch applied,
 * any grab released, neck rebuilt last. Entering ragdoll mode copies pose and velocities across,
 * swaps which body is on a visible layer, and moves other players' grabs onto the matching ragdoll
 * part through their GrabJoint and GrabbedCollider.
 */
using MovementEffects;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerBody : MonoBehaviour
{
    [Header("Head/Neck Joint")]
    [SerializeField]
    private bool NeckIsBreakable;
    [SerializeField]
    private Vector3 HeadDefaultPosition = new Vector3(-0.3859075f, 0, 0);
    [SerializeField]
    private float NeckRotMin = -60;
    [SerializeField]
    private float NeckRotMax = 50;
    [SerializeField]
    private float NeckPositionSpring = 5;
    [SerializeField]
    private float NeckBreakForce = 600;
    [SerializeField]
    private float NeckBreakTorque = 30;
    [SerializeField]
    private float NeckBreakTorque_HeadGrabbed = 15;
    [SerializeField]
    private Vector3 NeckPrimaryAxis = new Vector3(0, 1, 0);
    [SerializeField]
    private Vector3 NeckSecondaryAxis = new Vector3(0, 0, 1);
    [SerializeField]
    private Vector3 NeckConnectedAnchor = new Vector3(0, 0.3859076f, 0);
    /// <summary>
    /// Set by ResetNeck; Unity destroys a joint that breaks, and it then compares equal to null,
    /// which NeckIsBroken relies on.
    /// </summary>
    private ConfigurableJoint neckJoint;
    [Header("Upper Body")]
    public GameObject Chest;
    public GameObject Hips;
    public BodyPart Head;
    public GameObject ArmUpper_R;
    public GameObject ArmUpper_L;
    public GameObject ArmLower_R;
    public GameObject ArmLower_L;
    [HideInInspector]
    public Rigidbody MainRigidBody;
    /// <summary>
    /// Local center of mass written to the main rigidbody on each respawn.
    /// </summary>
    private Vector3 CenterOfMass = new Vector3(0, 0.1f, 0);
    [SerializeField]
    private bool DebugDrawCOM;
    [Header("Lower Body")]
    public HingeJoint LegJoint_Thigh_L;
    public HingeJoint LegJoint_Thigh_R;
    public HingeJoint LegJoint_Shin_L;
    public HingeJoint LegJoint_Shin_R;
    /// <summary>
    /// Hinge spring target angles in degrees for each pose; the pair for each joint also sets that
    /// joint's limits in SetCrouched.
    /// </summary>
    private float CrouchTarget_Thigh_L = 55;
    private float CrouchTarget_Thigh_R = 55;
    private float CrouchTarget_Shin_L = -90;
    private float CrouchTarget_Shin_R = -90;
    private float StandTarget_Thigh_L = 13;
    private float StandTarget_Thigh_R = 13;
    private float StandTarget_Shin_L = -13;
    private float StandTarget_Shin_R = -13;
    private float LegSpringAmount = 1000;
    /// <summary>
    /// Angular drag of the main body per pose: stiffer standing (20) than crouched (5).
    /// </summary>
    private float AngDragStanding = 20;
    private float AngDragCrouching = 5;
    [Header("Ragdoll")]
    public GameObject RagdollPrefab;
    [HideInInspector]
    public PlayerRagdoll Ragdoll;
    [HideInInspector]
    public float TimeSinceCrouchStart;
    [Header("Grabbing")]
    [SerializeField]
    private CollisionChecker GrabChecker;
    /// <summary>
    /// Rest z rotation of the lower arm, captured in Start; ActivateGrab adds the grab rotation to
    /// it and DeactivateGrab restores it.
    /// </summary>
    private float ArmUpper_R_UnGrabRot;
    [SerializeField]
    private Vector3 HandGrabPoint = new Vector3(0.48F, 0.46F, 0);
    [SerializeField]
    private float ArmUpper_R_GrabRot = -20f;
    private float ArmUpper_L_UnGrabRot;
    [SerializeField]
    private float ArmUpper_L_GrabRot = 20f;
    /// <summary>
    /// Non-null while a grab joint exists; IsGrabbingSomething and the grab paths test this field.
    /// </summary>
    public ConfigurableJoint GrabJoint;
    public Collider GrabbedCollider;
    /// <summary>
    /// Break limits given to each new grab joint, so a heavy load tears the grab loose.
    /// </summary>
    public float GrabJoint_BreakForce = 20;
    public float GrabJoint_BreakTorque = 200;
    [Header("Audio")]
    [SerializeField]
    private AudioSource AudioSource_SoundEffects;
    [SerializeField]
    private AudioClip SE_Grab;
    [SerializeField]
    private float SE_Grab_On_PitchMin = 0.7f;
    [SerializeField]
    private float SE_Grab_On_PitchMax = 1.3f;
    [SerializeField]
    private float SE_Grab_Off_PitchMin = 0.7f;
    [SerializeField]
    private float SE_Grab_Off_PitchMax = 1.3f;

    /// <summary>
    /// Starts false, so the SetCrouched(true) calls in Start and OnRespawn get past the early
    /// return.
    /// </summary>
    private bool crouched;

    private void OnDrawGizmos()
    {
        if ( DebugDrawCOM )
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere( MainRigidBody.worldCenterOfMass, 0.1f );
        }
    }

    /// <summary>
    /// Returns early when the pose is unchanged, so repeated calls do not reset
    /// TimeSinceCrouchStart. Otherwise it sets spring targets, spring strength, joint limits and
    /// drag for the new pose.
    /// </summary>
    public void SetCrouched(bool isCrouched)
    { 
        if ( crouched == isCrouched )
        {
            return;
        }

        crouched = isCrouched;

        // JointSpring is a struct and the property returns a copy, so each is edited locally and
        // written back below.
        JointSpring js_Thigh_L = LegJoint_Thigh_L.spring;
        JointSpring js_Thigh_R = LegJoint_Thigh_R.spring;
        JointSpring js_Shin_L = LegJoint_Shin_L.spring;
        JointSpring js_Shin_R = LegJoint_Shin_R.spring;

        if ( crouched )
        {
            js_Thigh_L.targetPosition = CrouchTarget_Thigh_L;
            js_Thigh_R.targetPosition = CrouchTarget_Thigh_R;

            js_Shin_L.targetPosition = CrouchTarget_Shin_L;
            js_Shin_R.targetPosition = CrouchTarget_Shin_R;
        }
        else // If standing
        {
            js_Thigh_L.targetPosition = StandTarget_Thigh_L;
            js_Thigh_R.targetPosition = StandTarget_Thigh_R;

            js_Shin_L.targetPosition = StandTarget_Shin_L;
            js_Shin_R.targetPosition = StandTarget_Shin_R;
        }

        js_Thigh_L.spring = LegSpringAmount;
        js_Thigh_R.spring = LegSpringAmount;
        js_Shin_L.spring = LegSpringAmount;
        js_Shin_R.spring = LegSpringAmount;

        LegJoint_Thigh_L.spring = js_Thigh_L;
        LegJoint_Thigh_R.spring = js_Thigh_R;
        LegJoint_Shin_L.spring = js_Shin_L;
        LegJoint_Shin_R.spring = js_Shin_R;

        // Limits span both poses, e.g. thigh 13 to 55 and shin -90 to -13, so the legs can move
        // between poses but not past either.
        JointLimits jl_Thigh_L = LegJoint_Thigh_L.limits;
        JointLimits jl_Thigh_R = LegJoint_Thigh_R.limits;
        JointLimits jl_Shin_L = LegJoint_Shin_L.limits;
        JointLimits jl_Shin_R = LegJoint_Shin_R.limits;

        jl_Thigh_L.min = Mathf.Min( CrouchTarget_Thigh_L, StandTarget_Thigh_L );
        jl_Thigh_R.min = Mathf.Min( CrouchTarget_Thigh_R, StandTarget_Thigh_R );
        jl_Shin_L.min = Mathf.Min( CrouchTarget_Shin_L, StandTarget_Shin_L );
        jl_Shin_R.min = Mathf.Min( CrouchTarget_Shin_R, StandTarget_Shin_R );

        jl_Thigh_L.max = Mathf.Max( CrouchTarget_Thigh_L, StandTarget_Thigh_L );
        jl_Thigh_R.max = Mathf.Max( CrouchTarget_Thigh_R, StandTarget_Thigh_R );
        jl_Shin_L.max = Mathf.Max( CrouchTarget_Shin_L, StandTarget_Shin_L );
        jl_Shin_R.max = Mathf.Max( CrouchTarget_Shin_R, StandTarget_Shin_R );

        LegJoint_Thigh_L.limits = jl_Thigh_L;
        LegJoint_Thigh_R.limits = jl_Thigh_R;
        LegJoint_Shin_L.limits = jl_Shin_L;
        LegJoint_Shin_R.limits = jl_Shin_R;

        if ( crouched )
        {
            MainRigidBody.angularDrag = AngDragCrouching;
            TimeSinceCrouchStart = 0;
        }
        else
        {
            MainRigidBody.angularDrag = AngDragStanding;
        }
    }

    public bool IsCrouched { get { return crouched; } }

    public void OnRespawn()
    {
        if ( MainRigidBody == null )
        {
            MainRigidBody = GetComponent<Rigidbody>();
        }

        MainRigidBody.velocity = Vector3.zero;
        MainRigidBody.angularVelocity = Vector3.zero;
        MainRigidBody.centerOfMass = CenterOfMass;

        if ( Ragdoll == null )
        {
            // The ragdoll is created once and kept for later respawns; it takes the player index
            // from the sibling Player.
            Ragdoll = Instantiate( RagdollPrefab ).GetComponent<PlayerRagdoll>();
            Ragdoll.PlayerIndex = GetComponent<Player>().PlayerIndex;
        }

        // The ragdoll is hidden and made kinematic before its scale is reset and the body
        // crouches.
        SetRagdollMode( false );

        Ragdoll.ResetScale();

        SetCrouched( true );

        if ( GrabJoint != null )
        {
            // A full release: collisions with the hands back on, the release callback, the fields
            // cleared now.
            DeactivateGrab();
        }
        // Runs after everything else so the head is reattached to a body that is already at rest.
        ResetNeck();
    }

    /// <summary>
    /// Reuses the head's joint if it is still there, or adds a new one if the neck broke. The head
    /// is snapped back and stopped before the joint is configured, so the joint is set up from the
    /// default pose.
    /// </summary>
    private void ResetNeck()
    {
        neckJoint = Head.GetComponent<ConfigurableJoint>();
        if ( neckJoint == null )
        {
            neckJoint = Head.gameObject.AddComponent<ConfigurableJoint>();
        }

        Head.transform.localPosition = HeadDefaultPosition;
        Head.transform.localEulerAngles = Vector3.zero;
        Head.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Head.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        neckJoint.connectedBody = MainRigidBody;
        neckJoint.axis = NeckPrimaryAxis;
        neckJoint.secondaryAxis = NeckSecondaryAxis;
        // Auto-configuring would overwrite the connected anchor, so it is turned off before
        // NeckConnectedAnchor is set.
        neckJoint.autoConfigureConnectedAnchor = false;
        neckJoint.connectedAnchor = NeckConnectedAnchor;
        neckJoint.xMotion = ConfigurableJointMotion.Locked;
        neckJoint.yMotion = ConfigurableJointMotion.Locked;
        neckJoint.zMotion = ConfigurableJointMotion.Locked;
        neckJoint.angularXMotion = ConfigurableJointMotion.Limited;
        neckJoint.angularYMotion = ConfigurableJointMotion.Locked;
        neckJoint.angularZMotion = ConfigurableJointMotion.Locked;

        // SoftJointLimit is a struct, so it is copied, changed and assigned back.
        SoftJointLimit lowXLimit = neckJoint.lowAngularXLimit;
        lowXLimit.limit = NeckRotMin;
        neckJoint.lowAngularXLimit = lowXLimit;
        SoftJointLimit highXLimit = neckJoint.highAngularXLimit;
        highXLimit.limit = NeckRotMax;
        neckJoint.highAngularXLimit = highXLimit;

        JointDrive drive = neckJoint.angularXDrive;
        drive.positionSpring = NeckPositionSpring;
        neckJoint.angularXDrive = drive;

        // An unbreakable neck gets float.MaxValue for both limits.
        neckJoint.breakForce = NeckIsBreakable? NeckBreakForce : float.MaxValue;
        neckJoint.breakTorque = NeckIsBreakable? NeckBreakTorque : float.MaxValue;
    }

    public bool NeckIsBroken()
    {
        return neckJoint == null;
    }

    /// <summary>
    /// Pose and velocities are copied before the ragdoll is made visible and dynamic, so it starts
    /// where the body was. The main body is then frozen by making it kinematic.
    /// </summary>
    public void SetRagdollMode( bool isRagdollMode )
    {
        if ( isRagdollMode )
        {
            // Copy the current pose to the ragdoll before enabling it
            CopyPoseToRagdoll();

            // Change which one we see
            Ragdoll.SetRagdollVisible( true );
            SetBodyVisible( false );

            Ragdoll.SetKinematic( false );
            MainRigidBody.isKinematic = true;

            // Find any other players we are holding a body part of
            List<BodyPart> myBodyParts = GetComponentsInChildren<BodyPart>().ToList();
            // Every other player whose grab is on this body has that grab moved to the ragdoll, so
            // they keep holding on.
            foreach ( Player p in FindObjectsOfType<Player>().Where( p => p != GetComponent<Player>() ) )
            {
                // Get the body part
                BodyPart bp = p.Body.GetGrabbedBodyPart();

                // Check if it is actually my own body part and not another player
                if ( bp != null && myBodyParts.Contains( bp ) )
                {
                    // If is my body part, transfer the grab joint to matching body part
                    if ( bp.PartType == BodyPartType.Tail )
                    {
                        // The ragdoll is looked up by the hips type for a tail, and by the same
                        // type for every other part.
                        p.Body.TransferGrabJointTo( Ragdoll.GetBodyPart( BodyPartType.Hips ).GetComponent<Rigidbody>() );
                    }
                    else // Match part types if they are not the tail
                    {
                        p.Body.TransferGrabJointTo( Ragdoll.GetBodyPart( bp.PartType ).GetComponent<Rigidbody>() );
                    }
                }
            }
        }
        else // Normal body mode
        {
            // Change which one we see
            Ragdoll.SetRagdollVisible( false );
            SetBodyVisible( true );

            // The main body's kinematic flag is not changed here; SetFrozen and the two-argument
            // overload set it.
            Ragdoll.SetKinematic( true );
        }
    }

    /// <summary>
    /// Same as the one-argument form, and with freezePlayer true it also makes the main body
    /// kinematic.
    /// </summary>
    public void SetRagdollMode( bool isRagdollMode, bool freezePlayer )
    {
        SetRagdollMode( isRagdollMode );

        if ( freezePlayer )
        {
            MainRigidBody.isKinematic = true;
        }
    }

    /// <summary>
    /// Moves this object and all its children to the named layer, which sets both rendering and
    /// physics for the body.
    /// </summary>
    public void SetBodyVisible( bool visible )
    {
        if ( visible )
        {
            gameObject.layer = LayerMask.NameToLayer( "Default" );
            foreach ( Transform t in GetComponentsInChildren<Transform>() )
            {
                t.gameObject.layer = LayerMask.NameToLayer( "Default" );
            }
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer( "HideFromPhysicsAndRender" );
            foreach ( Transform t in GetComponentsInChildren<Transform>() )
            {
                t.gameObject.layer = LayerMask.NameToLayer( "HideFromPhysicsAndRender" );
            }
        }
    }

    /// <summary>
    /// Copies world position and rotation, but local scale.
    /// </summary>
    private void CopyTransform( Transform copyFrom, Transform copyTo )
    {
        copyTo.position = copyFrom.position;
        copyTo.rotation = copyFrom.rotation;
        copyTo.localScale = copyFrom.localScale;
    }

    /// <summary>
    /// Does nothing when either rigidbody is null.
    /// </summary>
    private void CopyRigidbodyVelocities( Rigidbody copyFrom, Rigidbody copyTo )
    {
        if ( copyFrom != null && copyTo != null )
        {
            copyTo.velocity = copyFrom.velocity;
            copyTo.angularVelocity = copyFrom.angularVelocity;
        }
    }

    /// <summary>
    /// Transforms are copied for nine parts, but velocities only for the head and the chest.
    /// </summary>
    private void CopyPoseToRagdoll()
    {
        // Position
        CopyTransform( Chest.transform, Ragdoll.Chest.transform );
        CopyTransform( Head.transform, Ragdoll.Head.transform );
        CopyTransform( ArmUpper_L.transform, Ragdoll.ArmUpper_L.transform );
        CopyTransform( ArmUpper_R.transform, Ragdoll.ArmUpper_R.transform );
        CopyTransform( Hips.transform, Ragdoll.Hips.transform );
        CopyTransform( LegJoint_Thigh_L.transform, Ragdoll.Thigh_L.transform );
        CopyTransform( LegJoint_Thigh_R.transform, Ragdoll.Thigh_R.transform );
        CopyTransform( LegJoint_Shin_L.transform, Ragdoll.Shin_L.transform );
        CopyTransform( LegJoint_Shin_R.transform, Ragdoll.Shin_R.transform );

        // Velocity
        Ragdoll.SetLimbVelocities( BodyPartType.Head, Head.GetComponent<Rigidbody>().velocity, Head.GetComponent<Rigidbody>().angularVelocity );
        Ragdoll.SetLimbVelocities( BodyPartType.Chest, MainRigidBody.velocity, MainRigidBody.angularVelocity );
    }

    /// <summary>
    /// The arms are raised on every call, even if nothing is caught. A joint is made only when the
    /// checker reports contact and no grab joint exists, and it takes the first colliding object.
    /// </summary>
    public void ActivateGrab()
    {
        // Raise the hand
        ArmLower_L.transform.localEulerAngles = new Vector3( ArmLower_L.transform.localEulerAngles.x, ArmLower_L.transform.localEulerAngles.y, ArmUpper_L_UnGrabRot + ArmUpper_L_GrabRot );
        ArmLower_R.transform.localEulerAngles = new Vector3( ArmLower_R.transform.localEulerAngles.x, ArmLower_R.transform.localEulerAngles.y, ArmUpper_R_UnGrabRot + ArmUpper_R_GrabRot );

        // Attach the body part or ragdoll to the hand
        if ( GrabChecker.Collided && GrabJoint == null )
        {
            GrabbedCollider = GrabChecker.CollidingObjects.FirstOrDefault();
            if ( GrabbedCollider != null )
            {
                // Create the grab joint
                GrabJoint = MainRigidBody.gameObject.AddComponent<ConfigurableJoint>();
                GrabJoint.anchor = HandGrabPoint;
                GrabJoint.enableCollision = true;
                // The held collider stops colliding with both lower arms, so the hands do not push
                // against what they hold.
                Physics.IgnoreCollision( GrabbedCollider, ArmLower_L.GetComponent<Collider>(), true );
                Physics.IgnoreCollision( GrabbedCollider, ArmLower_R.GetComponent<Collider>(), true );

                // Lock the joint straight
                GrabJoint.xMotion = ConfigurableJointMotion.Locked;
                GrabJoint.yMotion = ConfigurableJointMotion.Locked;
                GrabJoint.zMotion = ConfigurableJointMotion.Locked;

                // Break the joint if something gets too heavy
                GrabJoint.breakForce = GrabJoint_BreakForce;
                GrabJoint.breakTorque = GrabJoint_BreakTorque;

                // Attach the hand to the body part
                if ( GrabbedCollider.attachedRigidbody != null )
                {
                    GrabJoint.connectedBody = GrabbedCollider.attachedRigidbody;
                }

                // If the object needs to know the player has grabbed it...

                IPlayerGrabbable obj = GrabbedCollider.GetComponentInChildren( typeof( IPlayerGrabbable ) ) as IPlayerGrabbable;
                if ( obj != null )
                {
                    obj.OnGrabbedByPlayer( GetComponent<Player>() );
                }

                PlayGrabSound( true );
            }
        }
    }

    /// <summary>
    /// Both cases play the same clip at the sound volume from settings; only the random pitch range
    /// differs.
    /// </summary>
    private void PlayGrabSound( bool grabOn )
    {
        float volume = SaveLoad.GetSettings_VolumeSound();
        if ( grabOn )
        {
            AudioSource_SoundEffects.pitch = UnityEngine.Random.Range( SE_Grab_On_PitchMin, SE_Grab_On_PitchMax );
            AudioSource_SoundEffects.PlayOneShot( SE_Grab, volume );
        }
        else
        {
            AudioSource_SoundEffects.pitch = UnityEngine.Random.Range( SE_Grab_Off_PitchMin, SE_Grab_Off_PitchMax );
            AudioSource_SoundEffects.PlayOneShot( SE_Grab, volume );
        }
    }

    /// <summary>
    /// Restores hand collisions, sends the release callback, clears the collider and lowers the
    /// arms. Then the joint is destroyed if there is one, which plays the release sound; with the
    /// collider already cleared, DestroyGrabJoint skips its collision restore.
    /// </summary>
    public void DeactivateGrab()
    {
        if ( GrabbedCollider != null )
        {
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_L.GetComponent<Collider>(), false );
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_R.GetComponent<Collider>(), false );

            IPlayerGrabbable obj = GrabbedCollider.GetComponentInChildren( typeof( IPlayerGrabbable ) ) as IPlayerGrabbable;
            if ( obj != null )
            {
                obj.OnReleasedByPlayer( GetComponent<Player>() );
            }

            GrabbedCollider = null;
        }

        ArmLower_L.transform.localEulerAngles = new Vector3( ArmLower_L.transform.localEulerAngles.x, ArmLower_L.transform.localEulerAngles.y, ArmUpper_L_UnGrabRot );
        ArmLower_R.transform.localEulerAngles = new Vector3( ArmLower_R.transform.localEulerAngles.x, ArmLower_R.transform.localEulerAngles.y, ArmUpper_R_UnGrabRot );

        if ( GrabJoint != null )
        {
            DestroyGrabJoint();
        }
    }

    /// <summary>
    /// Restores hand collisions and drops the joint and both fields, but sends no release callback.
    /// Unity destroys the component at the end of the frame, while the field is cleared at once.
    /// </summary>
    public void DestroyGrabJoint()
    {
        if ( GrabbedCollider != null )
        {
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_L.GetComponent<Collider>(), false );
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_R.GetComponent<Collider>(), false );
        }

        Destroy( GrabJoint );
        GrabJoint = null;
        GrabbedCollider = null;

        PlayGrabSound( false );
    }

    public void SetFrozen( bool isFrozen )
    {
        MainRigidBody.isKinematic = isFrozen;
    }

    void Start()
    {
        // Read before any grab changes the arms, so these are the rest angles.
        ArmUpper_L_UnGrabRot = ArmLower_L.transform.localEulerAngles.z;
        ArmUpper_R_UnGrabRot = ArmLower_R.transform.localEulerAngles.z;

        MainRigidBody = GetComponent<Rigidbody>();

        SetRagdollMode( false );
        SetCrouched( true );
    }

    void Update()
    {
        TimeSinceCrouchStart += Time.deltaTime;
    }

    /// <summary>
    /// Every physics step sets the neck's break torque: the lower value while the head is held, the
    /// normal one otherwise, and float.MaxValue when the neck is unbreakable.
    /// </summary>
    private void FixedUpdate()
    {
        // if neck breakable
        if ( NeckIsBreakable )
        {
            if ( neckJoint != null )
            {
                // If head is being grabbed
                if ( Head.GrabbedByPlayers.Count() > 0 )
                {
                    neckJoint.breakTorque = NeckBreakTorque_HeadGrabbed;
                }
                else
                {
                    neckJoint.breakTorque = NeckBreakTorque;
                }
            }
        }
        else // The neck is immortal
        {
            neckJoint.breakTorque = float.MaxValue;
        }
    }

    /// <summary>
    /// Returns the collider of the first child BodyPart with the matching type.
    /// </summary>
    public Collider GetBodyPart( BodyPartType tag )
    {
        return GetComponentsInChildren<BodyPart>().Where( b => b.PartType == tag ).FirstOrDefault().GetComponent<Collider>();
    }

    public BodyPart GetGrabbedBodyPart()
    {
        if ( GrabbedCollider != null )
        {
            return GrabbedCollider.GetComponent<BodyPart>();
        }
        return null;
    }

    /// <summary>
    /// Searches from the root of the held collider's hierarchy, so any part of another player leads
    /// to that Player.
    /// </summary>
    public Player GetGrabbedPlayer()
    {
        if ( GrabbedCollider != null )
        {
            return GrabbedCollider.transform.root.GetComponentInChildren<Player>();
        }
        return null;
    }

    public PlayerRagdoll GetGrabbedPlayerRagdoll()
    {
        if ( GrabbedCollider != null )
        {
            return GrabbedCollider.transform.root.GetComponentInChildren<PlayerRagdoll>();
        }
        return null;
    }

    /// <summary>
    /// Reads through the joint, so it is null when the held collider had no rigidbody.
    /// </summary>
    public Rigidbody GetGrabbedRigidbody()
    {
        if ( GrabJoint != null )
        {
            return GrabJoint.connectedBody;
        }
        return null;
    }

    public bool IsGrabbingSomething()
    {
        return GrabJoint != null;
    }

    /// <summary>
    /// Keeps the same joint, anchor and break limits and only changes what it connects to. The old
    /// object gets its collisions and release callback, the new one is set up as in ActivateGrab.
    /// Does nothing without a joint.
    /// </summary>
    public void TransferGrabJointTo( Rigidbody newConnectedBody )
    {
        if ( GrabJoint != null )
        {
            // The old part is released as DeactivateGrab does and the new one grabbed as
            // ActivateGrab does: hand collisions and the grab callbacks follow the grab.
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_L.GetComponent<Collider>(), false );
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_R.GetComponent<Collider>(), false );
            IPlayerGrabbable obj = GrabbedCollider.GetComponentInChildren( typeof( IPlayerGrabbable ) ) as IPlayerGrabbable;
            if ( obj != null )
            {
                obj.OnReleasedByPlayer( GetComponent<Player>() );
            }

            GrabJoint.connectedBody = newConnectedBody;
            // The new collider is taken from the new rigidbody's own object.
            GrabbedCollider = newConnectedBody.GetComponent<Collider>();
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_L.GetComponent<Collider>(), true );
            Physics.IgnoreCollision( GrabbedCollider, ArmLower_R.GetComponent<Collider>(), true );
            obj = GrabbedCollider.GetComponentInChildren( typeof( IPlayerGrabbable ) ) as IPlayerGrabbable;
            if ( obj != null )
            {
                obj.OnGrabbedByPlayer( GetComponent<Player>() );
            }
        }
    }

    /// <summary>
    /// Rebuilds the neck at once so the new break limits apply; this also snaps the head back to
    /// its default pose.
    /// </summary>
    public void SetNeckBreakable( bool breakable )
    {
        NeckIsBreakable = breakable;
        ResetNeck();
    }

    public bool GetNeckIsBreakable()
    {
        return NeckIsBreakable;
    }
}
