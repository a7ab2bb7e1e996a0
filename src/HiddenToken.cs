using UnityEngine;

public class HiddenToken : MonoBehaviour, ILevelRestartable
{
	[Header("Objects")]
	[SerializeField]
	private GameObject			CarrotModel;
	[SerializeField]
	private GameObject			FoundParticles;
	public bool 				IsFound;

	[Header("Movement")]
	[SerializeField]
	private AnimationCurve		RotRateVsTimeSinceFound;

	[SerializeField]
	private AnimationCurve		ScaleVsTimeSinceFound;

	[Header("Audio")]
	[SerializeField]
	private AudioClip			SE_Pickup;

	[SerializeField]
	private AudioClip			SE_TokenLost;

	[SerializeField]
	private float				volume = 1.0f; 

	private AudioSource			audioSource;

	[Header("Ending")]
	[SerializeField]
	private float				EndTime = 1.5f;

	[SerializeField]
	private float				TokenLostVolume = 1.0f;

	float TimeSinceFound;

	bool completed;

	public Player GetHeldByPlayer()
	{
		return null;
	}

	// Use this for initialization
	void Start () 
	{
		audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (IsFound)
		{
			TimeSinceFound += Time.deltaTime;
		}
		else
		{
			// Resetting while unfound makes the next find play the spin and scale curves from time
			// zero.
			TimeSinceFound = 0;
			completed = false;
		}

		transform.Rotate(Vector3.up, RotRateVsTimeSinceFound.Evaluate(TimeSinceFound) * Time.deltaTime);
		// The scale comes straight from the curve, so a curve value of 0 makes the token
		// invisible.
		transform.localScale = Vector3.one * ScaleVsTimeSinceFound.Evaluate(TimeSinceFound);

		// After EndTime seconds (default 1.5) the model hides. The completed flag, set on pickup
		// where the token is awarded, allows only one award per found period.
		if (TimeSinceFound >= EndTime)
		{
			CarrotModel.SetActive(false);

			if (completed == false)
			{
				completed = true;
				CampaignGameManager.Instance.AwardHiddenToken();
			}
		}
		else
		{
			CarrotModel.SetActive(true);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// A found token ignores later touches until OnLevelRestart clears IsFound.
		if (IsFound)
		{
			return;
		}

		Player p = col.attachedRigidbody.GetComponent<Player>();
		// Dead players cannot collect the token.
		if (p != null && p.Alive)
		{
			IsFound = true;

			CampaignGameManager.Instance.AwardHiddenToken();
			// Awarded on pickup, so the award in Update counts as made.
			completed = true;

			FoundParticles.SetActive(true);

			audioSource.PlayOneShot(SE_Pickup, volume);
		}
	}
	
	public void OnLevelRestart()
	{
		IsFound = false;

		FoundParticles.SetActive(false);

		TimeSinceFound = 0;

		CarrotModel.SetActive(true);
	}

	/// <summary>
	/// Plays the lost sound and takes back one hidden token award.
	/// </summary>
	public void DoTokenLostByPlayer()
	{
		audioSource.PlayOneShot(SE_TokenLost, TokenLostVolume);
		CampaignGameManager.Instance.UnawardHiddenToken();
	}
}
