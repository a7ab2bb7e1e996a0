// The host example: does the engine's part for the scripts of src/. It loads the scene named on
// the command line, then runs typed commands from standard input until they end or the game quits.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "commands: frames N | press NAME | hold NAME | release NAME | axis NAME VALUE | mouse X Y | scroll Y | click NAME | hover [NAME] | submit | move NAME | slide NAME VALUE | show NAME | track NAME X";

    public static void Main(string[] args)
    {
        // With no argument the "Logo" scene is loaded.
        Start(args.Length > 0 ? args[0] : "Logo");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) Execute(line);
        Console.WriteLine(Engine.QuitRequested ? "Quit." : "End of input.");
    }

    /// <summary>Points the engine at the data folder and the scene builder, then loads the scene.</summary>
    public static void Start(string scene)
    {
        // GAME_DATA, when set, replaces the data folder; otherwise the current path stays.
        // CreateDirectory does nothing if the folder already exists.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Application.persistentDataPath;
        Directory.CreateDirectory(Application.persistentDataPath);
        // The builder is assigned before LoadScene so that it is in place when the scene loads.
        Engine.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene(scene);
    }

    public static void Execute(string line)
    {
        // Runs of spaces collapse. An empty line yields no words, so it prints the usage.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // name is only the second word. rest joins every word after the command with single
        // spaces, so press, hold, release, click, hover, move and show accept names with spaces.
        // axis, slide and track check a fixed word count and take only one-word names. rest is ""
        // for a bare command.
        string name = words.Length > 1 ? words[1] : null, rest = string.Join(" ", words.Skip(1));
        // A case whose when-guard fails falls to default and prints the usage, for example submit
        // with nothing selected. int.Parse and float.Parse throw on text that is not a number, and
        // nothing here catches that.
        switch (words.FirstOrDefault())
        {
            case "frames" when words.Length == 2: Engine.Step(int.Parse(words[1])); break;
            // The button is down for exactly one Engine.Step() and is up again afterwards.
            case "press" when name != null: Input.SetButton(rest, true); Engine.Step(); Input.SetButton(rest, false); break;
            case "hold" when name != null: Input.SetButton(rest, true); break;
            case "release" when name != null: Input.SetButton(rest, false); break;
            case "axis" when words.Length == 3: Input.SetAxis(name, float.Parse(words[2])); break;
            case "mouse" when words.Length == 3: Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2])); break;
            // Only the vertical scroll is set. It stays set until the next scroll command.
            case "scroll" when words.Length == 2: Input.mouseScrollDelta = new Vector2(0, float.Parse(words[1])); break;
            case "click" when name != null: Click(rest); break;
            // A bare hover passes "" and clears the hover.
            case "hover": Hover(rest); break;
            case "submit" when EventSystem.current?.currentSelectedGameObject != null: EventSystem.Submit(EventSystem.current.currentSelectedGameObject); break;
            // The target is null when no object matches.
            case "move" when name != null && EventSystem.current?.currentSelectedGameObject != null: EventSystem.Move(EventSystem.current.currentSelectedGameObject, Find(rest)); break;
            case "slide" when words.Length == 3 && Find(name)?.GetComponent<Slider>() is Slider slider: slider.value = float.Parse(words[2]); break;
            case "show" when name != null: Console.WriteLine(Show(rest)); break;
            case "track" when words.Length == 3 && Find(name)?.GetComponent<MinecartCurveTrack>() is MinecartCurveTrack track:
                // Height and up take the world x, while point and direction take x relative to the
                // track's position. With the level's track at x 30, "track MinecartTrack 32" asks
                // for local 2.
                float x = float.Parse(words[2]), local = x - track.transform.position.x;
                Console.WriteLine(name + " at x " + x + ": height " + track.GetHeightAtX(x).ToString("F2") + ", point " + track.GetTrackPointAtX(local) + ", direction " + track.GetTrackDirectionAtX(local) + ", up " + track.GetTrackUpAtX(x));
                break;
            default: Console.WriteLine(Usage); break;
        }
    }

    static GameObject Find(string name)
    {
        // An object matches by its name, or, if it is a Selectable, by the text of a Text on it or
        // its children, so buttons can be named by their label. Inactive objects are candidates
        // too.
        var all = Engine.Objects.Where(o => o.name == name || o.GetComponent<Selectable>() != null && o.GetComponentInChildren<Text>()?.text == name).ToList();
        // An active match wins. Otherwise the first match is returned, or null if there is none.
        return all.FirstOrDefault(o => o.activeInHierarchy) ?? all.FirstOrDefault();
    }

    static void Click(string name)
    {
        var go = Find(name);
        // Find may return an inactive object; such an object is reported, not clicked.
        if (go == null || !go.activeInHierarchy) Console.WriteLine("no active object " + name);
        else EventSystem.Click(go);
    }

    static void Hover(string name)
    {
        var go = name == "" ? null : Find(name);
        if (name != "" && (go == null || !go.activeInHierarchy)) Console.WriteLine("no active object " + name);
        else EventSystem.Hover(go);
    }

    /// <summary>The object's active state, position, and its Text, Image colour, Toggle or Slider value.</summary>
    public static string Show(string name)
    {
        var go = Find(name);
        if (go == null) return "no object " + name;
        string s = name + ": active " + go.activeInHierarchy + ", position " + go.transform.position + ", rotation " + go.transform.eulerAngles + ", scale " + go.transform.localScale;
        if (go.GetComponent<Text>() is Text text) s += ", text \"" + text.text + "\"";
        // Text is a Graphic, so a Text object also reports its colour.
        if (go.GetComponent<Graphic>() is Graphic image) s += ", colour " + image.color + (image.enabled ? "" : " (off)");
        if (go.GetComponent<Toggle>() is Toggle toggle) s += ", on " + toggle.isOn;
        if (go.GetComponent<Slider>() is Slider slider) s += ", value " + slider.value;
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == go) s += ", selected";
        if (go.GetComponent<AudioSource>() is AudioSource audio) s += ", clip " + (audio.clip == null ? "-" : audio.clip.name) + ", volume " + audio.volume + ", playing " + audio.isPlaying;
        if (go.GetComponent<Button>() is Button button) s += ", interactable " + button.interactable;
        if (go.GetComponent<Camera>() is Camera camera) s += ", fov " + camera.fieldOfView;
        if (go.GetComponent<ParticleSystem>() is ParticleSystem ps) s += ", particles " + ps.particleCount + ", rate " + ps.emission.rate + (ps.isPlaying ? ", playing" : "");
        if (go.GetComponent<Light>() is Light light) s += ", intensity " + light.intensity.ToString("F2") + (light.enabled ? "" : " (off)");
        if (go.GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>() is Behaviour ao) s += ", ambient occlusion " + (ao.enabled ? "on" : "off");
        if (go.GetComponent<Renderer>() is Renderer renderer) s += ", textures " + string.Join(" ", renderer.materials.Select(m => m == null || m.mainTexture == null ? "-" : m.mainTexture.name)) + ", colours " + string.Join(" ", renderer.materials.Select(m => m == null ? "-" : m.color.ToString()));
        if (go.GetComponent<FMODUnity.StudioEventEmitter>() is FMODUnity.StudioEventEmitter e) s += ", playing " + e.IsPlaying() + ", " + string.Join(" ", e.Params.Select(p => p.Name + "=" + p.Value));
        return s;
    }
}
