/*
 * Plays a clip on each collision, at a volume read from a curve of impact speed and a random
 * pitch, and skips collisions that come too soon after the last sound.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundOnCollision : MonoBehaviour {
	[SerializeField]
	private AudioClip SE_Clip = null;
	[SerializeField]
	private AnimationCurve CollisionSpeedVsVolume = null;

	[SerializeField]
	private float PitchMin = 0.9f;
	[SerializeField]
	private float PitchMax = 1.1f;

	[SerializeField]
	private float MinTimeBetweenSounds = 0.2f;
	[SerializeField]
	private float SpatialBlend_2D_3D = 0.4f;

	private AudioSource source;

	/// <summary>
	/// This starts at zero, so no sound plays until Update has added up MinTimeBetweenSounds
	/// seconds.
	/// </summary>
	private float timeSincePlayed;

	// Use this for initialization
	void Start () {
		source = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		timeSincePlayed += Time.deltaTime;
		source.spatialBlend = SpatialBlend_2D_3D;
	}

	void OnCollisionEnter(Collision collision) {
		//0.2秒間開けて次の音を鳴らす
		if (timeSincePlayed >= MinTimeBetweenSounds) {
			var vol = CollisionSpeedVsVolume.Evaluate( Mathf.Abs( collision.relativeVelocity.magnitude ) );
			source.pitch = Random.Range (PitchMin, PitchMax);
			source.PlayOneShot(SE_Clip, vol);
			// The timer resets only when a sound plays, so skipped collisions don't lengthen the
			// wait.
			timeSincePlayed = 0;
		}
	}
}
