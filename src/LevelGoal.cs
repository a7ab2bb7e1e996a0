using FMODUnity;
using MovementEffects;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Omni Object which triggers the level end
/// </summary>
public class LevelGoal : MonoBehaviour, ILevelRestartable
{
    //--- Serialized
    #region Rotation/Movement
    [Header("Rotation/Movement")]
    [SerializeField]
    private Vector3 IdleRotationRate = new Vector3(-150, 70, -200);

    /// <summary>
    /// How fast the model will spin when the level goal is grabbed
    /// </summary>
    [SerializeField]
    private float EndGoalRotationSpeedUpRate = 5;

    /// <summary>
    /// Rotation amount that is applied to the player as they are sucked in
    /// </summary>
    [SerializeField]
    private Vector3 PlayerSuckInTorque;

    /// <summary>
    /// Target the player will be lerped toward as they are sucked in (should be the model's center)
    /// </summary>
    [SerializeField]
    private Transform PlayerLerpEndTarget;

    /// <summary>
    /// Scale of the swirl vs. time as it ends its animation
    /// </summary>
    [SerializeField]
    private AnimationCurve EndTimeVsWormholeScale;

    /// <summary>
    /// How the player begins shrinking vs. time after the do the swallow animation
    /// </summary>
    [SerializeField]
    private AnimationCurve RagdollSuckInTimeVsRagdollScale;
    #endregion

    #region Model
    [Header("Model")]

    /// <summary>
    /// Ship wormhole object parent
    /// </summary>
    [SerializeField]
    private GameObject Model;

    /// <summary>
    /// Scale of the wormhole object X over time
    /// </summary>
    [SerializeField]
    private AnimationCurve TimeVsScaleX;

    /// <summary>
    /// Scale of the wormhole object Y over time
    /// </summary>
    [SerializeField]
    private AnimationCurve TimeVsScaleY;

    //Scale timer
    private float scaleElapsed = 0;

    /// <summary>
    /// Period of one wave cycle for animating the model
    /// </summary>
    [SerializeField]
    private float ScalePeriod = 1;
    #endregion

    #region Light
    [Header("Light")]

    /// <summary>
    /// Reference tos cene's ambient light
    /// </summary>
    [SerializeField]
    private Light LightAmbient;
    [SerializeField]
    private AnimationCurve WHL_TimeVsIntensity;

    /// <summary>
    /// Light swirls play while a player is sucked in
    /// </summary>
    [SerializeField]
    private Light Light_SuckIn;
    [SerializeField]
    private AnimationCurve LightSuckIn_TimeVsIntensity;

    //Elapsed variables
    private float WHL_Elapsed = 0;

    /// <summary>
    /// One cycle period for the wormhole light
    /// </summary>
    [Range(0.01f, 30.0f)]
    [SerializeField]
    private float WHL_Period = 1;
    #endregion

    #region Effects
    [Header("Effects")]

    /// <summary>
    /// Burst one off this particle effect for when a player is sucked in
    /// </summary>
    [SerializeField]
    private EllipsoidParticleEmitter WormholeParticles;

    /// <summary>
    /// Particles which are stopped when the wormhole closes
    /// </summary>
    [SerializeField]
    private ParticleSystem EndParticles;

    /// <summary>
    /// Burst one off this particle effect for when a player is sucked in
    /// </summary>
    [SerializeField]
    private ParticleSystem FinaleParticles;

    /// <summary>
    /// Number of particles to emit with the finae burst
    /// </summary>
    [SerializeField]
    private int BurstParticlesOnSuckIn = 50;

    /// <summary>
    /// How long the finale buirst particles last before their colors are altered in effect
    /// </summary>
    [SerializeField]
    private float ParticleFinaleTime = 1.75f;

    /// <summary>
    /// Number of particles to emit each frame while a player is sucked in
    /// </summary>
    [SerializeField]
    private int WormholeParticlesDuringSuckIn = 2;

    [HideInInspector]
    public List<Player> CapturedPlayers = new List<Player>();

    private List<PlayerRagdoll> CapturedRagdolls = new List<PlayerRagdoll>();
    #endregion

    #region Sound
    [Header("Sound")]

    [EventRef]
    [SerializeField]
    private string EventPath_SE_Wormhole;

    /*** SE Curves ***/
    [SerializeField]
    private float MasterVolume = 0.75f;
    private StudioEventEmitter audioEmitter;

