/*
 * Animates a menu ragdoll from two sources. Update runs three randomized timers (head glance,
 * pupil move and eye-white scale), and each timer, when it fires, starts a short coroutine that
 * blends toward a freshly rolled target. Separately, a chain of MovementEffects coroutines moves
 * four IK target objects through dance poses. Start picks the chain's entry: the intro move
 * DoDance_0 when MusicManager says the menu has not occurred before, otherwise Dance 1 directly.
 * After that, Dances 1→2→3→4→1 cycle endlessly beside a self-restarting torso lean. Every
 * coroutine is tied to this GameObject with CancelWith, and the public SetExpression methods swap
 * the face texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

public class RagdollMenu : MonoBehaviour {

	[Header("Head Movements")]
	[SerializeField] private GameObject RagdollHead;
	/// <summary>
	/// Seconds to wait after the last head change before the next one, rerolled between Min and Max
	/// each time it fires; headMoveTimerElapsed counts up toward it and resets to zero.
	/// </summary>
	private float NextHeadMoveTime;
	[SerializeField] private float MinTimeBetweenChangeDir = 0.5f;
	[SerializeField] private float MaxTimeBetweenChangeDir = 6f;
	private float headMoveTimerElapsed = 0f;
	[SerializeField] float HeadMoveDuration = 0.3f;
	[SerializeField] private Transform HeadLookTarget;
	[SerializeField] private Transform HeadLookIdleTarget;
	[SerializeField] private Vector3 MinHeadLookTargetPos;
	[SerializeField] private Vector3 MaxHeadLookTargetPos;
	/// <summary>
	/// World rotation target that HeadLookToTarget blends toward; it is computed once, when the
	/// head timer fires.
	/// </summary>
	private Quaternion nextHeadRot;

	[Header("Torso Movements")]
	[SerializeField] private AnimationCurve TimeVsForwardLeanAngle;
	/// <summary>
	/// Serialized, but Start overwrites it with the object's local Euler angles; the torso lean
	/// adds its curve value on top of this.
	/// </summary>
	[SerializeField] private Vector3 torsoStartRot;

	[Header("Facial expressions")]
	[SerializeField] private GameObject Pupil_R;
	[SerializeField] private GameObject Pupil_L;
	[SerializeField] private GameObject Eye_BG_R;
	[SerializeField] private GameObject Eye_BG_L;
	[SerializeField] SkinnedMeshRenderer RagdollMesh;
	[SerializeField] Material FaceMaterial;
	/// <summary>
	/// Material instance whose main texture the SetExpression methods replace.
	/// </summary>
	private Material faceMaterial;
	[SerializeField] Texture Face_CheeseGrin_NoEyes;
	[SerializeField] Texture Face_Scared_NoEyes;
	[SerializeField] Texture Face_WTF_NoEyes;
	/// <summary>
	/// Per-axis bounds for a pupil's local position; each axis is rolled independently.
	/// </summary>
	[SerializeField] private Vector3 PupilMinPos;
	[SerializeField] private Vector3 PupilMaxPos;
	private float NextEyeMoveTime;
	private float eyeMoveTimerElapsed = 0f;
	[SerializeField] float EyeMoveDuration = 0.3f;
	[SerializeField] float MinTimeBetweenEyeMoves = 0.5f;
	[SerializeField] float MaxTimeBetweenEyeMoves = 6f;
	private Vector3 nextEyePos;
	[SerializeField] float EyeBG_MinScale = 1f;
	[SerializeField] float EyeBG_MaxScale = 1f;
	[SerializeField] float MinTimeBetweenEyeScales = 0.5f;
	[SerializeField] float MaxTimeBetweenEyeScales = 6f;
	[SerializeField] float EyeScaleDuration = 0.3f;
	/// <summary>
	/// Starts at 0, so the first Update fires an eye scale immediately; head and pupil timers are
	/// instead seeded in Start.
	/// </summary>
	private float NextEyeScaleTime;
	private float eyeScaleTimerElapsed = 0f;
	/// <summary>
	/// EyeScaleToNextSize reads this field every frame, so changing it while a blend runs redirects
	/// that blend.
	/// </summary>
	private float nextEyeScale;

	[Header("IK Targets")]
	[SerializeField] private GameObject IKT_Hand_R;
	[SerializeField] private GameObject IKT_Elbow_R;
	[SerializeField] private GameObject IKT_Hand_L;
	[SerializeField] private GameObject IKT_Elbow_L;
	/// <summary>
	/// Seconds per music bar; dance durations are multiplied by it. For example,
	/// D1_DurationMusicBars = 2 gives 2 × 1.7142857 ≈ 3.43 s per repetition.
	/// </summary>
	const float MusicBarTime = 1.7142857f;

	[Header("Dance 0 (Intro)")]
	[SerializeField] private float D0_DurationMusicBars = 1f;
	[SerializeField] private Transform D0_IKT_Start_Hand_R;
	[SerializeField] private Transform D0_IKT_End_Hand_R;
	[SerializeField] private Transform D0_IKT_Start_Elbow_R;
	[SerializeField] private Transform D0_IKT_End_Elbow_R;

	[SerializeField] private Transform D0_IKT_Start_Hand_L;
	[SerializeField] private Transform D0_IKT_End_Hand_L;
	[SerializeField] private Transform D0_IKT_Start_Elbow_L;
	[SerializeField] private Transform D0_IKT_End_Elbow_L;

	[Header("Dance 1")]
	[SerializeField] private float D1_DurationMusicBars = 2f;
	/// <summary>
	/// Compared against an int counter, so 8 gives eight cycles and a fractional value such as 2.5
	/// gives three (i = 0, 1, 2).
	/// </summary>
	[SerializeField] private float D1_Repetitions = 8f;
	[SerializeField] private Transform D1_IKT_Start_Hand_R;
	[SerializeField] private Transform D1_IKT_End_Hand_R;
	[SerializeField] private Transform D1_IKT_Start_Elbow_R;
	[SerializeField] private Transform D1_IKT_End_Elbow_R;

	[SerializeField] private Transform D1_IKT_Start_Hand_L;
	[SerializeField] private Transform D1_IKT_End_Hand_L;
	[SerializeField] private Transform D1_IKT_Start_Elbow_L;
	[SerializeField] private Transform D1_IKT_End_Elbow_L;

	[Header("Dance 2")]
	[SerializeField] private float D2_DurationMusicBars = 2f;
	[SerializeField] private float D2_Repetitions = 8f;
	[SerializeField] private Transform D2_IKT_Start_Hand_R;
	[SerializeField] private Transform D2_IKT_End_Hand_R;
	[SerializeField] private Transform D2_IKT_Start_Elbow_R;
	[SerializeField] private Transform D2_IKT_End_Elbow_R;

	[SerializeField] private Transform D2_IKT_Start_Hand_L;
	[SerializeField] private Transform D2_IKT_End_Hand_L;
	[SerializeField] private Transform D2_IKT_Start_Elbow_L;
	[SerializeField] private Transform D2_IKT_End_Elbow_L;

	[Header("Dance 3")]
	[SerializeField] private float D3_DurationMusicBars = 2f;
	[SerializeField] private float D3_Repetitions = 8f;
	[SerializeField] private Transform D3_IKT_Start_Hand_R;
	[SerializeField] private Transform D3_IKT_End_Hand_R;
	[SerializeField] private Transform D3_IKT_Start_Elbow_R;
	[SerializeField] private Transform D3_IKT_End_Elbow_R;

	[SerializeField] private Transform D3_IKT_Start_Hand_L;
	[SerializeField] private Transform D3_IKT_End_Hand_L;
	[SerializeField] private Transform D3_IKT_Start_Elbow_L;
	[SerializeField] private Transform D3_IKT_End_Elbow_L;

	[Header("Dance 4")]
	[SerializeField] private float D4_DurationMusicBars = 2f;
	[SerializeField] private float D4_Repetitions = 8f;
	[SerializeField] private Transform D4_IKT_Start_Hand_R;
	[SerializeField] private Transform D4_IKT_End_Hand_R;
	[SerializeField] private Transform D4_IKT_Start_Elbow_R;
	[SerializeField] private Transform D4_IKT_End_Elbow_R;

	[SerializeField] private Transform D4_IKT_Start_Hand_L;
	[SerializeField] private Transform D4_IKT_End_Hand_L;
	[SerializeField] private Transform D4_IKT_Start_Elbow_L;
	[SerializeField] private Transform D4_IKT_End_Elbow_L;


	void Start () {
		// Second material slot. Unity's Renderer.materials returns per-renderer instances, so
		// texture swaps affect only this mesh.
		faceMaterial = RagdollMesh.materials[1];
		NextHeadMoveTime = Random.Range(MinTimeBetweenChangeDir, MaxTimeBetweenChangeDir);
		NextEyeMoveTime = Random.Range(MinTimeBetweenEyeMoves, MaxTimeBetweenEyeMoves);
		torsoStartRot = transform.localEulerAngles;
		// Kept off until DoDance_1 enables it.
		GetComponent<MoveVsTime>().enabled = false;
		// On a repeat visit the intro is skipped and the torso lean and Dance 1 start together,
		// the same pair DoDance_0 launches when it ends.
		if (MusicManager.Instance.MenuHasOccuredOnce)
		{
			Timing.RunCoroutine(_DoTorsoForwardLeanDancing().CancelWith(gameObject));
			Timing.RunCoroutine(DoDance_1().CancelWith(gameObject));
		}
		else
		{
			Timing.RunCoroutine(DoDance_0().CancelWith(gameObject));
		}
	}
	
	void Update () {
		headMoveTimerElapsed += Time.deltaTime;
		if (headMoveTimerElapsed >= NextHeadMoveTime)
		{
			headMoveTimerElapsed = 0f;
			// New look point = idle point + an offset rolled per axis, e.g. x in
			// [MinHeadLookTargetPos.x, MaxHeadLookTargetPos.x].
			HeadLookTarget.position = HeadLookIdleTarget.position + new Vector3(Random.Range(MinHeadLookTargetPos.x, MaxHeadLookTargetPos.x), Random.Range(MinHeadLookTargetPos.y, MaxHeadLookTargetPos.y), Random.Range(MinHeadLookTargetPos.z, MaxHeadLookTargetPos.z));
			// The rotation is fixed from the head's position at this moment and is not recomputed
			// while the blend runs.
			nextHeadRot = Quaternion.LookRotation(HeadLookTarget.position - RagdollHead.transform.position);
			NextHeadMoveTime = Random.Range(MinTimeBetweenChangeDir, MaxTimeBetweenChangeDir);

			Timing.RunCoroutine(HeadLookToTarget().CancelWith(gameObject));
		}
		else
		{
			// Between timer firings the head re-aims at the target every frame.
			RagdollHead.transform.LookAt(HeadLookTarget.position);
		}

		eyeMoveTimerElapsed += Time.deltaTime;
		if (eyeMoveTimerElapsed >= NextEyeMoveTime)
		{
			eyeMoveTimerElapsed = 0f;
			// Local-space pupil target, shared by both eyes.
			nextEyePos = new Vector3(Random.Range(PupilMinPos.x, PupilMaxPos.x), Random.Range(PupilMinPos.y, PupilMaxPos.y), Random.Range(PupilMinPos.z, PupilMaxPos.z));
			NextEyeMoveTime = Random.Range(MinTimeBetweenEyeMoves, MaxTimeBetweenEyeMoves);

			Timing.RunCoroutine(EyeMoveToNextPos().CancelWith(gameObject));
		}

		eyeScaleTimerElapsed += Time.deltaTime;
		if (eyeScaleTimerElapsed >= NextEyeScaleTime)
		{
			eyeScaleTimerElapsed = 0f;
			nextEyeScale = Random.Range(EyeBG_MinScale, EyeBG_MaxScale);
			NextEyeScaleTime = Random.Range(MinTimeBetweenEyeScales, MaxTimeBetweenEyeScales);
			Timing.RunCoroutine(EyeScaleToNextSize().CancelWith(gameObject));
		}
	}

	/// <summary>
	/// Captures the current rotation, then sets t = elapsed / HeadMoveDuration each frame.
	/// Quaternion.Lerp clamps t to 1, so the frame where t passes 1 lands exactly on nextHeadRot
	/// and ends the loop. At 0.3 s and 60 fps that takes about 18 frames. The do-while always runs
	/// at least one frame.
	/// </summary>
	IEnumerator<float> HeadLookToTarget()
	{
		Quaternion oldHeadRot = RagdollHead.transform.rotation;

		float elapsed = 0f;
		float t = 0f;
		do 
		{
			elapsed += Time.deltaTime;
			t = elapsed / HeadMoveDuration;
			RagdollHead.transform.rotation = Quaternion.Lerp(oldHeadRot, nextHeadRot, t);
			yield return Timing.WaitForOneFrame;
		} while(t < 1f);
	}

	IEnumerator<float> EyeMoveToNextPos()
	{
		// Both pupils start from the left pupil's position, so they move in lockstep even if the
		// right one started elsewhere.
		Vector3 oldPos = Pupil_L.transform.localPosition;
		float elapsed = 0f;
		float t = 0f;
		do
		{
			elapsed += Time.deltaTime;
			t = elapsed / EyeMoveDuration;
			Pupil_L.transform.localPosition = Vector3.Lerp(oldPos, nextEyePos, t);
			Pupil_R.transform.localPosition = Vector3.Lerp(oldPos, nextEyePos, t);
			yield return Timing.WaitForOneFrame;
		} while (t < 1f);
	}

	IEnumerator<float> EyeScaleToNextSize()
	{
		// Only z is blended; each eye keeps its own current x and y scale.
		float oldScale = Eye_BG_L.transform.localScale.z;
		float elapsed = 0f;
		float t = 0f;
		do
		{
			elapsed += Time.deltaTime;
			t = elapsed / EyeScaleDuration;
			float zScale = Mathf.Lerp(oldScale, nextEyeScale, t);
			Eye_BG_L.transform.localScale = new Vector3(Eye_BG_L.transform.localScale.x, Eye_BG_L.transform.localScale.y, zScale);
			Eye_BG_R.transform.localScale = new Vector3(Eye_BG_R.transform.localScale.x, Eye_BG_R.transform.localScale.y, zScale);
			yield return Timing.WaitForOneFrame;
		} while (t < 1f);
	}


	public void SetExpression_CheeseGrin()
	{
		faceMaterial.mainTexture = Face_CheeseGrin_NoEyes;
	}

	public void SetExpression_Scared()
	{
		faceMaterial.mainTexture = Face_Scared_NoEyes;
		// Forces a 1.1 z-scale and starts a blend at once; the next Update scale timer can later
		// roll a different value.
		nextEyeScale = 1.1f;
		Timing.RunCoroutine(EyeScaleToNextSize().CancelWith(gameObject));
	}

	public void SetExpression_WTF()
	{
		faceMaterial.mainTexture = Face_WTF_NoEyes;
	}

	/// <summary>
	/// Moves all four IK targets from their Start to End transforms over one MusicBarTime. The
	/// transforms' positions are read every frame, so moving them mid-blend shifts the path. It
	/// then hands off to the torso lean and Dance 1.
	/// </summary>
	IEnumerator<float> DoDance_0 ()
	{
		float elapsed = 0f;
		float t = 0f;
		do
		{
			elapsed += Time.deltaTime;
			t = elapsed / MusicBarTime;

			IKT_Hand_L.transform.position = Vector3.Lerp(D0_IKT_Start_Hand_L.position, D0_IKT_End_Hand_L.position, t);
			IKT_Elbow_L.transform.position = Vector3.Lerp(D0_IKT_Start_Elbow_L.position, D0_IKT_End_Elbow_L.position, t);

			IKT_Hand_R.transform.position = Vector3.Lerp(D0_IKT_Start_Hand_R.position, D0_IKT_End_Hand_R.position, t);
			IKT_Elbow_R.transform.position = Vector3.Lerp(D0_IKT_Start_Elbow_R.position, D0_IKT_End_Elbow_R.position, t);

			yield return Timing.WaitForOneFrame;
		} while(t < 1f);

		Timing.RunCoroutine(_DoTorsoForwardLeanDancing().CancelWith(gameObject));
		Timing.RunCoroutine(DoDance_1().CancelWith(gameObject));
	}

	IEnumerator<float> DoDance_1 ()
	{
		// Runs on every entry, including each loop back from DoDance_4.
		GetComponent<MoveVsTime>().enabled = true;

		for (int i = 0; i < D1_Repetitions; i++)
		{
			// Captures where the previous dance or repetition left the targets, so the first half
			// begins without a jump.
			Vector3 IKT_StartPos_Hand_L = IKT_Hand_L.transform.position;
			Vector3 IKT_StartPos_Hand_R = IKT_Hand_R.transform.position;
			Vector3 IKT_StartPos_Elbow_L = IKT_Elbow_L.transform.position;
			Vector3 IKT_StartPos_Elbow_R = IKT_Elbow_R.transform.position;

			float elapsed = 0f;
			float t = 0f;
			do
			{
				elapsed += Time.deltaTime;
				t = elapsed / (D1_DurationMusicBars * MusicBarTime);

				// Splits each repetition in two. For t in [0, 0.5], the targets go from the
				// captured position to End with factor t×2. For t in (0.5, 1], they go from End
				// back to Start with (t−0.5)×2; e.g. t = 0.75 gives 0.5, halfway back. Each
				// repetition therefore ends at Start.
				if (t <= 0.5f)
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(IKT_StartPos_Hand_L, D1_IKT_End_Hand_L.position, t * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_L, D1_IKT_End_Elbow_L.position, t * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(IKT_StartPos_Hand_R, D1_IKT_End_Hand_R.position, t * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_R, D1_IKT_End_Elbow_R.position, t * 2f);
				}
				else
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(D1_IKT_End_Hand_L.position, D1_IKT_Start_Hand_L.position, (t - 0.5f) * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(D1_IKT_End_Elbow_L.position, D1_IKT_Start_Elbow_L.position, (t - 0.5f) * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(D1_IKT_End_Hand_R.position, D1_IKT_Start_Hand_R.position, (t - 0.5f) * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(D1_IKT_End_Elbow_R.position, D1_IKT_Start_Elbow_R.position, (t - 0.5f) * 2f);
				}

				yield return Timing.WaitForOneFrame;
			} while (t < 1f);
		}

		// Chains to the next dance only after all repetitions finish.
		Timing.RunCoroutine(DoDance_2().CancelWith(gameObject));
	}

	/// <summary>
	/// Same two-half cycle as DoDance_1, using the D2 transforms, duration and count.
	/// </summary>
	IEnumerator<float> DoDance_2()
	{
		for (int i = 0; i < D2_Repetitions; i++)
		{
			Vector3 IKT_StartPos_Hand_L = IKT_Hand_L.transform.position;
			Vector3 IKT_StartPos_Hand_R = IKT_Hand_R.transform.position;
			Vector3 IKT_StartPos_Elbow_L = IKT_Elbow_L.transform.position;
			Vector3 IKT_StartPos_Elbow_R = IKT_Elbow_R.transform.position;

			float elapsed = 0f;
			float t = 0f;
			do
			{
				elapsed += Time.deltaTime;
				t = elapsed / (D2_DurationMusicBars * MusicBarTime);

				if (t <= 0.5f)
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(IKT_StartPos_Hand_L, D2_IKT_End_Hand_L.position, t * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_L, D2_IKT_End_Elbow_L.position, t * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(IKT_StartPos_Hand_R, D2_IKT_End_Hand_R.position, t * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_R, D2_IKT_End_Elbow_R.position, t * 2f);
				}
				else
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(D2_IKT_End_Hand_L.position, D2_IKT_Start_Hand_L.position, (t - 0.5f) * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(D2_IKT_End_Elbow_L.position, D2_IKT_Start_Elbow_L.position, (t - 0.5f) * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(D2_IKT_End_Hand_R.position, D2_IKT_Start_Hand_R.position, (t - 0.5f) * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(D2_IKT_End_Elbow_R.position, D2_IKT_Start_Elbow_R.position, (t - 0.5f) * 2f);
				}

				yield return Timing.WaitForOneFrame;
			} while (t < 1f);
		}

		Timing.RunCoroutine(DoDance_3().CancelWith(gameObject));
	}

	/// <summary>
	/// Same two-half cycle as DoDance_1, using the D3 transforms, duration and count.
	/// </summary>
	IEnumerator<float> DoDance_3()
	{
		for (int i = 0; i < D3_Repetitions; i++)
		{
			Vector3 IKT_StartPos_Hand_L = IKT_Hand_L.transform.position;
			Vector3 IKT_StartPos_Hand_R = IKT_Hand_R.transform.position;
			Vector3 IKT_StartPos_Elbow_L = IKT_Elbow_L.transform.position;
			Vector3 IKT_StartPos_Elbow_R = IKT_Elbow_R.transform.position;

			float elapsed = 0f;
			float t = 0f;
			do
			{
				elapsed += Time.deltaTime;
				t = elapsed / (D3_DurationMusicBars * MusicBarTime);

				if (t <= 0.5f)
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(IKT_StartPos_Hand_L, D3_IKT_End_Hand_L.position, t * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_L, D3_IKT_End_Elbow_L.position, t * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(IKT_StartPos_Hand_R, D3_IKT_End_Hand_R.position, t * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_R, D3_IKT_End_Elbow_R.position, t * 2f);
				}
				else
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(D3_IKT_End_Hand_L.position, D3_IKT_Start_Hand_L.position, (t - 0.5f) * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(D3_IKT_End_Elbow_L.position, D3_IKT_Start_Elbow_L.position, (t - 0.5f) * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(D3_IKT_End_Hand_R.position, D3_IKT_Start_Hand_R.position, (t - 0.5f) * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(D3_IKT_End_Elbow_R.position, D3_IKT_Start_Elbow_R.position, (t - 0.5f) * 2f);
				}

				yield return Timing.WaitForOneFrame;
			} while (t < 1f);
		}

		Timing.RunCoroutine(DoDance_4().CancelWith(gameObject));
	}

	/// <summary>
	/// Same two-half cycle as DoDance_1, using the D4 transforms, duration and count.
	/// </summary>
	IEnumerator<float> DoDance_4()
	{
		for (int i = 0; i < D4_Repetitions; i++)
		{
			Vector3 IKT_StartPos_Hand_L = IKT_Hand_L.transform.position;
			Vector3 IKT_StartPos_Hand_R = IKT_Hand_R.transform.position;
			Vector3 IKT_StartPos_Elbow_L = IKT_Elbow_L.transform.position;
			Vector3 IKT_StartPos_Elbow_R = IKT_Elbow_R.transform.position;

			float elapsed = 0f;
			float t = 0f;
			do
			{
				elapsed += Time.deltaTime;
				t = elapsed / (D4_DurationMusicBars * MusicBarTime);

				if (t <= 0.5f)
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(IKT_StartPos_Hand_L, D4_IKT_End_Hand_L.position, t * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_L, D4_IKT_End_Elbow_L.position, t * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(IKT_StartPos_Hand_R, D4_IKT_End_Hand_R.position, t * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(IKT_StartPos_Elbow_R, D4_IKT_End_Elbow_R.position, t * 2f);
				}
				else
				{
					IKT_Hand_L.transform.position = Vector3.Lerp(D4_IKT_End_Hand_L.position, D4_IKT_Start_Hand_L.position, (t - 0.5f) * 2f);
					IKT_Elbow_L.transform.position = Vector3.Lerp(D4_IKT_End_Elbow_L.position, D4_IKT_Start_Elbow_L.position, (t - 0.5f) * 2f);

					IKT_Hand_R.transform.position = Vector3.Lerp(D4_IKT_End_Hand_R.position, D4_IKT_Start_Hand_R.position, (t - 0.5f) * 2f);
					IKT_Elbow_R.transform.position = Vector3.Lerp(D4_IKT_End_Elbow_R.position, D4_IKT_Start_Elbow_R.position, (t - 0.5f) * 2f);
				}

				yield return Timing.WaitForOneFrame;
			} while (t < 1f);
		}

		// Returns to Dance 1, so dances 1–4 repeat for as long as the GameObject lives.
		Timing.RunCoroutine(DoDance_1().CancelWith(gameObject));
	}

	/// <summary>
	/// Evaluates the curve at elapsed seconds and adds the result as X-axis degrees to
	/// torsoStartRot. This replaces the whole local rotation each frame, until elapsed reaches the
	/// curve's Duration().
	/// </summary>
	IEnumerator<float> _DoTorsoForwardLeanDancing()
	{
		float elapsed = 0f;
		float duration = TimeVsForwardLeanAngle.Duration();
		do
		{
			elapsed += Time.deltaTime;
			this.transform.localEulerAngles = torsoStartRot + new Vector3(TimeVsForwardLeanAngle.Evaluate(elapsed), 0f, 0f);
			yield return Timing.WaitForOneFrame;
		} while (elapsed < duration);

		// Restarts itself with a fresh elapsed, looping the lean indefinitely.
		Timing.RunCoroutine(_DoTorsoForwardLeanDancing().CancelWith(gameObject));
	}
}
