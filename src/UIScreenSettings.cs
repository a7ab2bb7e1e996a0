/*
 * Shows and edits graphics and volume settings. Start reads each value from SaveLoad into a
 * backing field and writes its label. IncrementSetting and DecrementSetting, chosen by a
 * SettingsType index, step one field, refresh its label and save it back through SaveLoad. The
 * fields hold the values each step starts from, so a change must go through them to be seen by the
 * next step.
 */
using MovementEffects;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenSettings : UIScreen
{
	#region Settings Text
	[Header("Settings Texts")]
	[SerializeField]
	private Text Text_Antialiasing;
	[SerializeField]
	private Text Text_VSync, Text_ShadowQuality, Text_ShadowResolution, Text_AmbientOcclusion, Text_VolumeMusic, Text_VolumeSound;
	#endregion

	#region Settings Backing variables
	int settings_antialiasing;
	int settings_vsync;
	Settings_ShadowQuality settings_ShadowQuality;
	ShadowResolution settings_ShadowResolution;
	/// <summary>
	/// Stored as 0 or 1 rather than a bool so it can be stepped and clamped like the other integer
	/// settings.
	/// </summary>
	int settings_AmbientOcclusion;
	float settings_VolumeMusic;
	float settings_VolumeSound;

	#endregion

	#region RegionSetters
	private void SetUI_AntialiasingLevel(int XTimes)
	{
		// Only 0, 2, 4 and 8 have labels; any other value leaves the previous text.
		switch (XTimes)
		{
			case (0):
				Text_Antialiasing.text = "Off";
				break;
			case (2):
				Text_Antialiasing.text = "2x";
				break;
			case (4):
				Text_Antialiasing.text = "4x";
				break;
			case (8):
				Text_Antialiasing.text = "8x";
				break;
		}

	}
	private void SetUI_VSync(int vsyncCount)
	{
		switch (vsyncCount)
		{
			case 0:
				Text_VSync.text = "Off";
				break;
			case 1:
				Text_VSync.text = "On";
				break;
		}
	}
	private void SetUI_ShadowQuality(Settings_ShadowQuality qualityLevel)
	{
		switch (qualityLevel)
		{
			case Settings_ShadowQuality.Off:
				Text_ShadowQuality.text = "Off";
				break;
			case Settings_ShadowQuality.Low:
				Text_ShadowQuality.text = "Low";
				break;
			case Settings_ShadowQuality.Medium:
				Text_ShadowQuality.text = "Medium";
				break;
			case Settings_ShadowQuality.High:
				Text_ShadowQuality.text = "High";
				break;
			case Settings_ShadowQuality.VeryHigh:
				Text_ShadowQuality.text = "Very High";
				break;
		}
	}
	private void SetUI_ShadowResolution(ShadowResolution shadowResolution)
	{
		switch (shadowResolution)
		{
			case ShadowResolution.Low:
				Text_ShadowResolution.text = "Low";
				break;
			case ShadowResolution.Medium:
				Text_ShadowResolution.text = "Medium";
				break;
			case ShadowResolution.High:
				Text_ShadowResolution.text = "High";
				break;
			case ShadowResolution.VeryHigh:
				Text_ShadowResolution.text = "Very High";
				break;
		}
	}
	private void SetUI_AmbientOcclusion(bool AO_on)
	{
		Text_AmbientOcclusion.text = AO_on ? "On" : "Off";
		// Besides the label, this switches the scene's ScreenSpaceAmbientOcclusion effect, so
		// Start also applies the saved setting to that effect.
		FindObjectOfType<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>().enabled = AO_on;
	}
	private void SetUI_VolumeMusic(float volume)
	{
		// A volume of 0.7 shows as 70%; rounding hides float error such as 0.7000001.
		Text_VolumeMusic.text = Mathf.RoundToInt(volume * 100) + "%";
	}
	private void SetUI_VolumeSound(float volume)
	{
		Text_VolumeSound.text = Mathf.RoundToInt(volume * 100) + "%";
	}
	#endregion

	// Use this for initialization
	void Start()
	{
		settings_antialiasing = SaveLoad.GetSettings_Antialiasing();
		settings_vsync = SaveLoad.GetSettings_VSync();
		settings_ShadowQuality = SaveLoad.GetSettings_ShadowQuality();
		settings_ShadowResolution = SaveLoad.GetSettings_ShadowResolution();
		// The saved bool becomes 1 or 0 for the integer field, and is turned back to a bool when
		// shown.
		settings_AmbientOcclusion = SaveLoad.GetSettings_AmbientOcclusion() ? 1 : 0;
		settings_VolumeMusic = SaveLoad.GetSettings_VolumeMusic();
		settings_VolumeSound = SaveLoad.GetSettings_VolumeSound();

		SetUI_AntialiasingLevel(settings_antialiasing);
		SetUI_VSync(settings_vsync);
		SetUI_ShadowQuality(settings_ShadowQuality);
		SetUI_ShadowResolution(settings_ShadowResolution);
		SetUI_AmbientOcclusion(settings_AmbientOcclusion == 1 ? true : false);
		SetUI_VolumeMusic(settings_VolumeMusic);
		SetUI_VolumeSound(settings_VolumeSound);
	}

	public void IncrementSetting(int settingIndex)
	{
		// settingIndex is read as a SettingsType; an index matching no case changes nothing.
		switch ((SettingsType)settingIndex)
		{
			case SettingsType.Antialiasing:
				// Steps 0 to 2 to 4 to 8. At 8, or at an unlisted value, nothing matches and the
				// value stays, so the top level repeats instead of wrapping.
				switch (settings_antialiasing)
				{
					case 0:
						settings_antialiasing = 2;
						break;
					case 2:
						settings_antialiasing = 4;
						break;
					case 4:
						settings_antialiasing = 8;
						break;
				}
				// The clamp keeps the value within 0 to 8, so an unlisted loaded value such as 16
				// is saved as 8.
				settings_antialiasing = Mathf.Clamp(settings_antialiasing, 0, 8);
				SetUI_AntialiasingLevel(settings_antialiasing);
				SaveLoad.SetAntialiasingLevel(settings_antialiasing);
				break;

			case SettingsType.VSync:
				// Stepping up from 1 clamps back to 1, so VSync never goes past On.
				settings_vsync = Mathf.Clamp(settings_vsync + 1, 0, 1);
				SetUI_VSync(settings_vsync);
				SaveLoad.SetVSyncCount(settings_vsync);
				break;

			case SettingsType.ShadowQuality:
				// The top is the count of enum names minus one: if the enum has values 0 to 4,
				// stepping up from 4 stays at 4. This treats the enum values as running 0, 1, 2
				// and so on without gaps.
				settings_ShadowQuality = (Settings_ShadowQuality)Mathf.Clamp((int)settings_ShadowQuality + 1, 0, Enum.GetNames(typeof(Settings_ShadowQuality)).Length - 1);
				SetUI_ShadowQuality(settings_ShadowQuality);
				SaveLoad.SetShadowQuality(settings_ShadowQuality);
				break;

			case SettingsType.ShadowResolution:

				// Same clamp for Unity's ShadowResolution, whose four values run 0 to 3, so
				// VeryHigh is the ceiling.
				settings_ShadowResolution = (ShadowResolution)Mathf.Clamp((int)settings_ShadowResolution + 1, 0, Enum.GetNames(typeof(ShadowResolution)).Length - 1);
				SetUI_ShadowResolution(settings_ShadowResolution);
				SaveLoad.SetShadowResolution(settings_ShadowResolution);
				break;

			case SettingsType.AmbientOcclusion:
				settings_AmbientOcclusion = Mathf.Clamp(settings_AmbientOcclusion + 1, 0, 1);
				bool ao_on = settings_AmbientOcclusion == 1 ? true : false;
				SetUI_AmbientOcclusion(ao_on);
				SaveLoad.SetAmbientOcclusion(ao_on);
				break;

			case SettingsType.VolumeMusic:
				// Add a tenth, clamp to 0 to 1, then round to the nearest tenth: 0.7 + 0.1 gives
				// about 0.8000001, which rounds to 8 and back to 0.8, so repeated presses do not
				// drift.
				settings_VolumeMusic = Mathf.Clamp01(settings_VolumeMusic + 0.1f);
				settings_VolumeMusic = Mathf.RoundToInt(settings_VolumeMusic * 10);
				settings_VolumeMusic = settings_VolumeMusic / 10;
				SetUI_VolumeMusic(settings_VolumeMusic);
				SaveLoad.SetVolumeMusic(settings_VolumeMusic);
				break;

			case SettingsType.VolumeSound:
				// Sound volume uses the same tenth steps, so at 1.0 a further step stays at 1.0.
				settings_VolumeSound = Mathf.Clamp01(settings_VolumeSound + 0.1f);
				settings_VolumeSound = Mathf.RoundToInt(settings_VolumeSound * 10);
				settings_VolumeSound = settings_VolumeSound / 10;
				SetUI_VolumeSound(settings_VolumeSound);
				SaveLoad.SetVolumeSound(settings_VolumeSound);
				break;
		}
	}
	public void DecrementSetting(int settingIndex)
	{
		switch ((SettingsType)settingIndex)
		{
			case SettingsType.Antialiasing:
				// Steps 8 to 4 to 2 to 0, mirroring the increase; 0 or an unlisted value stays as
				// it is before the clamp.
				switch (settings_antialiasing)
				{
					case 8:
						settings_antialiasing = 4;
						break;
					case 4:
						settings_antialiasing = 2;
						break;
					case 2:
						settings_antialiasing = 0;
						break;
				}
				settings_antialiasing = Mathf.Clamp(settings_antialiasing, 0, 8);
				SetUI_AntialiasingLevel(settings_antialiasing);
				SaveLoad.SetAntialiasingLevel(settings_antialiasing);
				break;

			case SettingsType.VSync:
				// Going down from 0 clamps back to 0, so Off is the floor.
				settings_vsync = Mathf.Clamp(settings_vsync - 1, 0, 1);
				SetUI_VSync(settings_vsync);
				SaveLoad.SetVSyncCount(settings_vsync);
				break;

			case SettingsType.ShadowQuality:
				// The lower bound of 0 keeps the first enum value as the floor.
				settings_ShadowQuality = (Settings_ShadowQuality)Mathf.Clamp((int)settings_ShadowQuality - 1, 0, Enum.GetNames(typeof(Settings_ShadowQuality)).Length - 1);
				SetUI_ShadowQuality(settings_ShadowQuality);
				SaveLoad.SetShadowQuality(settings_ShadowQuality);
				break;

			case SettingsType.ShadowResolution:
				settings_ShadowResolution = (ShadowResolution)Mathf.Clamp((int)settings_ShadowResolution - 1, 0, Enum.GetNames(typeof(ShadowResolution)).Length - 1);
				SetUI_ShadowResolution(settings_ShadowResolution);
				SaveLoad.SetShadowResolution(settings_ShadowResolution);
				break;

			case SettingsType.AmbientOcclusion:
				settings_AmbientOcclusion = Mathf.Clamp(settings_AmbientOcclusion - 1, 0, 1);
				bool ao_on = settings_AmbientOcclusion == 1 ? true : false;
				SetUI_AmbientOcclusion(ao_on);
				SaveLoad.SetAmbientOcclusion(ao_on);
				break;

			case SettingsType.VolumeMusic:
				// Lowering 0.1 gives about 0, which rounds to 0; further steps clamp at 0, so the
				// volume never goes negative.
				settings_VolumeMusic = Mathf.Clamp01(settings_VolumeMusic - 0.1f);
				settings_VolumeMusic = Mathf.RoundToInt(settings_VolumeMusic * 10);
				settings_VolumeMusic = settings_VolumeMusic / 10;
				SetUI_VolumeMusic(settings_VolumeMusic);
				SaveLoad.SetVolumeMusic(settings_VolumeMusic);
				break;

			case SettingsType.VolumeSound:
				settings_VolumeSound = Mathf.Clamp01(settings_VolumeSound - 0.1f);
				settings_VolumeSound = Mathf.RoundToInt(settings_VolumeSound * 10);
				settings_VolumeSound = settings_VolumeSound / 10;
				SetUI_VolumeSound(settings_VolumeSound);
				SaveLoad.SetVolumeSound(settings_VolumeSound);
				break;
		}
	}

}