    //Curves which control the sound designed parameters on the object
    [SerializeField]
    private AnimationCurve DistanceVsPitch;

    //Ineffective ending curve designed to eventually affect the ending sound vs. time
    [SerializeField]
    private AnimationCurve EndTimeVsVolume;
    [SerializeField]
    private AnimationCurve EndTimeVsEndParam;
    #endregion

    /// <summary>
    /// Set by CloseWormhole and cleared only by OnLevelRestart; while true, Update stops the idle
    /// scale, spin and ambient light animation so the end animation owns them.
    /// </summary>
    private bool wormholeClosed = false;
    /// <summary>
    /// When set, the running CurveSoundParameter loop clears it, resets the emitter and exits on
    /// its next frame; the loop also clears it when it starts.
    /// </summary>
    private bool interruptSoundParameterCurving = false;
    /// <summary>
    /// One flag is shared by every suck-in, light and end coroutine. Each coroutine clears it on
    /// start, so starting any new one also un-cancels the others still running.
    /// </summary>
    private bool interruptAnimations = false;

    public static LevelGoal Instance
    {
        get
        {
            // The scene lookup runs only while the cached reference is null. With several goals in
            // a scene, this returns whichever one Unity finds first.
            if (_instance == null)
            {
                _instance = (LevelGoal)FindObjectOfType(typeof(LevelGoal));
            }
            return _instance;
        }
    }
    private static LevelGoal _instance;

