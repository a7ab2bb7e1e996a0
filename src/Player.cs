/*
 * Drives one player character in Unity. Update reads PlayerInput for roll, jump, grab and item
 * activation, and stores a roll amount and a jump request; FixedUpdate then applies these as
 * torque and an impulse on the body's main rigidbody. Harm arrives through InflictBleeding, which
 * is gated by an invincibility window and by bleed and scream cooldowns, and through Kill, which
 * ragdolls the body, moves wearables onto the ragdoll, notifies whichever game manager exists and
 * sends an analytics event. Per-frame effects are driven by timers shared with the jump and water
 * state. The PlayerIndex setter creates the input object that Update and OnRespawn read.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using MovementEffects;

public class Player : MonoBehaviour
{
	[HideInInspector]
	public PlayerBody Body;

	/* MOVEMENT */

	[Header("Movement")]

	[SerializeField] private float RollTorqueCrouching = 30f;
	/// <summary>
	/// Used when the body is not crouched; with the defaults, crouching rolls faster (30 against
	/// 20).
	/// </summary>
	[SerializeField]
	private float RollTorqueStanding = 20f;
	[SerializeField]
	private float JumpForce = 4.5f;
	/// <summary>
	/// A jump is only requested once JumpCooldownElapsed is strictly greater than this. The same
	/// elapsed timer also drives the trail and squash curves.
	/// </summary>
	[SerializeField]
	private float JumpCooldownTime = 0.2f;
	/// <summary>
	/// A jump succeeds when this reports a collision, and its first colliding object is the one
	/// that gets kicked.
	/// </summary>
	[SerializeField]
	private CollisionChecker GroundChecker;
	/// <summary>
	/// Set from outside through SetWaterState_Feet; it lets a jump succeed without ground contact.
	/// </summary>
	private bool feetAreInWater;
	/// <summary>
	/// Set through SetWaterState_Head; while true, the drowning timer runs and bubbles are emitted.
	/// </summary>
	private bool headIsInWater;
	/// <summary>
	/// Cleared by Kill and set again only by OnRespawn. While false, Update ignores input, and Kill
	/// does nothing.
	/// </summary>
	public bool Alive = true;
	public bool IsCameraTrackable = true;

	/* == INPUT == */
	public PlayerInput input;

	/* MODELS */

	[Header("Models")]
	[SerializeField]
	private SkinnedMeshRenderer model_Body;
	[SerializeField]
	private MeshRenderer modelEar_R;
	[SerializeField]
	private MeshRenderer modelEar_L;

	/* AUDIO */
	[Header("Audio")]
	[SerializeField] private AudioSource AudioSource_SoundEffects;
	[SerializeField]
	private AudioSource AudioSource_Voice;
	[SerializeField]
	private AudioClip SE_Jump;
	[SerializeField]
	private float MinJumpPitch = 1.05f;
	[SerializeField]
	private float MaxJumpPitch = 1.1f;
	[SerializeField]
	private AudioClip SE_JumpFail;
	[SerializeField]
	private float MinJumpFailPitch = 1.05f;
	[SerializeField]
	private float MaxJumpFailPitch = 1.1f;
	[SerializeField]
	private AudioClip SE_Death;
	[SerializeField]
	private AudioClip SE_Collision;
	[SerializeField]
	private AudioClip SE_BoneBreak_Neck;
	[SerializeField]
	private List<AudioClip> V_JumpFail;
	[SerializeField]
	private List<AudioClip> V_JumpSuccess;
	[SerializeField]
	private List<AudioClip> V_Impact;
	[SerializeField]
	private List<AudioClip> V_ScreamShort;
	[SerializeField]
	private List<AudioClip> V_ScreamLong;
	[SerializeField]
	private List<AudioClip> V_ImpaleNonLethal;
	[SerializeField]
	private List<AudioClip> V_ImpaleLethal;
	[SerializeField]
	private float MinVoicePitch = 1.05f;
	[SerializeField]
	private float MaxVoicePitch = 1.1f;

	/// <summary>
	/// DoVoiceVolumeCurve plays this over its own duration when a long scream starts, scaled by the
	/// sound volume setting.
	/// </summary>
	[SerializeField] private AnimationCurve LongScreamVolumeFalloff;
	/// <summary>
	/// Maps a collision's relative speed to the volume of the collision one-shot.
	/// </summary>
	[SerializeField]
	private AnimationCurve CollisionSpeedVsVolume;

	/* TIMERS */
	private float invincibilityTimeElapsed = 0f;
	[SerializeField]
	private float MinTimeBetweenScreams = 3f;
	/// <summary>
	/// Counts up every frame. InflictBleeding only plays a voice once this reaches
	/// MinTimeBetweenScreams.
	/// </summary>
	private float screamTimerElapsed = 0f;
	[SerializeField]
	private float ScreamPitchMin = .9f;
	[SerializeField]
	private float ScreamPitchMax = 1.1f;
	[SerializeField]
	private float ScreamVolume = 0.8f;

	/* EFFECTS */

	[Header("Effects")]
	[SerializeField] private Projector shadowProjector;
	[SerializeField]
	private float ShadowOffset;
	[SerializeField]
	private TrailRenderer JumpTrail;
	[SerializeField]
	private AnimationCurve TimeAfterJumpVsJumpTrailLength;
	[SerializeField]
	private ParticleSystem JumpParticles;
	[SerializeField]
	private AnimationCurve TimeAfterJumpVsYScale;
	[SerializeField]
	private GameObject BubblePrefab;
	[SerializeField]
	private float BubbleMinSize = 1f;
	[SerializeField]
	private float BubbleMaxSize = 1f;
	/// <summary>
	/// Start reads this curve's duration into drownDeathTime, so the curve's length is also how
	/// long the head can stay underwater before Kill.
	/// </summary>
	[SerializeField]
	private AnimationCurve DrownTimeVsBubbleEmitRate;
	private float drownElapsed;
	private float drownDeathTime;

	/* BLOOD */
	private float timeSinceLastBleed;
	[SerializeField]
	private float MinTimeBetweenBleeds = .1f;
	/// <summary>
	/// At or above this relative collision speed, the impact voice plays; the collision handler
	/// causes no bleeding itself.
	/// </summary>
	[SerializeField]
	private float ImpactSpeedThreshold = 8f;
	[SerializeField]
	private int EmissionPerImpact = 10;
	[Header("Blood")]
	[SerializeField]
	private EllipsoidParticleEmitter BloodEmitter;

	/// <summary>
	/// Grows every frame in UpdateEffects and is zeroed by a successful Jump, so it measures time
	/// since the last jump.
	/// </summary>
	private float JumpCooldownElapsed = 0f;

	/* GRAB STAMINA */
	[Header("Grab Stamina")]
	public bool GrabStaminaEnabled = false;
	[SerializeField]
	private float GrabStaminaPoints = 1000f;
	[SerializeField]
	private float GrabStaminaPointsMax = 1000f;
	[SerializeField]
	private float GrabStaminaRecoveryRate = 250f;
	[SerializeField]
	private float GrabStamina_MinForceToDeplete = 15f;
	/// <summary>
	/// For example, a joint force of 20 with a fixed step of 0.02 and this at 5 removes 2 points
	/// per step, so 1000 points last 500 steps, or 10 seconds.
	/// </summary>
	[SerializeField]
	private float GrabStaminaDepletionMultiplier = 5f;
	/// <summary>
	/// After stamina runs out, grabbing is blocked until Update has counted regrabCooldownElapsed
	/// up to this.
	/// </summary>
	[SerializeField]
	private float RegrabCooldown = 0.2f;
	private float regrabCooldownElapsed;
	private bool regrabCoolingDown = false;
	[SerializeField]
	private ParticleSystem GrabStaminaParticles;
	[SerializeField]
	private AnimationCurve GrabStaminaPoints_Vs_ParticleEmissionRate;

	/* DEBUG */
	[Header("Debug")]
	[SerializeField] private bool Debug_ActivateGrab = false;
	[SerializeField]
	private bool DebugCollision = false;
	[SerializeField] private bool Debug_KillImmediately = false;
	RaycastHit hit;
	Ray ray;
	float soundEffectsVolume;
	bool interruptCameraTrackableSetting = false;
	/// <summary>
	/// Length in seconds of the protection window after a respawn.
	/// </summary>
	float invincibilityTime = 0.3f;
	private int playerIndex;

	/// <summary>
	/// Applies the saved sound volume to both audio sources before any sound can play.
	/// </summary>
	private void Awake()
	{
		Body = GetComponent<PlayerBody>();
		float volume = SaveLoad.GetSettings_VolumeSound();
		AudioSource_SoundEffects.volume = volume;
		AudioSource_Voice.volume = volume;
	}

	// Use this for initialization
	void Start()
	{
		GameManager gameManager = FindObjectOfType<GameManager>();
		if (gameManager != null)
			gameManager.RegisterNewPlayer(this);
		// Caches the drowning limit as the duration of the bubble curve.
		drownDeathTime = DrownTimeVsBubbleEmitRate.Duration();
		soundEffectsVolume = PlayerPrefs.GetFloat("soundvolume");
	}

	public int PlayerIndex
	{
		get => playerIndex;
		set
		{
			playerIndex = value;
			// Each assignment replaces the input object with a new one bound to the new index.
			input = new PlayerInput(playerIndex);
		}
	}


	/* RESPAWING AND KILLING */

	public void OnRespawn()
	{
		SetColor(PlayerColors.GetPlayerColor(PlayerIndex));
		IsCameraTrackable = true;
		// A CameraTrackableAfterTime coroutine still waiting from the last death sees this flag,
		// stops, and skips its assignment, so the new life stays trackable.
		interruptCameraTrackableSetting = true;

		BloodEmitter.ClearParticles();
		// Starting the cooldowns at their limits lets the first bleed and scream of a life happen
		// at once.
		timeSinceLastBleed = MinTimeBetweenBleeds;
		screamTimerElapsed = MinTimeBetweenScreams;
		// The invincibility timer starts over instead, so every life begins protected.
		invincibilityTimeElapsed = 0f;

		Alive = true;
		input.ResetInput();
		Body.OnRespawn();

		// Any pending regrab cooldown then ends on the next Update, because the elapsed value
		// already meets RegrabCooldown.
		regrabCooldownElapsed = RegrabCooldown;
		GrabStaminaPoints = GrabStaminaPointsMax;

		foreach (var item in GetComponentsInChildren<ItemWearable>())
		{
			Destroy(item.gameObject);
		}

		// Kill moves wearables onto the ragdoll, so both the player and the ragdoll are cleared.
		foreach (var item in Body.Ragdoll.GetComponentsInChildren<ItemWearable>())
		{
			Destroy(item.gameObject);
		}
	}

	/* UPDATES AND CONTROLLS */

	void FixedUpdate()
	{
		// rollAmount is the last value Update read. Inside FixedUpdate, Time.deltaTime is the
		// fixed step. The jump request is consumed once.
		DoRoll(rollAmount);
		if (doJump)
		{
			doJump = false;
			Jump();
		}
		if (GrabStaminaEnabled)//GRAB STAMINA
		{
			if (Body.GrabJoint != null)
			{
				var force = Body.GrabJoint.currentForce.magnitude;
				if (force >= GrabStamina_MinForceToDeplete)//deplete
				{
					GrabStaminaPoints -= force * Time.fixedDeltaTime * GrabStaminaDepletionMultiplier;
				}
				else//recover
				{
					GrabStaminaPoints += GrabStaminaRecoveryRate * Time.fixedDeltaTime;
				}

				// Dropping the grab starts the regrab cooldown. The clamp below keeps points at
				// zero, and they recover from there.
				if (GrabStaminaPoints <= 0)//if no stamina, destroy joint
				{
					Body.DestroyGrabJoint();
					regrabCoolingDown = true;
				}
			}
			else//recover
			{
				GrabStaminaPoints += GrabStaminaRecoveryRate * Time.fixedDeltaTime;
			}

			GrabStaminaPoints = Mathf.Clamp(GrabStaminaPoints, 0, GrabStaminaPointsMax);
		}
	}

	/// <summary>
	/// Written only while the player is alive, not kinematic and has input enabled; otherwise it
	/// keeps its last value, which FixedUpdate goes on applying.
	/// </summary>
	float rollAmount;
	void Update()
	{
		if(Alive && Body.MainRigidBody.isKinematic == false)
		{
			if (input.Enabled)
			{
				/* Rolling */
				rollAmount = input.GetAxisRoll();

				/* Crouching and Jumping */
				if (input.GetButtonUpJump())
				{
					// Releasing the jump button crouches. Pressing it stands the body up and
					// requests a jump, if the cooldown has passed.
					Body.SetCrouched(true);
				}
				else if (input.GetButtonDownJump())
				{
					if (JumpCooldownElapsed > JumpCooldownTime)
					{
						Body.SetCrouched(false);
						doJump = true;
					}
				}

				/* GRABBING */
				if (input.GetButtonGrab() || Debug_ActivateGrab)
				{
					// With stamina off, grabbing is always allowed; with it on, grabbing is
					// blocked during the regrab cooldown.
					if (!GrabStaminaEnabled || !regrabCoolingDown)
					{
						SetGrabbing(true);
					}
				}
				if (input.GetButtonUpGrab() && !Debug_ActivateGrab)
				{
					SetGrabbing(false);
				}

				// Each frame, every worn item's activation follows the action button.
				var wearableItems = GetComponentsInChildren<ItemWearable>();
				foreach (var item in wearableItems)
				{
					item.IsActivated = input.GetButtonAction();
				}
			}
		}

        // The check stops the timer from growing without bound once the window has passed.
        if (invincibilityTimeElapsed <= invincibilityTime) invincibilityTimeElapsed += Time.deltaTime;
        timeSinceLastBleed += Time.deltaTime;
		screamTimerElapsed += Time.deltaTime;

		UpdateEffects();

		//Broken neck kill
		if (Body.NeckIsBroken() && Alive)
		{
			// The Alive check makes this happen once. The bone-break sound uses the effects
			// source, not the voice source that Silence stops.
			Kill(2f, VoiceType.Silence, DeathType.BrokenNeck);
			AudioSource_SoundEffects.PlayOneShot(SE_BoneBreak_Neck, SaveLoad.GetSettings_VolumeSound());
		}

		if (GrabStaminaEnabled && regrabCoolingDown)//COOLDOWN
		{
			regrabCooldownElapsed += Time.deltaTime;
			if (regrabCooldownElapsed >= RegrabCooldown)
			{
				regrabCooldownElapsed = 0f;
				regrabCoolingDown = false;
			}
		}

		// Inspector switch that kills once and then turns itself off.
		if (Debug_KillImmediately && Alive)
		{
			Debug_KillImmediately = false;
			Kill(3f, VoiceType.Silence, DeathType.BrokenNeck);
		}
	}

	/// <summary>
	/// Keeps the player in a 2D plane: only the z rotation is kept, and the local z position is
	/// forced to zero.
	/// </summary>
	void LateUpdate()
	{
		transform.localEulerAngles = new Vector3(0f, 0f, transform.localEulerAngles.z);
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
	}

	/* ROLL AND JUMP */

	bool doJump = false;

	private void DoRoll(float direction)
	{
		// For example, standing with direction 1 and a 0.02 step gives a z torque of 20 × -1 ×
		// 0.02 = -0.4. VelocityChange applies this as an angular velocity change, whatever the
		// mass.
		direction = Mathf.Clamp(direction, -1f, 1f);
		if (Body.IsCrouched)
		{
			Body.MainRigidBody.AddTorque(new Vector3(0f, 0f, RollTorqueCrouching * -direction * Time.deltaTime), ForceMode.VelocityChange);
		}
		else
		{
			Body.MainRigidBody.AddTorque(new Vector3(0f, 0f, RollTorqueStanding * -direction * Time.deltaTime), ForceMode.VelocityChange);
		}
	}

	/// <summary>
	/// Public and has no cooldown check of its own; Update applies the cooldown before requesting a
	/// jump.
	/// </summary>
	public void Jump()
	{
		if (GroundChecker.Collided || feetAreInWater)
		{
			JumpCooldownElapsed = 0f;
			// The impulse follows the body's own up axis, so a tilted body jumps at an angle.
			Body.MainRigidBody.AddForce(Body.MainRigidBody.transform.up * JumpForce, ForceMode.VelocityChange);

			AudioSource_SoundEffects.pitch = Random.Range(MinJumpPitch, MaxJumpPitch);
			AudioSource_SoundEffects.PlayOneShot(SE_Jump, SaveLoad.GetSettings_VolumeSound());

			/* VOICE */
			PlayVoiceSound(VoiceType.JumpSuccess);
			if (JumpParticles.gameObject.activeSelf)
				JumpParticles.Play(true);


			/* KICK */
			Collider objectBelow = GroundChecker.CollidingObjects.FirstOrDefault();
			// Only the first colliding object is checked, and it is pushed along the player's
			// negative up axis.
			if (objectBelow != null)
			{
				var kickable = objectBelow.GetComponent<AddForceOnKicked>();
				if (kickable != null)
				{
					Vector3 direction = -transform.up;
					kickable.OnKicked(direction);
				}
			}

		}
		else
		{
			AudioSource_SoundEffects.pitch = Random.Range(MinJumpFailPitch, MaxJumpFailPitch);
			AudioSource_SoundEffects.PlayOneShot(SE_JumpFail, SaveLoad.GetSettings_VolumeSound());
			PlayVoiceSound(VoiceType.JumpFail);
		}
	}

	private void SetGrabbing(bool isGrabbing)
	{
		if (isGrabbing)
			Body.ActivateGrab();
		else
			Body.DeactivateGrab();
	}

	/* COLLISIONS */
	void OnCollisionEnter(Collision collision)
	{
		// Every collision plays a sound, with its volume scaled by CollisionSpeedVsVolume and the
		// volume setting.
		float relVelMag = collision.relativeVelocity.magnitude;
		AudioSource_SoundEffects.PlayOneShot(SE_Collision, CollisionSpeedVsVolume.Evaluate(relVelMag) * SaveLoad.GetSettings_VolumeSound());

		if (DebugCollision)
			Debug.Log("Player collided with " + collision.collider.name + ", relativeVelMag: " + collision.relativeVelocity.magnitude);

		if(collision.relativeVelocity.magnitude >= ImpactSpeedThreshold)
		{
			PlayVoiceSound(VoiceType.Impact);
		}

		// Passes the collision on to each child component that implements IChildCollisionHandler.
		var children = GetComponentsInChildren<IChildCollisionHandler>();
		foreach (var child in children)
		{
			child.OnChildCollisionEnter(collision);
		}
	}

	/// <summary>
	/// Uses Vector3.one as the blood velocity.
	/// </summary>
	public void InflictBleeding(Vector3 bleedPosition, int bloodCount, VoiceType voice)
	{
		InflictBleeding(bleedPosition, Vector3.one, bloodCount, voice);
	}

	public void InflictBleeding(Vector3 bleedPosition, Vector3 bleedVelocity, int bloodCount, VoiceType voiceSound)
	{
		if (invincibilityTimeElapsed < invincibilityTime)
		{
			return;
		}

        // Bleeding is limited to one burst per MinTimeBetweenBleeds. Screams have their own timer,
        // which resets even when the player is dead and no voice plays.
        if(timeSinceLastBleed >= MinTimeBetweenBleeds)
		{
			timeSinceLastBleed = 0f;
			BloodEmitter.transform.position = bleedPosition;
			BloodEmitter.worldVelocity = bleedVelocity;
			BloodEmitter.Emit(bloodCount);

			if(screamTimerElapsed >= MinTimeBetweenScreams)
			{
				screamTimerElapsed = 0f;
				if (Alive)
				{
					PlayVoiceSound(voiceSound);
				}
			}
		}
	}

	/// <summary>
	/// The Alive guard makes repeated calls harmless.
	/// </summary>
	public void Kill(float timeUntilNotTrackedByCamera, VoiceType voice, DeathType deathType)
	{
        if (Alive)
        {
            Alive = false;
			// The delayed camera change is only scheduled while a CampaignGameManager instance
			// exists.
			if (CampaignGameManager.Instance != null)
				SetCameraTrackableAfterTime(false, timeUntilNotTrackedByCamera);
			Body.DeactivateGrab();
			var equipment = GetComponentsInChildren<ItemWearable>();
			// Items are moved to the ragdoll before it takes over, so they follow the falling
			// body.
			foreach (var item in equipment)
				item.AttachToRagdoll(Body.Ragdoll);
			Body.SetRagdollMode(true);
			PlayVoiceSound(voice);
			if (CampaignGameManager.Instance != null)
				CampaignGameManager.Instance.InformOfPlayerDeath(this, timeUntilNotTrackedByCamera);
			if (GameManagerDeathmatch.Instance != null)
				GameManagerDeathmatch.Instance.InformOfPlayerDeath(this);

			// Defaults to Campaign. If both managers are found, Deathmatch wins because it is
			// checked last.
			GameMode gamemode = GameMode.Campaign;

			if (FindObjectOfType<CampaignGameManager>() != null)
				gamemode = GameMode.Campaign;
			if (FindObjectOfType<GameManagerDeathmatch>() != null)
				gamemode = GameMode.Deathmatch;

			Dictionary<string, object> data = new Dictionary<string, object>()
			{
				{ "Level", SceneManager.GetActiveScene().name },
				{ "PosX", transform.position.x },
				{ "PosY", transform.position.y },
				{ "DeathType", deathType.ToString() },
				{ "GameMode", gamemode.ToString() },
				{ "PlayerCount", PlayerManager.Instance.PlayerCount.ToString() }
			};

			Analytics.CustomEvent("PlayerDeath", data);
        }
		
	}

	/// <summary>
	/// Advancing JumpCooldownElapsed here makes it both the jump cooldown and the input to the
	/// trail and squash curves.
	/// </summary>
	private void UpdateEffects()
	{
        /* TRAIL */
        JumpCooldownElapsed += Time.deltaTime;
        JumpTrail.time = TimeAfterJumpVsJumpTrailLength.Evaluate(JumpCooldownElapsed);

		/* SCALE (SQUASH AND STRETCH) */
		transform.localScale = new Vector3(transform.localScale.x,
			TimeAfterJumpVsYScale.Evaluate(JumpCooldownElapsed),
			transform.localScale.z);

        /* STAMINA PARTICLES */
        var emission = GrabStaminaParticles.emission;
        if (GrabStaminaEnabled)
        {
            emission.rate = GrabStaminaPoints_Vs_ParticleEmissionRate.Evaluate(GrabStaminaPoints);
        }
        else
        {
            emission.rate = 0f;
        }


        /* BUBBLE EMISSION */

        if (headIsInWater)
        {
            drownElapsed += Time.deltaTime;
            UpdateBubbleEmission();
        }
        else
        {
            // Surfacing resets the drowning time fully, so a later dive starts from zero.
            drownElapsed = 0f;
            bubbleTimer = 0f;
        }

        // Called every frame while the time stays over the limit; after the first call, Kill's
        // Alive guard makes later calls do nothing.
        if(drownElapsed > drownDeathTime)
        {
            Kill(4f, VoiceType.Silence, DeathType.Drowning);
        }
    }

    float bubbleRate;
    float bubbleTimer;
    /// <summary>
    /// A bubble spawns once the timer passes 1/rate. For example, a rate of 4 gives one bubble
    /// after more than 0.25 s. A rate of 0 gives an infinite interval, so no bubble.
    /// </summary>
    private void UpdateBubbleEmission()
    {
        Debug.Log(drownElapsed);
        bubbleRate = DrownTimeVsBubbleEmitRate.Evaluate(drownElapsed);
        bubbleTimer += Time.deltaTime;
        if (bubbleTimer > (1f / bubbleRate))
        {
            GameObject newBubble = Instantiate(BubblePrefab, Body.Head.transform.position, Quaternion.identity);
            float rndScale = Random.Range(BubbleMinSize, BubbleMaxSize);
            newBubble.transform.localScale = Vector3.one * rndScale;

            bubbleTimer = 0f;
        }
    }

	public void SetWaterState_Feet(bool _isInWater)
	{
		feetAreInWater = _isInWater;
	}

	public void SetWaterState_Head(bool _isInWater)
	{
		headIsInWater = _isInWater;
	}

	/// <summary>
	/// Picks a clip list by voice type; Silence stops the voice source and picks none. While an
	/// impale or scream clip is playing, only ImpaleLethal or Silence can go on, so lesser sounds
	/// cannot cut these clips off.
	/// </summary>
	private void PlayVoiceSound(VoiceType voice)
	{
		List<AudioClip> selectedClipList = null;
		switch (voice)
		{
			case VoiceType.Impact:
				selectedClipList = V_Impact;
				break;
			case VoiceType.ImpaleLethal:
				selectedClipList = V_ImpaleLethal;
				break;
			case VoiceType.ImpaleNonLethal:
				selectedClipList = V_ImpaleNonLethal;
				break;
			case VoiceType.JumpFail:
				selectedClipList = V_JumpFail;
				break;
			case VoiceType.JumpSuccess:
				selectedClipList = V_JumpSuccess;
				break;
			case VoiceType.ScreamLong:
				selectedClipList = V_ScreamLong;
				// The volume curve starts here, before the check below decides whether the clip
				// itself plays.
				Timing.RunCoroutine(DoVoiceVolumeCurve(LongScreamVolumeFalloff));
				break;
			case VoiceType.ScreamShort:
				selectedClipList = V_ScreamShort;
				break;
			case VoiceType.Silence:
				selectedClipList = null;
				AudioSource_Voice.Stop();
				break;
			default:
				break;
		}

		if(AudioSource_Voice.isPlaying)
		{
			AudioClip currentlyPlayingClip = AudioSource_Voice.clip;
			if(V_ImpaleNonLethal.Contains(currentlyPlayingClip) || V_ImpaleLethal.Contains(currentlyPlayingClip) || 
				V_ScreamShort.Contains(currentlyPlayingClip) || V_ScreamLong.Contains(currentlyPlayingClip))
			{
				if (voice != VoiceType.ImpaleLethal && voice != VoiceType.Silence)
					return;
			}
		}

		if (selectedClipList != null)
		{
			// Each clip list used here needs at least one clip, since the index comes from zero up
			// to Count minus one.
			int r = Random.Range(0, selectedClipList.Count);
			AudioSource_Voice.Stop();
			AudioSource_Voice.clip = selectedClipList[r];
			AudioSource_Voice.volume = SaveLoad.GetSettings_VolumeSound();
			AudioSource_Voice.pitch = Random.Range(MinVoicePitch, MaxVoicePitch);
			AudioSource_Voice.PlayOneShot(selectedClipList[r], SaveLoad.GetSettings_VolumeSound());
		}
	}

	/// <summary>
	/// Runs one frame at a time until elapsed reaches the curve's duration. The volume is sampled
	/// once at the start, so later settings changes do not affect this run.
	/// </summary>
	IEnumerator<float> DoVoiceVolumeCurve(AnimationCurve curve)
	{
		float elapsed = 0f;
		float duration = curve.Duration();
		float maxVolume = SaveLoad.GetSettings_VolumeSound();
		do
		{
			elapsed += Time.deltaTime;
			AudioSource_Voice.volume = curve.Evaluate(elapsed) * maxVolume;

			yield return Timing.WaitForOneFrame;
		} while (elapsed < duration);
	}

	public void SetCameraTrackableAfterTime(bool isCameraTrackable, float seconds)
	{
		Timing.RunCoroutine(CameraTrackableAfterTime(isCameraTrackable, seconds));
	}

	IEnumerator<float> CameraTrackableAfterTime(bool isCameraTrackable, float seconds)
	{
		// Clearing the flag at the start means only an OnRespawn that comes later can cancel this
		// wait.
		interruptCameraTrackableSetting = false;
		float elapsed = 0.0f;
		do
		{
			elapsed += Time.deltaTime;
			yield return Timing.WaitForOneFrame;
		} while (elapsed < seconds && !interruptCameraTrackableSetting);
		if(interruptCameraTrackableSetting == false)
		{
			IsCameraTrackable = isCameraTrackable;
		}
	}

	public void SetColor(Color color)
	{
		// The body colour uses material slot 2, and each ear uses slot 0.
		model_Body.materials[2].color = color;
		modelEar_L.materials[0].color = color;
		modelEar_R.materials[0].color = color;
	}

	/// <summary>
	/// Unlike OnRespawn, this only clears items under the player, not those on the ragdoll.
	/// </summary>
	public void DestroyWornItems()
	{
		var wornItems = GetComponentsInChildren<ItemWearable>();
		foreach (var item in wornItems)
		{
			Destroy(item.gameObject);
		}
	}

	public void SetGrabStaminaEnabled(bool enabled)
	{
		GrabStaminaEnabled = enabled;
	}
}
