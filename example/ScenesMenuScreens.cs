using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    /// <summary>The second menu system: UIManagerMenu slides the UIScreen screens; buttons are wired as a scene wires them.</summary>
    static void MenuScreens()
    {
        var events = Obj("EventSystem");
        events.AddComponent<EventSystem>();
        Add<StandaloneInputModule_SBM>(events, "AudioSource_SoundEffects", Obj("SoundEffects", events).AddComponent<AudioSource>());
        var camera = Obj("MainCamera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<ScreenSpaceAmbientOcclusion>();
        KeptMusicManager();
        var pm = Obj("PlayerManager").AddComponent<PlayerManager>();
        var canvas = Obj("Canvas");
        var manager = canvas.AddComponent<UIManagerMenu>();

        // Screens start inactive, off to the side; each one's back button returns to its PreviousScreen from the left.
        T Screen<T>(string name, UIScreen previous) where T : UIScreen
        {
            var go = Obj(name, canvas);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
            go.SetActive(false);
            var screen = Add<T>(go, "PreviousScreen", previous, "DirectionToPreviousScreen", ScreenTransitionDirection.Left);
            if (previous != null) Btn(go, "Back", manager.TransitionToPreviousScreen, true);
            return screen;
        }
        Button Btn(GameObject parent, string name, Action onClick, bool cancelSound = false)
        {
            var go = Obj(name, parent);
            var button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddListener(() => onClick());
            Add<UIButtonSounds>(go, "PlayCancelSoundOnSubmit", cancelSound);
            return button;
        }
        Action Go(UIScreen to) => () => { manager.SetTransitionDirection(ScreenTransitionDirection.Right); manager.TransitionToScreen(to); };

        var playerSelect = Screen<UIScreenPlayerSelect>("Screen_PlayerSelect", null);
        var gamemode = Screen<UIScreenGamemode>("Screen_Gamemode", playerSelect);
        var campaign = Screen<UIScreenCampaign>("Screen_Campaign", gamemode);
        var levelSelect = Screen<UIScreenLevelSelect>("Screen_LevelSelect", gamemode);
        var details = Screen<UIScreen>("Screen_LevelDetails", levelSelect);
        var deathmatch = Screen<UIScreenDeathmatchSettings>("Screen_DeathmatchSettings", gamemode);
        var settings = Screen<UIScreenSettings>("Screen_Settings", playerSelect);
        var controls = Screen<UIScreenSettingsControls>("Screen_Controls", settings);
        Set(manager, "FirstScreen", playerSelect);

        // Player select: a button for each player count, and the buttons that add and remove players.
        Set(playerSelect, "Buttons_PlayerCount", Enumerable.Range(1, 4).Select(n => Btn(playerSelect.gameObject, "Players_" + n, Go(gamemode))).ToList());
        Btn(playerSelect.gameObject, "AddPlayer", pm.AddPlayer);
        Btn(playerSelect.gameObject, "RemovePlayer", pm.RemovePlayer);
        Btn(playerSelect.gameObject, "Button_Settings", Go(settings));

        // Game mode: single or multiplayer panel, and the level select.
        GameObject sp = Obj("Panel_SP", gamemode.gameObject), mp = Obj("Panel_MP", gamemode.gameObject);
        Set(gamemode, "Panel_SP_Buttons", sp, "Button_SP_Campaign", Btn(sp, "Button_SP_Campaign", Go(campaign)), "Panel_MP_Buttons", mp,
            "Button_MP_CoopCampaign", Btn(mp, "Button_MP_CoopCampaign", Go(campaign)), "Button_MP_Deathmatch", Btn(mp, "Button_MP_Deathmatch", Go(deathmatch)));
        Btn(gamemode.gameObject, "Button_LevelSelect", Go(levelSelect));

        // Campaign: four world panels of ten level buttons, world paging and the level details' badges.
        var worlds = Enumerable.Range(1, 4).Select(w => Obj("World_" + w, campaign.gameObject)).ToList();
        foreach (var w in worlds) w.SetActive(false);
        for (int i = 1; i <= 40; i++)
        {
            int index = i;
            Btn(worlds[(i - 1) / 10], "CampaignLevel_" + i, () => campaign.DisplayLevelDetails(index)).gameObject.AddComponent<UILevelButton>().LevelIndex = i;
        }
        UIBadge Badge(string name)
        {
            var go = Obj(name, campaign.gameObject);
            return Add<UIBadge>(go, "Image_Badge", go.AddComponent<Image>());
        }
        Set(campaign, "WorldPanels", worlds, "Button_NextWorld", Btn(campaign.gameObject, "Button_NextWorld", campaign.IncrementWorldPanel),
            "Button_PreviousWorld", Btn(campaign.gameObject, "Button_PreviousWorld", campaign.DecrementWorldPanel), "LevelDetails_Badge_Completion",
            Badge("Badge_Completion"), "LevelDetails_Badge_TimeAttack", Badge("Badge_TimeAttack"), "LevelDetails_Badge_Carrot", Badge("Badge_Carrot"));

        // Level select: the level button prefab; the details screen plays the chosen level's scene.
        var levelButton = Obj("LevelButton", prefabs.gameObject);
        levelButton.AddComponent<Button>();
        levelButton.AddComponent<UIButtonSounds>();
        levelButton.AddComponent<UILevelButton>();
        Set(levelSelect, "Prefab_UILevelButton", levelButton, "Screen_LevelDetails", details);
        // Laid out active off to the right, so it builds its level buttons at the first frame, before it is first shown.
        levelSelect.gameObject.SetActive(true);
        levelSelect.GetScreenRect().anchoredPosition = new Vector2(800, 0);
        details.DefaultSelectedButton = Btn(details.gameObject, "Button_Play", () => SceneManager.LoadScene(levelSelect.GetSelectedLevelScenePath()));

        // Settings: each setting's up and down buttons by its index, and the controls screen.
        foreach (SettingsType type in Enum.GetValues(typeof(SettingsType)))
        {
            var button = Btn(settings.gameObject, type + "_Up", () => settings.IncrementSetting((int)type));
            Btn(settings.gameObject, type + "_Down", () => settings.DecrementSetting((int)type));
            if (settings.DefaultSelectedButton == null) settings.DefaultSelectedButton = button;
        }
        Btn(settings.gameObject, "Button_Controls", Go(controls));

        // Deathmatch settings by name.
        foreach (var name in new[] { "LivesPerRound", "CrunchyNecks", "SweatyHands" })
        {
            var button = Btn(deathmatch.gameObject, name + "_Up", () => deathmatch.Increment_DM_Setting(name));
            Btn(deathmatch.gameObject, name + "_Down", () => deathmatch.Decrement_DM_Setting(name));
            if (deathmatch.DefaultSelectedButton == null) deathmatch.DefaultSelectedButton = button;
        }

        // Controls: a binding button starts a key bind and shows its prompt.
        var bind = Btn(controls.gameObject, "Button_Bind_Jump", null);
        var assignment = Add<UIButtonInputAssignment>(bind.gameObject, "InputName", "P1_Jump", "TextButton", Obj("Text_Bind_Jump", bind.gameObject).AddComponent<Text>());
        bind.onClick.AddListener(() => { controls.BeginKeyBind(assignment); assignment.SetText("Press a key"); });
        controls.DefaultSelectedButton = bind;
    }
}