    public void OnLevelRestart()
    {
        // Stops the suck-in and end coroutines at their next loop check. Those coroutines skip
        // their final hide or lock steps when they exit this way.
        interruptAnimations = true;
        wormholeClosed = false;

        //Reset Animations
        Model.transform.parent.localScale = Vector3.one;
        // Restores the model's resting orientation, since the idle spin and end spin both
        // accumulate rotation every frame.
        Model.transform.localEulerAngles = new Vector3(0, 180, 0);
        this.GetComponent<Collider>().enabled = true;
        WormholeParticles.emit = true;
        EndParticles.enableEmission = true;
        // The end particles are made to emit again but kept inactive until something outside this
        // file activates them.
        EndParticles.gameObject.SetActive(false);
        Light_SuckIn.enabled = false;
        LightAmbient.enabled = true;

        //Reset sound objects
        audioEmitter = this.GetComponent<StudioEventEmitter>();
        // Only stops a CurveSoundParameter loop that is already running. If none is running, the
        // flag stays set until the next one starts and clears it.
        interruptSoundParameterCurving = true;
        ResetAudioEmitter();

        // New lists replace the old ones, so a player or ragdoll captured before the restart can
        // be captured and awarded again.
        CapturedPlayers = new List<Player>();
        CapturedRagdolls = new List<PlayerRagdoll>();
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        audioEmitter = this.GetComponent<StudioEventEmitter>();

        //Set Volume to that of the sound level
        audioEmitter.Params[2].Value = PlayerPrefs.GetFloat("soundvolume") * MasterVolume;
        // Params[2] is assumed to be the volume parameter. This reads it by position rather than
        // by name, as ResetAudioEmitter does.
        audioEmitter.Play();
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        if (!wormholeClosed)
        {
            //Animate the size of the wormhole
            WHL_Elapsed += Time.deltaTime;
            // Wraps the timer to zero instead of subtracting the period, so the leftover time of
            // that frame is dropped. With a 1s period, 1.02s becomes 0, not 0.02.
            if (WHL_Elapsed >= WHL_Period)
            {
                WHL_Elapsed = 0;
            }

            // The curve is read at a normalised 0–1 time, so its keys should span 0 to 1 whatever
            // WHL_Period is.
            LightAmbient.intensity = WHL_TimeVsIntensity.Evaluate(WHL_Elapsed / WHL_Period);

            scaleElapsed += Time.deltaTime;
            if (this.scaleElapsed >= ScalePeriod)
            {
                scaleElapsed = 0;
            }

            //Get scale and set
            float newScaleX = TimeVsScaleX.Evaluate(scaleElapsed / ScalePeriod);
            float newScaleY = TimeVsScaleY.Evaluate(scaleElapsed / ScalePeriod);

            Model.transform.localScale = new Vector3(newScaleX, newScaleY, Model.transform.localScale.z);

            // Multiplying on the right spins the model around its own local axes. The rate is in
            // degrees per second, scaled per frame.
            Model.transform.rotation *= Quaternion.Euler(IdleRotationRate * Time.deltaTime);
        }
    }

    
    /// <summary>
    /// When a player collides with the level goal
    /// </summary>
    /// <param name="col"></param>
    void OnTriggerEnter(Collider col)
    {
        Rigidbody rb = col.attachedRigidbody;
        if (rb != null)
        {
            //Proceed with player specific effects if the object was a player
            Player player = rb.GetComponent<Player>();
            if (player != null)
            {
                // Nothing stops the same player being added twice if the trigger fires again
                // before the ragdoll switch removes the player's collider from it.
                CapturedPlayers.Add(player); //Add player to captured list

                //Play "suck in" effect
                DoSuckPlayerIn(player);

                //Set player is untrackabale by the camera, if not the last player to make it to the level end
                List<Player> uncapturedPlayers = GetUncapturedLivingPlayersInWorld();
                // Only the last player to reach the goal stays tracked by the camera, because by
                // then the count of living, uncaptured players is zero. Others stop being tracked
                // 1.5s later.
                if (uncapturedPlayers.Count > 0) {
                    player.SetCameraTrackableAfterTime(false, 1.5f);
                }

                //Release carrot, and suck it in as well if a player is holding one
                Collider grabbedObject = player.Body.GrabbedCollider;
                if (grabbedObject != null)
                {
                    Rigidbody grabRB = grabbedObject.GetComponent<Rigidbody>();
                    // This reads GrabbedCollider a second time; the earlier grabbedObject is the
                    // same collider.
                    if (player.Body.GrabbedCollider.GetComponent<Rigidbody>() != null)
                    {
                        //Proceed with carrot specific effects if the object was a carrot
                        Carrot carrot = grabRB.GetComponent<Carrot>();
                        if (carrot != null && !carrot.CapturedByWormhole)
                        {
                            carrot.CapturedByWormhole = true;
                            Timing.RunCoroutine(_SuckCarrotIn(carrot).CancelWith(this.gameObject));
                        }
                    }
                }
                // Releases the grab even when no carrot was held, so nothing stays attached to the
                // player during the suck-in.
                player.Body.DeactivateGrab();

                //Tell the campaign game manager a player reached the level end
                CampaignGameManager gm = CampaignGameManager.Instance;
                if (gm != null)
                {
                    gm.InformOfPlayerReachingGoal();
                }
            }

            //Get attached ragdoll is the player died
            PlayerRagdoll ragdoll = col.transform.root.GetComponentInChildren<PlayerRagdoll>();
            // The Contains check stops a ragdoll with several colliders from starting one suck-in
            // per collider.
            if (ragdoll != null && !CapturedRagdolls.Contains(ragdoll))
            {
                DoSuckRagdollIn(ragdoll);
                CapturedRagdolls.Add(ragdoll);
            }

            //Proceed with carrot specific effects if the object was a carrot
            Carrot c = rb.GetComponent<Carrot>();
            // This also catches a loose carrot touching the goal; a carrot already captured, held or
            // loose, is not sucked in or awarded again.
            if (c != null && !c.CapturedByWormhole)
            {
                c.CapturedByWormhole = true;
                Timing.RunCoroutine(_SuckCarrotIn(c).CancelWith(this.gameObject));
            }
        }
    }
    
    /// <summary>
    /// Return list of players still playing which have not made it to the end
    /// </summary>
    /// <returns></returns>
    List<Player> GetUncapturedLivingPlayersInWorld() {
        List<Player> retList = new List<Player>();
        List<Player> allCapturedPlayers = new List<Player>();
        // Captures are merged from every goal in the scene, so a player who has reached any goal
        // counts as finished.
        foreach (LevelGoal levelGoal in GameObject.FindObjectsOfType<LevelGoal>()) {
            foreach (Player player in levelGoal.CapturedPlayers) {
                allCapturedPlayers.Add(player);
            }
        }

        //Find players who are alive which are not contained in the other list
        List<Player> allLivingPlayers = GameObject.FindObjectsOfType<Player>().Where(p => p.Alive == true).ToList();
        foreach (Player livingPlayer in allLivingPlayers) {
            if (!allCapturedPlayers.Contains(livingPlayer)) {
                retList.Add(livingPlayer);
            }
        }

        return retList;
    }


