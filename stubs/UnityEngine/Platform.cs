// Stand-in for the engine's platform services: input state set by the host each frame, the
// application (data folder, quit), PlayerPrefs kept in that folder, layers and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>Input read from state the host sets; a press is "down" in the next frame only.</summary>
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        /// <summary>Holds or releases a key (by KeyCode name), a mouse button ("Mouse0") or an input button.</summary>
        public static void SetButton(string name, bool isHeld)
        {
            if (isHeld && held.Add(name)) down.Add(name);
            if (!isHeld && held.Remove(name)) up.Add(name);
        }

        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void EndFrame() { down.Clear(); up.Clear(); mouseScrollDelta = default(Vector2); }
        internal static void Clear() { held.Clear(); EndFrame(); axes.Clear(); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        /// <summary>A raw joystick button name is a key name, not an Input Manager button: the engine throws.</summary>
        public static bool GetButtonDown(string buttonName) { if (buttonName.StartsWith("joystick ")) throw new ArgumentException("Input Button " + buttonName + " is not setup."); return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
        /// <summary>A key by its name, e.g. "joystick 1 button 0".</summary>
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetMouseButton(int button) { return held.Contains("Mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("Mouse" + button); }
        public static bool anyKeyDown { get { return down.Any(n => Enum.TryParse(n, out KeyCode _)); } }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, OSXPlayer, Android }

    public static class Application
    {
        /// <summary>The data folder; the host points it somewhere, tests at a temporary one.</summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "platformer-data");
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isLoadingLevel { get { return Engine.pendingScene != null; } }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>Key-value preferences written to a file in the data folder on Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Values[key]) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return HasKey(key) ? float.Parse(Values[key], System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "HideFromPhysicsAndRender" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }

    public class AsyncOperation { }

    /// <summary>Loads a scene at the end of the current frame (at once outside a frame): drops every
    /// object not kept with DontDestroyOnLoad, then has the host's Engine.SceneBuilder build it.</summary>
    public static class SceneManager
    {
        private static Scene active;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
            if (!Engine.inFrame) Load();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        internal static void Load()
        {
            string sceneName = Engine.pendingScene;
            foreach (var go in Engine.objects.ToList()) if (go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
            active = new Scene { name = sceneName };
            Engine.pendingScene = null;
            Engine.Build(() => Engine.SceneBuilder(sceneName));
        }
    }
}
