/*
 * Builds the main menu scene in code. The MenuManager is created first because its methods become
 * the listeners of every button, toggle and slider made afterwards. The panels, level toggles,
 * goal transition effect, camera, ragdoll, clouds, music and screen fader are built next, and most
 * of them are handed to the MenuManager by a single Set call at the end, once they all exist. The
 * small helpers each create a named child object with one component, wire its callback and return
 * it, so a caller can build a control inside that Set call.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The main menu: MenuManager's title, level select (worlds 1-5, levels 1-40 on toggles) and
    /// settings panels, the goal exit effect, music, the dancing ragdoll, camera, clouds and UI movers.</summary>
    static void Menu()
    {
        var menu = Obj("MenuManager").AddComponent<MenuManager>();
        Obj("EventSystem").AddComponent<EventSystem>();
        Obj("PlayerManager").AddComponent<PlayerManager>();
        var canvas = Obj("Canvas");
        var main = MenuPanel("MainMenuPanel", canvas, 0);
        var m = main.gameObject;
        var levels = MenuPanel("LevelSelectPanel", canvas, 0);
        // MenuPanel makes each panel 1920 wide, so x = -1920 puts the settings panel one full
        // panel to the left of the main and level panels, which sit at 0.
        var settings = MenuPanel("SettingsPanel", canvas, -1920);
        MenuButton(main, "Play", menu.TransitionToLevelSelectPanel);
        MenuButton(main, "Settings", menu.TransitionToSettingsPanel);
        MenuButton(main, "Quit", menu.TransitionToQuit);
        Obj("BadgeCount", m).AddComponent<Text>().gameObject.AddComponent<UITextBadgeCount>();
        var title = Obj("Title", m);
        title.AddComponent<Image>();
        title.AddComponent<UIRotator>();
        Add<UIScaler>(Obj("PlayPrompt", m), "TimeVsScaleX", Curve(0, 0, 1, 0.2f, 2, 0), "MaintainAspectRatio", true);
        var hint = Obj("Hint", m);
        Obj("HintText", hint).AddComponent<Text>().text = "Press Play";
        hint.AddComponent<TextFader>();
        var mover = MenuPanel("Banner", m, 0).gameObject.AddComponent<UIMover>();
        m.AddComponent<UIMoverDirector>().UIMoveEvents = new List<UIMoveEvent> { new UIMoveEvent(mover, 0.5f) };

        var group = Obj("LevelButtons", levels.gameObject).AddComponent<ToggleGroup>();
        var worlds = new GameObject[5];
        for (int w = 0; w < 5; w++)
        {
            worlds[w] = Obj("WorldPanel_" + (w + 1), group.gameObject);
            // Only worlds 0 to 3 are filled, so world 5's panel exists for MaxWorld paging but
            // holds no toggles.
            worlds[w].SetActive(w < 4); // world 5 has no levels
            // The w < 4 test also stops the inner loop, so w = 4 makes no levels; w = 2 runs n
            // from 21 to 30, giving levels 1 to 40 across the four worlds.
            for (int n = w * 10 + 1; w < 4 && n <= w * 10 + 10; n++)
            {
                var go = Obj("Level_" + n, worlds[w]);
                var toggle = go.AddComponent<Toggle>();
                toggle.group = group;
                // CampaignLevels is indexed by the level number n, from 1 to 40, not by a
                // zero-based position.
                var b = Add<UILevelButton>(go, "LevelIndex", n, "LevelScenePath", "Level_" + n, "BadgeCountUnlockRequirement", LevelManager.CampaignLevels[n].BadgeUnlockRequirement);
                // b is declared inside the loop, so each lambda captures its own button. The bool
                // is ignored, so the call also happens when the group switches a toggle off.
                toggle.onValueChanged.AddListener(on => menu.SetSelectedLevelIndex(b)); // the scene's toggle event, with its button
            }
        }
        var status = Obj("LockedStatus", levels.gameObject);
        var start = Obj("GoalStart", null, 0, 0, 10);
        var goal = Add<LevelGoal>(Obj("TransitionGoal", null, 0, 0, 10));
        goal.gameObject.AddComponent<StudioEventEmitter>().Params = MenuParams("Parameter 1", "End", "Volume");
        goal.gameObject.SetActive(false); // shown by LoadSelectedLevel
        var camera = Obj("MenuCamera", null, 0, 1, -30);
        camera.tag = "MainCamera";
        var ragdoll = Obj("Ragdoll", null, 0, 0, 5);
        // The intro curve starts at -30, the z the camera object was just placed at, and the
        // camera looks at the ragdoll.
        Add<MenuCamera>(camera, "Intro_TimeVsPosZ", Curve(0, -30, 2, -10), "LookTarget", ragdoll).gameObject.AddComponent<MoveVsTime>();
        var mesh = Obj("RagdollMesh", ragdoll).AddComponent<SkinnedMeshRenderer>();
        mesh.materials = new[] { new Material(), new Material() };
        ragdoll.AddComponent<MoveVsTime>();
        // One transform serves as the right-hand target for both D0 and D1.
        var handUp = Obj("HandUp", ragdoll, 0.5f, 1.5f).transform;
        Add<RagdollMenu>(ragdoll, "RagdollMesh", mesh, "D0_IKT_End_Hand_R", handUp, "D1_IKT_End_Hand_R", handUp,
            "MinHeadLookTargetPos", new Vector3(-1, -1, -2), "MaxHeadLookTargetPos", new Vector3(1, 1, -2), "Face_CheeseGrin_NoEyes", new Texture { name = "CheeseGrin" },
            "Face_Scared_NoEyes", new Texture { name = "Scared" }, "Face_WTF_NoEyes", new Texture { name = "WTF" });
        Add<MenuCloudSpawner>(Obj("Clouds"), "Prefab_Cloud", Obj("Cloud", prefabs.gameObject, 50));

        KeptMusicManager();
        var fader = Obj("ScreenFader", canvas);
        fader.AddComponent<Image>();
        fader.AddComponent<ScreenFader>();

        // The arguments alternate field name and value. Five world panels are passed but MaxWorld
        // is 4, matching the empty fifth world. The world, go-to-level and settings controls are
        // built inline so the manager gets references to them.
        Set(menu, "MainMenuPanel", main, "LevelSelectPanel", levels, "SettingsPanel", settings, "TitleTextImage", title.GetComponent<Image>(),
            "LevelToggleGroup", group, "WorldPanel_1", worlds[0], "WorldPanel_2", worlds[1], "WorldPanel_3", worlds[2], "WorldPanel_4", worlds[3], "WorldPanel_5", worlds[4], "MaxWorld", 4,
            "WorldDecrementButton", MenuButton(levels, "PrevWorld", menu.DecrementSelectedWorld), "WorldIncrementButton", MenuButton(levels, "NextWorld", menu.IncrementSelectedWorld),
            "GoToLevelButton", MenuButton(levels, "GoToLevel", menu.LoadSelectedLevel), "LocalUserRecordText", Obj("Record", levels.gameObject).AddComponent<Text>(),
            "TimeChallengeText", Obj("TimeChallenge", levels.gameObject).AddComponent<Text>(), "SelectionStatusObject", status,
            "SelectionStatusBadgeReqText", Obj("BadgeRequirement", status).AddComponent<Text>(),
            "TransitionEffectLevelGoal", goal, "StartPos", start.transform, "EndPos", Obj("GoalEnd", null, 0, 0, -20).transform, "MenuCamera", camera.AddComponent<Camera>(),
            "Settings_Blood", MenuToggle(settings, "Blood", menu.Settings_OnToggle_Blood),
            "Settings_MusicVolume", MenuSlider(settings, "MusicVolume", menu.Settings_OnSlider_MusicVolume), "Settings_SoundVolume", MenuSlider(settings, "SoundVolume", menu.Settings_OnSlider_SoundVolume));
        // The back buttons are made after Set and only wired to transitions; the manager is not
        // given them.
        MenuButton(levels, "LevelSelectBack", menu.TransitionLevelSelectToMainMenuPanel);
        MenuButton(settings, "SettingsBack", menu.TransitionSettingsToMainMenuPanel);
    }

    /// <summary>The MusicManager the menu keeps across scenes, placed alike in every scene (a kept one
    /// destroys a later duplicate): one emitter a Music track, World5 without music.</summary>
    static void KeptMusicManager()
    {
        var music = Obj("MusicManager");
        var emitters = new List<StudioEventEmitter>();
        // There is one emitter per name of the Music enum, added in declaration order.
        foreach (var track in System.Enum.GetNames(typeof(Music)))
        {
            var e = Obj(track + "Music", music).AddComponent<StudioEventEmitter>();
            // World5 gets an empty event path, so its emitter has no music.
            e.Event = track == "World5" ? "" : "event:/Music/" + track;
            // Only the Menu track carries the FirstVisit parameter as well as Volume.
            e.Params = track == "Menu" ? MenuParams("FirstVisit", "Volume") : MenuParams("Volume");
            emitters.Add(e);
        }
        Add<MusicManager>(music, "MusicEmitters", emitters, "MenuMusic_FadeoutTimeVsVolume", Curve(0, 1, 1, 0), "WorldMusic_FadeoutTimeVsVolume", Curve(0, 1, 2, 0));
    }

    static RectTransform MenuPanel(string name, GameObject parent, float x)
    {
        // Obj's third argument sets the panel's x offset.
        var rect = Obj(name, parent, x).AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(1920, 1080);
        return rect;
    }

    /// <summary>
    /// The parent is a Component so a panel's RectTransform can be passed directly; the button goes
    /// on a new child of its GameObject.
    /// </summary>
    static Button MenuButton(Component parent, string name, UnityAction onClick)
    {
        var button = Obj(name, parent.gameObject).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static Toggle MenuToggle(Component parent, string name, UnityAction<bool> onChange)
    {
        var toggle = Obj(name, parent.gameObject).AddComponent<Toggle>();
        // The toggle is set on before the listener is added, so building the scene does not call
        // onChange.
        toggle.isOn = true;
        toggle.onValueChanged.AddListener(onChange);
        return toggle;
    }

    static Slider MenuSlider(Component parent, string name, UnityAction<float> onChange)
    {
        var slider = Obj(name, parent.gameObject).AddComponent<Slider>();
        // The start value of 1 is also assigned before the listener is added, so no volume
        // callback fires during setup.
        slider.value = 1;
        slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    static ParamRef[] MenuParams(params string[] names)
    {
        // This gives one ParamRef per name, in the order given, with only Name set.
        return System.Array.ConvertAll(names, n => new ParamRef { Name = n });
    }
}