    /// <summary>
    /// Close the wormhole
    /// </summary>
    public void CloseWormhole()
    {
        if (!wormholeClosed)
        {
            wormholeClosed = true;
            // Disabling the trigger stops any new captures once the goal starts closing.
            this.GetComponent<Collider>().enabled = false;

            DoEndAnimation();

            // This drives the FMOD "End" parameter along its curve while the model shrinks.
            Timing.RunCoroutine(CurveSoundParameter("End", EndTimeVsEndParam).CancelWith(this.gameObject));
        }
    }

    #region Animation Effects
    /// <summary>
    /// Suck in the eliminated player's ragdoll
    /// </summary>
    /// <param name="ragdoll"></param>
    void DoSuckRagdollIn(PlayerRagdoll ragdoll)
    {
        Timing.RunCoroutine(_SuckRagdollIn(ragdoll).CancelWith(this.gameObject));
        DoLightingEffect_SuckInPlayer();
    }

    /// <summary>
    /// If the player wasn't killed before reaching the level goal, suck them into it
    /// </summary>
    /// <param name="player"></param>
    void DoSuckPlayerIn(Player player)
    {
        player.Body.SetRagdollMode(true);
        Timing.RunCoroutine(_SuckRagdollIn(player.Body.Ragdoll).CancelWith(this.gameObject));
    }

    /// <summary>
    /// Add light to the wormhole when a player is sucked in
    /// </summary>
    void DoLightingEffect_SuckInPlayer()
    {
        Timing.RunCoroutine(_LightingEffect_SuckInPlayer().CancelWith(this.gameObject));
    }

    /// <summary>
    /// Play end animation when a level has been completed
    /// </summary>
    void DoEndAnimation()
    {
        Timing.RunCoroutine(_EndAnimation().CancelWith(this.gameObject));
    }

    /// <summary>
    /// Suck ragdoll into a wormhole
    /// </summary>
    /// <param name="ragdoll"></param>
    /// <returns></returns>
    IEnumerator<float> _SuckRagdollIn(PlayerRagdoll ragdoll)
    {
        interruptAnimations = false;

        // One burst fires per suck-in, added to the per-frame wormhole particles below.
        FinaleParticles.Emit(BurstParticlesOnSuckIn);

        //Unlock lock into a certain Z position
        ragdoll.LockZPosition = false;

        //Determine duration
        Vector3 ragdollLerpStartPos = ragdoll.transform.position;
        // Duration is the time of the curve's last key. The scale curve is evaluated in seconds,
        // not normalised, so its time range sets how long the pull lasts.
        float duration = RagdollSuckInTimeVsRagdollScale.Duration();
        float elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;

            WormholeParticles.Emit(WormholeParticlesDuringSuckIn);

            //Update ragdoll scale, position and torque
            ragdoll.transform.localScale = Vector3.one * RagdollSuckInTimeVsRagdollScale.Evaluate(elapsed);
            // Position moves in a straight line from where the ragdoll entered to the model
            // centre, clamped so it never overshoots.
            ragdoll.transform.position = Vector3.Lerp(ragdollLerpStartPos, PlayerLerpEndTarget.position, Mathf.Clamp01(elapsed / duration));

            ragdoll.MainRigidBody.AddTorque(PlayerSuckInTorque * Time.deltaTime);

            yield return Timing.WaitForOneFrame;
        } while (elapsed / duration < 1 && !interruptAnimations);
            
