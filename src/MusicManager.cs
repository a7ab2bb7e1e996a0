/*
 * Keeps one persistent music object that follows the main camera and drives FMOD emitters, one per
 * Music value, with the menu emitter at index 0. Starting the menu or a world track sets a volume
 * parameter from the saved music setting, waits a frame and plays. Fades scale a curve by that
 * saved setting and can stop the emitter at the end.
 */
using MovementEffects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FMODUnity;

public class MusicManager : MonoBehaviour
{
	[Header("Menu Music")]
	public bool MenuHasOccuredOnce;
	[SerializeField]
	List<StudioEventEmitter> MusicEmitters;

	[SerializeField]
	AnimationCurve MenuMusic_FadeoutTimeVsVolume;
	[SerializeField]
	AnimationCurve WorldMusic_FadeoutTimeVsVolume;

	[SerializeField]
	Music currentPlayingMusic;

	//Use the property instead
	static MusicManager _instance;

	public static MusicManager Instance
	{
		get
		{
			if (_instance == null)
			{
				// Found on first use and cached; stays null if no instance exists in the scene.
				_instance = (MusicManager)FindObjectOfType(typeof(MusicManager));
			}
			return _instance;
		}
	}

	void Awake()
	{
		// A second copy, such as one in a newly loaded scene, removes itself so the first one
		// survives across loads.
		if (FindObjectsOfType<MusicManager>().Count() > 1)
		{
			DestroyImmediate(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	void LateUpdate()
	{
		transform.position = Camera.main.transform.position;
	}

	public void StartMenuMusic()
	{
		currentPlayingMusic = Music.Menu;
		foreach (var music in MusicEmitters)
		{
			music.Stop();
		}
		StartCoroutine(InitiateMenuMusic());
	}

	public void FadeOutMenuMusic()
	{
		StartCoroutine(CurveVolume(MusicEmitters[0], MenuMusic_FadeoutTimeVsVolume, true));
	}

	public void OnMusicVolumeChanged(float newVolume)
	{
		MusicEmitters[0].SetParameter("Volume", newVolume);
	}


	public void SetTrack(Music track)
	{
		if (track == currentPlayingMusic)
		{
			return;
		}

		int trackIndex = (int)track;
		// The Music value doubles as the emitter index; an emitter with no event is not played,
		// yet it still becomes the current track.
		if (MusicEmitters[trackIndex].Event != string.Empty)
		{
			StartCoroutine(StartWorldMusic(MusicEmitters[trackIndex]));
		}
		currentPlayingMusic = track;
	}

	/// <summary>
	/// This method name is kind of inaccurate.
	/// This method starts the music based on
	/// whether or not there is valid music for this based on it's world index.
	/// </summary>
	public void StartMusic_World(int worldNumber)
	{
		SetTrack((Music)worldNumber);
	}

	public void FadeOutMusic_World(int worldNumber)
	{
		if (MusicEmitters[worldNumber].Event != string.Empty)
		{
			StartCoroutine(CurveVolume(MusicEmitters[worldNumber], WorldMusic_FadeoutTimeVsVolume, true));
		}
	}

	IEnumerator<float> InitiateMenuMusic()
	{
		MusicEmitters[0].Params[1].Value = SaveLoad.GetSettings_VolumeMusic();
		yield return Timing.WaitForOneFrame;

		if (!MenuHasOccuredOnce)
		{
			MenuHasOccuredOnce = true;
			MusicEmitters[0].Params[0].Value = 1;
		}
		else
		{
			MusicEmitters[0].Params[0].Value = 0;
		}

		// Waits until level loading ends, then stops every emitter and plays the menu one a frame
		// later.
		while(Application.isLoadingLevel)
		{
			yield return Timing.WaitForOneFrame;
		}

		//Failsafe
		for (int i = 0; i < MusicEmitters.Count; i++)
		{
			MusicEmitters[i].Stop();
		}
		yield return Timing.WaitForOneFrame;
		MusicEmitters[0].Play();
	}

	IEnumerator<float> CurveVolume(StudioEventEmitter fmod_eventEmitter, AnimationCurve curve, bool stopAtZero)
	{
		float elapsed = 0;
		float newVolume = 0;
		float duration = curve.Duration();
		float maxMusicVolume = SaveLoad.GetSettings_VolumeMusic();

		do
		{
			elapsed += Time.deltaTime;
			// Curve value times saved volume: a curve value of 0.5 with a saved 0.8 sets 0.4. The
			// do-while sets the volume at least once, even for a zero-length curve.
			newVolume = curve.Evaluate(elapsed) * maxMusicVolume;

			fmod_eventEmitter.SetParameter("Volume", newVolume);
			yield return Timing.WaitForOneFrame;

		} while (elapsed < duration);

		if (stopAtZero)
		{
			fmod_eventEmitter.Stop();
		}
	}

	IEnumerator<float> StartWorldMusic(StudioEventEmitter emitter)
	{
		emitter.Params[0].Value = SaveLoad.GetSettings_VolumeMusic();
		yield return Timing.WaitForOneFrame;
		emitter.Play();
	}
}
