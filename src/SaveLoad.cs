/*
 * Keeps game progress and options in two in-memory string-to-string maps and stores them as YAML.
 * CloudData holds level badges, time records, the last played level and deathmatch options, and
 * goes to a save file; LocalData holds video and audio settings and goes to a separate settings
 * file. LoadAll reads both files and then applies the settings to Unity's QualitySettings and the
 * music manager, while SaveAll rewrites both files whole. Typed getters parse the stored strings
 * and fall back to fixed defaults when a key is absent, so they work before LoadAll. Public
 * settings setters apply, store and save at once; level and deathmatch setters only change memory
 * until the next SaveAll.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

public static class SaveLoad
{
    /// <summary>
    /// Level keys follow "LevelData.&lt;LevelID&gt;.&lt;LevelDataKeyType name&gt;", alongside the
    /// PlayerData and Config keys. The map starts empty, so reads before LoadAll return defaults.
    /// </summary>
    private static Dictionary<string, string> CloudData= new Dictionary<string, string>();
    /// <summary>
    /// Holds only the Settings.* keys and is written to the settings file; LoadAll replaces this
    /// instance with the deserialized map.
    /// </summary>
    private static Dictionary<string, string> LocalData = new Dictionary<string, string>();

    /// <summary>
    /// Computed on every access: on Android it is a fixed absolute app data directory, and on every
    /// other platform it is Application.persistentDataPath. LoadAll and SaveAll both use it, so
    /// changing it moves where saves are read and written.
    /// </summary>
    private static string SaveFilePath
    {
        get
        {
            string pathBase = String.Empty;
            if(Application.platform == RuntimePlatform.Android)
            {
                //Use this for Android (using local file system)
                pathBase = @"/data/data/torviza.superbunnyman/files/";
            }
            else
            {
                //Use this for Windows (using App Data folder)
                pathBase = Application.persistentDataPath;                   
            }
            return Path.Combine(pathBase, "SBM_SaveData.sav");
        }
    }

    /// <summary>
    /// Uses the same directory choice as SaveFilePath and differs only in file name, so the two
    /// files always sit side by side.
    /// </summary>
    private static string SettingsFilePath
    {
        get
        {
            string pathBase = String.Empty;
            if(Application.platform == RuntimePlatform.Android)
            {
                //Use this for Android (using local file system)
                pathBase = @"/data/data/torviza.superbunnyman/files/";
            }
            else
            {
                //Use this for Windows (using App Data folder)
                pathBase = Application.persistentDataPath;                   
            }
            return Path.Combine(pathBase, "SBM_Settings.set");
        }
    }

    //Example Key value: "LevelData.3.BadgeUnlocked_Carrot" => "True"
    const string Key_Settings_Antialiasing = "Settings.Antialiasing";
    const string Key_Settings_VSync = "Settings.VSync";
    const string Key_Settings_ShadowQuality = "Settings.ShadowQuality";
    const string Key_Settings_ShadowResolution = "Settings.ShadowResolution";
    const string Key_Settings_AmbientOcclusion = "Settings.AmbientOcclusion";
    const string Key_Settings_VolumeMusic = "Settings.VolumeMusic";
    const string Key_Settings_VolumeSound = "Settings.VolumeSound";
    /// <summary>
    /// The PlayerData and Config keys are kept in CloudData, while the Settings keys above are kept
    /// in LocalData.
    /// </summary>
    const string Key_PlayerData_LastPlayedLevelCampaign = "PlayerData.LastPlayedLevelCampaign";
    const string Key_Config_Deathmatch_LivesPerRound = "Config.Deathmatch.LivesPerRound";
    const string Key_Config_Deathmatch_CrunchyNecks = "Config.Deathmatch.CrunchyNecks";
    const string Key_Config_Deathmatch_SweatyHands = "Config.Deathmatch.SweatyHands";

    #region Basic and generic functions
    /// <summary>
    /// Replaces both stores from disk. A missing file leaves that store as it was, which is empty
    /// on a first run, and the null checks turn a null deserializer result into an empty map.
    /// </summary>
    public static void LoadAll()
    {
        //Load CloudData
        if (File.Exists(SaveFilePath))
        {
            StringReader saveReader = new StringReader(File.ReadAllText(SaveFilePath));

            //Create naming convention that reads member names in YAML as camelCased
            var namingConvention = new CamelCaseNamingConvention();
            //Create deserializer instance
            var deserializer = new Deserializer(namingConvention: namingConvention);
            CloudData = deserializer.Deserialize<Dictionary<string, string>>(saveReader);
        }
        if(CloudData == null)
        {
            CloudData = new Dictionary<string, string>();
        }

        //Load LocalData
        if (File.Exists(SettingsFilePath))
        {
            StringReader saveReader = new StringReader(File.ReadAllText(SettingsFilePath));

            //Create naming convention that reads member names in YAML as camelCased
            var namingConvention = new CamelCaseNamingConvention();
            //Create deserializer instance
            var deserializer = new Deserializer(namingConvention: namingConvention);
            LocalData = deserializer.Deserialize<Dictionary<string, string>>(saveReader);
        }
        if(LocalData == null)
        {
            LocalData = new Dictionary<string, string>();
        }

        // Runs only after both stores are loaded. Each setter it reaches writes its value back and
        // saves, so an absent key ends up on disk with its default; for example, a missing VSync
        // key is stored as "0".
        LoadAndApplySettings();
    }

    /// <summary>
    /// Serializes each store to YAML in memory, then overwrites its file with a single
    /// WriteAllText. Every call rewrites both files, even if only one store changed.
    /// </summary>
    public static void SaveAll()
    {
        //Create serializer instance
        var yaml = new StringBuilder();
        var saveSerializer = new Serializer();
        saveSerializer.Serialize(new StringWriter(yaml), CloudData);
        // Write our YAML string to our file.
        File.WriteAllText(SaveFilePath, yaml.ToString());

        //Create serializer instance
        yaml = new StringBuilder();
        var settingsSerializer = new Serializer();
        settingsSerializer.Serialize(new StringWriter(yaml), LocalData);
        // Write our YAML string to our file.
        File.WriteAllText(SettingsFilePath, yaml.ToString());
    }

    /// <summary>
    /// Adds the key or overwrites its value, so a duplicate key never throws. In this class only
    /// the Deathmatch setters use it; the other setters repeat the same add-or-replace inline.
    /// </summary>
    private static void WriteKeyValue(Dictionary<string, string> dataStore, string key, string value)
    {
        if(dataStore.ContainsKey(key) == false)
        {
            dataStore.Add(key, value);
        }
        else
        {
            dataStore[key] = value;
        }
    }

    /// <summary>
    /// For example, LevelID "3" with BadgeUnlocked_Carrot gives "LevelData.3.BadgeUnlocked_Carrot".
    /// Campaign wrappers pass the index as a string, so a string LevelID "3" and campaign index 3
    /// share the same keys.
    /// </summary>
    private static string ConstructLevelKey(string LevelID, LevelDataKeyType keyType)
    {
        return "LevelData" + "." + LevelID + "." + keyType.ToString();
    }

    /// <summary>
    /// Always writes to CloudData, so level data is stored with the save file and not the settings
    /// file.
    /// </summary>
    private static void SetLevelData(string LevelID, string value, LevelDataKeyType dataKeyType)
    {
        string key = ConstructLevelKey(LevelID, dataKeyType);
        if (CloudData.ContainsKey(key) == false)
        {
            CloudData.Add(key, value);
        }
        else
        {
            CloudData[key] = value;
        }
    }

    /// <summary>
    /// Returns null for an unknown level or key type instead of throwing. BadgeIsUnlocked then
    /// reads false, and the time record parser falls back to -1.
    /// </summary>
    private static string GetLevelData(string LevelID, LevelDataKeyType dataKeyType)
    {
        string key = ConstructLevelKey(LevelID, dataKeyType);
        if (CloudData.ContainsKey(key) == true)
        {
            return CloudData[ConstructLevelKey(LevelID, dataKeyType)];
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region Campaign: BadgeUnlock
    /// <summary>
    /// Counts entries whose key contains one of the three badge type names and whose value is
    /// exactly "True", across every level ID in CloudData. CoopCompletion badges are not counted,
    /// because "BadgeUnlocked_CoopCompletion" does not contain "BadgeUnlocked_Completion".
    /// </summary>
    public static int GetCampaignBadgeCount()
    {
        int unlockedBadges = 0;
        foreach (KeyValuePair<string, string> keyval in CloudData)
        {
            if (keyval.Key.Contains(LevelDataKeyType.BadgeUnlocked_Completion.ToString())
                || keyval.Key.Contains(LevelDataKeyType.BadgeUnlocked_TimeAttack.ToString())
                || keyval.Key.Contains(LevelDataKeyType.BadgeUnlocked_Carrot.ToString()))
            {
                if (keyval.Value == "True")
                {
                    unlockedBadges++;
                }
            }
        }
        return unlockedBadges;
    }

    /// <summary>
    /// Campaign index 1 is never locked. Any other index stays locked while the total badge count
    /// is below that level's BadgeUnlockRequirement: 4 badges against a requirement of 6 keeps it
    /// locked, and 6 unlocks it.
    /// </summary>
    public static bool CampaignLevelIsLocked(int CampaignIndex)
    {
        if (CampaignIndex == 1)
        {
            return false;
        }
        else
        {
            // LevelManager.CampaignLevels is indexed directly by CampaignIndex, so the index must
            // be valid for that collection.
            return SaveLoad.GetCampaignBadgeCount() < LevelManager.CampaignLevels[CampaignIndex].BadgeUnlockRequirement;
        }
    }
    #endregion

    #region Level: BadgeUnlock
    /// <summary>
    /// Maps the badge type to its key type; any BadgeType other than the three checked falls back
    /// to BadgeUnlocked_Completion. Only the exact string "True" counts, so a missing key or any
    /// other value reads as locked.
    /// </summary>
    public static bool BadgeIsUnlocked(string LevelID, BadgeType badgeType)
    {
        LevelDataKeyType dataKey = LevelDataKeyType.BadgeUnlocked_Completion;
        if (badgeType == BadgeType.TimeAttack)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_TimeAttack;
        }
        else if (badgeType == BadgeType.Carrot)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_Carrot;
        }
        else if (badgeType == BadgeType.CoopCompletion)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_CoopCompletion;
        }
        return (GetLevelData(LevelID, dataKey) == "True");
    }

    /// <summary>
    /// Convenient wrapper for CampaignIndex
    /// </summary>
    /// <param name="CampaignIndex"></param>
    /// <param name="badgeType"></param>
    /// <returns></returns>
    public static bool CampaignBadgeIsUnlocked(int CampaignIndex, BadgeType badgeType)
    {
        // Uses the decimal string of the index as the LevelID, which is the same key
        // SetBadgeUnlocked_CampaignLevel writes.
        return BadgeIsUnlocked(CampaignIndex.ToString(), badgeType);
    }

    /// <summary>
    /// Uses the same badge-to-key mapping as BadgeIsUnlocked and only ever writes "True", so no
    /// method here relocks a badge. The change stays in memory until SaveAll.
    /// </summary>
    public static void SetBadgeUnlocked_Level(string LevelID, BadgeType badgeType)
    {
        LevelDataKeyType dataKey = LevelDataKeyType.BadgeUnlocked_Completion;
        if (badgeType == BadgeType.TimeAttack)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_TimeAttack;
        }
        else if (badgeType == BadgeType.Carrot)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_Carrot;
        }
        else if (badgeType == BadgeType.CoopCompletion)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_CoopCompletion;
        }
        SetLevelData(LevelID, "True", dataKey);
    }

    /// <summary>
    /// Convenient wrapper for CampaignIndex
    /// </summary>
    /// <param name="CampaignIndex"></param>
    /// <param name="badgeType"></param>
    public static void SetBadgeUnlocked_CampaignLevel(int CampaignIndex, BadgeType badgeType)
    {
        // Same mapping as SetBadgeUnlocked_Level, written under CampaignIndex.ToString(), so it
        // matches SetBadgeUnlocked_Level(CampaignIndex.ToString(), badgeType).
        LevelDataKeyType dataKey = LevelDataKeyType.BadgeUnlocked_Completion;
        if (badgeType == BadgeType.TimeAttack)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_TimeAttack;
        }
        else if (badgeType == BadgeType.Carrot)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_Carrot;
        }
        else if (badgeType == BadgeType.CoopCompletion)
        {
            dataKey = LevelDataKeyType.BadgeUnlocked_CoopCompletion;
        }
        SetLevelData(CampaignIndex.ToString(), "True", dataKey);
    }
    #endregion

    #region Level: TimeRecord
    /// <summary>
    /// A missing or unparsable record reads as -1.
    /// </summary>
    public static int GetLevelTimeRecord_ms(string LevelID)
    {
        int timeRecord = -1;
        if (int.TryParse(GetLevelData(LevelID, LevelDataKeyType.TimeRecord_ms), out timeRecord) == false)
        {
            // TryParse leaves 0 in timeRecord when it fails, including for the null that a missing
            // key produces. This reset is what turns such cases into -1.
            timeRecord = -1;
        }
        return timeRecord;
    }

    /// <summary>
    /// Convenient wrapper for CampaignIndex
    /// </summary>
    /// <param name="CampaignIndex"></param>
    /// <returns></returns>
    public static int GetCampaignLevelTimeRecord_ms(int CampaignIndex)
    {
        return GetLevelTimeRecord_ms(CampaignIndex.ToString());
    }

    /// <summary>
    /// Overwrites any stored value without comparing it to the existing one, so a slower time
    /// passed here replaces a faster record.
    /// </summary>
    public static void SetLevelTimeRecord(string LevelID, int newRecord_ms)
    {
        SetLevelData(LevelID, newRecord_ms.ToString(), LevelDataKeyType.TimeRecord_ms);
    }

    /// <summary>
    /// Convenient wrapper for CampaignIndex
    /// </summary>
    /// <param name="CampaignIndex"></param>
    /// <param name="newRecord_ms"></param>
    public static void SetCampaignLevelTimeRecord(int CampaignIndex, int newRecord_ms)
    {
        // Writes the same key as SetLevelTimeRecord(CampaignIndex.ToString(), newRecord_ms).
        SetLevelData(CampaignIndex.ToString(), newRecord_ms.ToString(), LevelDataKeyType.TimeRecord_ms);
    }
    #endregion
    
    #region LastPlayedLevel
    /// <summary>
    /// Stored in CloudData, so it reaches disk only on the next SaveAll.
    /// </summary>
    public static void SetLastPlayedCampaignLevel(int CampaignIndex)
    {
        string key = Key_PlayerData_LastPlayedLevelCampaign;
        if (CloudData.ContainsKey(key) == false)
        {
            CloudData.Add(key, CampaignIndex.ToString());
        }
        else
        {
            CloudData[key] = CampaignIndex.ToString();
        }
    }

    /// <summary>
    /// Defaults to 1 when unset, which is the one index CampaignLevelIsLocked never locks. A stored
    /// value that is not an integer makes int.Parse throw.
    /// </summary>
    public static int GetLastPlayedCampaignLevelIndex()
    {
        string key = Key_PlayerData_LastPlayedLevelCampaign;
        if (CloudData.ContainsKey(key) == true)
        {
            return int.Parse(CloudData[key]);
        }
        else
        {
            return 1;
        }
    }
    #endregion
    #region Settings: Video
    /// <summary>
    /// The private SetSettings_* methods only write LocalData. The public setters in the apply
    /// region call them after changing the engine setting, then save.
    /// </summary>
    private static void SetSettings_Antialiasing(int XTimes)
    {
        string key = Key_Settings_Antialiasing;
        string value = XTimes.ToString();
        if (LocalData.ContainsKey(key) == false)
        {
            LocalData.Add(key, value);
        }
        else
        {
            LocalData[key] = value;
        }
    }

    /// <summary>
    /// Defaults to 0 when unset. The stored number is the one passed on to
    /// QualitySettings.antiAliasing.
    /// </summary>
    public static int GetSettings_Antialiasing()
    {
        string key = Key_Settings_Antialiasing;
        if(LocalData.ContainsKey(key) == true)
        {
            return int.Parse(LocalData[key]);
        }
        //Else, use the Default value
        return 0;
    }

    private static void SetSettings_AmbientOcclusion(bool AO_on)
    {
        string key = Key_Settings_AmbientOcclusion;
        // Stores "True" or "False", spellings that bool.Parse in the getter accepts.
        string value = (AO_on == true) ? "True" : "False";
        if (LocalData.ContainsKey(key) == false)
        {
            LocalData.Add(key, value);
        }
        else
        {
            LocalData[key] = value;
        }
    }

    public static bool GetSettings_AmbientOcclusion()
    {
        string key = Key_Settings_AmbientOcclusion;
        if(LocalData.ContainsKey(key) == true)
        {
            return bool.Parse(LocalData[key]);
        }
        //Else, use the Default value
        return true;
    }

    private static void SetSettings_VSync(int vsyncCount)
    {
        string key = Key_Settings_VSync;
        string value = vsyncCount.ToString();
        if (LocalData.ContainsKey(key) == false)
        {
            LocalData.Add(key, value);
        }
        else
        {
            LocalData[key] = value;
        }
    }

    /// <summary>
    /// Returns the value given to SetVSyncCount before clamping, so it can lie outside 0..1: a
    /// stored 2 reads back as 2 while the engine uses 1.
    /// </summary>
    public static int GetSettings_VSync()
    {
        string key = Key_Settings_VSync;
        if(LocalData.ContainsKey(key) == true)
        {
            return int.Parse(LocalData[key]);
        }
        //Else, use the Default value
        return 0;
    }

    private static void SetSettings_ShadowQuality(Settings_ShadowQuality shadowQualitySetting)
    {
        string key = Key_Settings_ShadowQuality;
        // Stored as the enum member name, for example "High", which Enum.Parse in the getter turns
        // back into the value. Renaming a member stops earlier stored names from parsing.
        string value = shadowQualitySetting.ToString();
        if (LocalData.ContainsKey(key) == false)
        {
            LocalData.Add(key, shadowQualitySetting.ToString());
        }
        else
        {
            LocalData[key] = value;
        }
    }

    public static Settings_ShadowQuality GetSettings_ShadowQuality()
    {
        string key = Key_Settings_ShadowQuality;
        if (LocalData.ContainsKey(key) == true)
        {
            string storedValue = LocalData[key];
            // Enum.Parse here is case-sensitive and throws for a name that is not a member.
            return (Settings_ShadowQuality)System.Enum.Parse(typeof(Settings_ShadowQuality), storedValue);
        }
        //Else, use the Default value
        return Settings_ShadowQuality.Medium;
    }

    private static void SetSettings_ShadowResolution(ShadowResolution shadowResolution)
    {
        string key = Key_Settings_ShadowResolution;
        // Uses the same name-based storage as shadow quality, with UnityEngine.ShadowResolution
        // member names such as "Medium".
        string value = shadowResolution.ToString();
        if (LocalData.ContainsKey(key) == false)
        {
            LocalData.Add(key, shadowResolution.ToString());
        }
        else
        {
            LocalData[key] = value;
        }
    }

    public static ShadowResolution GetSettings_ShadowResolution()
    {
        if (LocalData == null)
        {
            LoadAll();
        }
        string key = Key_Settings_ShadowResolution;
        if (LocalData.ContainsKey(key) == true)
        {
            string storedValue = LocalData[key];
            return (ShadowResolution)System.Enum.Parse(typeof(ShadowResolution), storedValue);
        }
        //Else, use the Default value
        return ShadowResolution.Medium;
    }
    #endregion
    #region Settings: Audio
    private static void SetSettings_VolumeMusic(float volume)
    {
        string key = Key_Settings_VolumeMusic;
        // float.ToString and float.Parse both use the current culture, so the text round-trips
        // while that culture stays the same between save and load.
        string value = volume.ToString();
        if (LocalData.ContainsKey(key) == false)
        {
            LocalData.Add(key, value);
        }
        else
        {
            LocalData[key] = value;
        }
    }

    public static float GetSettings_VolumeMusic()
    {
        string key = Key_Settings_VolumeMusic;
        if (LocalData.ContainsKey(key) == true)
        {
            return float.Parse(LocalData[key]);
        }
        //Else, use the Default value
        return 1.0f;//100%
    }

    private static void SetSettings_VolumeSound(float volume)
    {
        string key = Key_Settings_VolumeSound;
        string value = volume.ToString();
        if (LocalData.ContainsKey(key) == false)
        {
            LocalData.Add(key, value);
        }
        else
        {
            LocalData[key] = value;
        }
    }

    public static float GetSettings_VolumeSound()
    {
        string key = Key_Settings_VolumeSound;
        if (LocalData.ContainsKey(key) == true)
        {
            // Sound emitters read this value when they start or play, so a change affects sounds
            // started afterwards, not ones already playing.
            return float.Parse(LocalData[key]);
        }
        //Else, use the Default value
        return 1.0f;//100%
    }
    #endregion

    #region Settings: Apply to system settings
    /// <summary>
    /// Applies the value to the engine immediately, records it in LocalData, then saves both files.
    /// </summary>
    public static void SetAntialiasingLevel(int XTimes)
    {
        QualitySettings.antiAliasing = XTimes;
        SetSettings_Antialiasing(XTimes);
        SaveAll();
    }

    public static void SetVSyncCount(int vsynccount)
    {
        // The engine gets the value clamped to 0 or 1 (3 becomes 1, -1 becomes 0), but the
        // unclamped value is what gets stored.
        QualitySettings.vSyncCount = Mathf.Clamp(vsynccount, 0, 1);
        SetSettings_VSync(vsynccount);
        SaveAll();
    }

    public static void SetShadowQuality(Settings_ShadowQuality qualityLevel)
    {
        // Off disables shadows and leaves shadowCascades unchanged. Low allows hard shadows only,
        // with no cascades, and Medium allows soft shadows with no cascades. High and VeryHigh use
        // 2 and 4 cascades. A value matching no case changes no engine setting but is still
        // stored.
        switch (qualityLevel)
        {
            case Settings_ShadowQuality.Off:
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            case Settings_ShadowQuality.Low:
                QualitySettings.shadows = ShadowQuality.HardOnly;
                QualitySettings.shadowCascades = 0;
                break;
            case Settings_ShadowQuality.Medium:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowCascades = 0;
                break;
            case Settings_ShadowQuality.High:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowCascades = 2;
                break;
            case Settings_ShadowQuality.VeryHigh:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowCascades = 4;
                break;
        }
        SetSettings_ShadowQuality(qualityLevel);
        SaveAll();
    }

    public static void SetShadowResolution(ShadowResolution shadowResolution)
    {
        QualitySettings.shadowResolution = shadowResolution;
        SetSettings_ShadowResolution(shadowResolution);
        SaveAll();
    }

    /// <summary>
    /// Ambient occlusion is only stored here; nothing in this class changes an engine setting for
    /// it.
    /// </summary>
    public static void SetAmbientOcclusion(bool AO_on)
    {
        SetSettings_AmbientOcclusion(AO_on);
        SaveAll();
    }

    public static void SetVolumeMusic(float value)
    {
        SetSettings_VolumeMusic(value);
        SaveAll();
        // Notifies the music manager after saving. MusicManager.Instance is dereferenced here, and
        // this also runs during LoadAll.
        MusicManager.Instance.OnMusicVolumeChanged(value);
    }

    /// <summary>
    /// Only stores and saves; sound effect volume takes effect through readers of
    /// GetSettings_VolumeSound.
    /// </summary>
    public static void SetVolumeSound(float value)
    {
        SetSettings_VolumeSound(value);
        SaveAll();
    }

    /// <summary>
    /// Read data from YAML files and apply the settings. Used at the beginning of the game.
    /// </summary>
    public static void LoadAndApplySettings()
    {
        // Each getter runs before its setter, so the stored value, or its default, is what gets
        // applied. Every setter also calls SaveAll, so one full run writes both files seven times.
        SetAntialiasingLevel(GetSettings_Antialiasing());
        SetVSyncCount(GetSettings_VSync());
        SetShadowQuality(GetSettings_ShadowQuality());
        SetShadowResolution(GetSettings_ShadowResolution());
        SetAmbientOcclusion(GetSettings_AmbientOcclusion());

        SetVolumeMusic(GetSettings_VolumeMusic());
        SetVolumeSound(GetSettings_VolumeSound());
    }
    #endregion

    #region DeathmatchConfig
    /// <summary>
    /// Deathmatch options live in CloudData and reach disk only on a later SaveAll.
    /// </summary>
    public static void SetConfig_Deathmatch_LivesPerRound(int livesPerRound)
    {
        string key = Key_Config_Deathmatch_LivesPerRound;
        string value = livesPerRound.ToString();
        WriteKeyValue(CloudData, key, value);
    }

    /// <summary>
    /// Defaults to 10 lives when unset; stored text that is not an integer makes int.Parse throw.
    /// </summary>
    public static int GetConfig_Deathmatch_LivesPerRound()
    {
        string key = Key_Config_Deathmatch_LivesPerRound;
        if (CloudData.ContainsKey(key) == true)
        {
            return int.Parse(CloudData[key]);
        }
        //Else, use the Default value
        return 10;
    }

    public static void SetConfig_Deathmatch_CrunchyNecks(bool crunchyNecks)
    {
        string key = Key_Config_Deathmatch_CrunchyNecks;
        string value = (crunchyNecks == true) ? "True" : "False";
        WriteKeyValue(CloudData, key, value);
    }

    /// <summary>
    /// Both deathmatch toggles default to true when unset; stored text other than a bool spelling
    /// makes bool.Parse throw.
    /// </summary>
    public static bool GetConfig_Deathmatch_CrunchyNecks()
    {
        string key = Key_Config_Deathmatch_CrunchyNecks;
        if (CloudData.ContainsKey(key) == true)
        {
            return bool.Parse(CloudData[key]);
        }
        //Else, use the Default value
        return true;
    }

    public static void SetConfig_Deathmatch_SweatyHands(bool sweatyHands)
    {
        string key = Key_Config_Deathmatch_SweatyHands;
        string value = (sweatyHands == true) ? "True" : "False";
        WriteKeyValue(CloudData, key, value);
    }

    public static bool GetConfig_Deathmatch_SweatyHands()
    {
        string key = Key_Config_Deathmatch_SweatyHands;
        if (CloudData.ContainsKey(key) == true)
        {
            return bool.Parse(CloudData[key]);
        }
        //Else, use the Default value
        return true;
    }
    #endregion
}