        // When interrupted by a restart, the ragdoll keeps its current scale and its Z position
        // stays unlocked.
        if (!interruptAnimations)
        {
            //Reset ragdoll visibility and scale
            ragdoll.SetRagdollVisible(false);
            ragdoll.ResetScale();
            ragdoll.LockZPosition = true;
        }
    }

    /// <summary>
    /// Suck carrot into a wormhole
    /// </summary>
    /// <param name="carrot"></param>
    /// <returns></returns>
    IEnumerator<float> _SuckCarrotIn(Carrot carrot)
    {
        interruptAnimations = false;

        CampaignGameManager gm = CampaignGameManager.Instance;

        //Let the campaign game manager know that this should award a hidden token
        if (gm != null)
        {
            // Each carrot entering the goal awards one hidden token.
            CampaignGameManager.Instance.AwardHiddenToken();
        }

        //Do particles from the carrot itself
        carrot.DoCarrotParticles();

        //Set the carrot uncollidable
        carrot.SetCollidable(false);

        //Determine duration
        Vector3 carrotLerpStartPos = carrot.transform.position;
        // Carrots reuse the ragdoll scale curve, so both take the same time to shrink.
        float duration = RagdollSuckInTimeVsRagdollScale.Duration();
        float elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;

            WormholeParticles.Emit(WormholeParticlesDuringSuckIn);

            carrot.transform.localScale = Vector3.one * RagdollSuckInTimeVsRagdollScale.Evaluate(elapsed);
            carrot.transform.position = Vector3.Lerp(carrotLerpStartPos, PlayerLerpEndTarget.position, Mathf.Clamp01(elapsed / duration));
            carrot.rb.AddTorque(PlayerSuckInTorque * Time.deltaTime);

            yield return Timing.WaitForOneFrame;
        } while (elapsed / duration < 1 && !interruptAnimations);
            
        if (!interruptAnimations)
        {
            carrot.SetHidden(true);
        }
    }

    /// <summary>
    /// Animate the ambient light intensity of the wormhole while a player is sucked in
    /// </summary>
    /// <returns></returns>
    IEnumerator<float> _LightingEffect_SuckInPlayer()
    {
        interruptAnimations = false;

        //Get duration
        Light_SuckIn.enabled = true;
        float duration = LightSuckIn_TimeVsIntensity.Duration();
        float elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;

            //Override the normal intensity
            LightAmbient.intensity = LightSuckIn_TimeVsIntensity.Evaluate(elapsed);
            yield return Timing.WaitForOneFrame;
        } while (elapsed / duration < 1 && !interruptAnimations);
            
        //Turn off when finished
        Light_SuckIn.enabled = false;
    }

    /// <summary>
    /// Play model sequence for when the level is ended
    /// </summary>
    /// <returns></returns>
    IEnumerator<float> _EndAnimation()
    {
        interruptAnimations = false;
        Vector3 RotationRate = Vector3.zero;

        //Get duration
        float duration = EndTimeVsWormholeScale.Duration();
        float elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;

            // Spin speed grows linearly: at a rate of 5, the speed after 2s is 10°/s about local
            // Z.
            RotationRate += new Vector3(0, 0, EndGoalRotationSpeedUpRate) * Time.deltaTime;

            //*** Animate swirl rotation
            Model.transform.rotation *= Quaternion.Euler(RotationRate * Time.deltaTime);

            //*** Shrink swirls
            Model.transform.parent.localScale = Vector3.one * EndTimeVsWormholeScale.Evaluate(elapsed);

            //Light Swirls
            Light_SuckIn.intensity = LightSuckIn_TimeVsIntensity.Evaluate(elapsed);
            yield return Timing.WaitForOneFrame;
        } while (elapsed / duration < 1 && !interruptAnimations);
            
        //Final reset of the light animations and effects
        // Skipped when a restart interrupted the animation, since OnLevelRestart has already
        // re-enabled them.
        if (!interruptAnimations)
        {
            WormholeParticles.emit = false;
            EndParticles.enableEmission = false;
            Light_SuckIn.enabled = false;
            LightAmbient.enabled = false;
        }
    }
    #endregion

    /*** Sound - effects ***/
    #region Sound

    /// <summary>
    /// Curve an FMOD sound parameter based off an animation curve
    /// </summary>
    /// <param name="paramName"></param>
    /// <param name="curve"></param>
    /// <returns></returns>
    IEnumerator<float> CurveSoundParameter(string paramName, AnimationCurve curve)
    {
        interruptSoundParameterCurving = false;
        float duration = curve.Duration();
        float elapsed = 0;

        do
        {
            //Update sound parameter
            elapsed += Time.deltaTime;
            // Curve time is in seconds. The loop stops when elapsed reaches the curve's last key
            // time.
            audioEmitter.SetParameter(paramName, curve.Evaluate(elapsed));

            //If the sound emitter has been interrupted and must be reset, exit this coroutine instantly
            if (interruptSoundParameterCurving)
            {
                interruptSoundParameterCurving = false;
                ResetAudioEmitter();
                break;
            }
            yield return Timing.WaitForOneFrame;
        } while (elapsed / duration < 1);
    }
    #endregion
    void OnDestroy()
    {
        audioEmitter.Stop();
    }

    void ResetAudioEmitter()
    {
        audioEmitter.Stop();
        // The same volume as at Start: the saved setting times MasterVolume.
        audioEmitter.SetParameter("Volume", PlayerPrefs.GetFloat("soundvolume") * MasterVolume);
        audioEmitter.SetParameter("Parameter 1", 0);
        audioEmitter.SetParameter("End", 0);
        audioEmitter.Play();
    }
}
