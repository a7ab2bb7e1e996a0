using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The level editor: a grid cell is 108 pixels of `mouse X Y` at the starting zoom, cell 0,0 at 960 540.</summary>
    static void LevelEditor()
    {
        var canvas = Obj("Canvas");
        var toolbox = Obj("ToolboxPanel", canvas).AddComponent<RectTransform>();
        toolbox.sizeDelta = new Vector2(100, 400);
        // Every block type except the first enum value gets a toolbox button, each wired to its
        // own OnClick.
        foreach (var type in ((LevelBlockType[])Enum.GetValues(typeof(LevelBlockType))).Skip(1))
        {
            var tool = Add<LevelEditorToolboxButton>(Obj("Tool_" + type, toolbox.gameObject), "BlockType", type);
            tool.gameObject.AddComponent<Button>().onClick.AddListener(tool.OnClick);
        }
        var ui = Add<LevelEditorUI>(canvas, "InstructionsText", Obj("Instructions", canvas).AddComponent<Text>(), "ToolboxPanel", toolbox,
            "ToolboxButtonsPanel", toolbox.gameObject);
        // The toolbox panel's EventTrigger tells the UI when the pointer is over it.
        var trigger = toolbox.gameObject.AddComponent<EventTrigger>();
        // Pointer entry and exit on the panel call the UI; the event data is discarded.
        foreach (var (id, call) in new (EventTriggerType, Action)[] { (EventTriggerType.PointerEnter, ui.OnMouseEnterToolbox), (EventTriggerType.PointerExit, ui.OnMouseExitToolbox) })
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(e => call());
            trigger.triggers.Add(entry);
        }

        var killZone = Block<LevelBlockKillZone>("KillZone", LevelBlockType.KillZone);
        killZone.AddComponent<MeshRenderer>();
        // The kill zone is a trigger. The spring's SpringTrap sits on a child, while the spikes'
        // Spikes sits on the block itself.
        killZone.AddComponent<BoxCollider>().isTrigger = true;
        var spring = Block<LevelBlock>("Spring", LevelBlockType.Spring);
        Obj("SpringTrap", spring).AddComponent<SpringTrap>().gameObject.AddComponent<AudioSource>();
        var spikes = Block<LevelBlock>("Spikes", LevelBlockType.Spikes);
        spikes.AddComponent<Spikes>().gameObject.AddComponent<AudioSource>();

        var cam = Obj("EditorCamera", null, 0, 0, -10);
        cam.AddComponent<Camera>().orthographic = true;
        // A PlayerCamera is present but disabled in the editor.
        cam.AddComponent<PlayerCamera>().enabled = false;
        // Zoom is held between orthographic sizes 2 and 20. MaxOrthoGraphicSize is spelled as the
        // field is.
        var editor = Add<LevelEditor>(cam, "MinOrthographicSize", 2f, "MaxOrthoGraphicSize", 20f, "MoveSpeed", 10f, "EditorCursor", Obj("EditorCursor"), "UI", ui,
            "Prefab_BlockTerrain", Terrain(), "Prefab_BlockTerrainCorner", Block<LevelBlock>("TerrainCorner", LevelBlockType.TerrainCorner),
            "Prefab_BlockKillZone", killZone, "Prefab_BlockSpawner", Spawner(), "Prefab_BlockSpring", spring, "Prefab_BlockSpikes", spikes);
        Obj("GameManager").AddComponent<GameManager>();
        Add<PlayerManager>(Obj("PlayerManager"), "PlayerCount", 2);
        // Blocks are listed top row first, then left to right. Player positions are rounded to
        // whole cells.
        Add<View>(Obj("View"), "Text", (Func<string>)(() => "view: " + editor.currentMode + ", paint " + editor.currentPaintBlock + ", zoom " + cam.GetComponent<Camera>().orthographicSize
            + " | " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType<LevelBlock>().OrderBy(b => -b.Coordinate.y).ThenBy(b => b.Coordinate.x).Select(Describe))
            + " | players: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Player>().Select(p => p.name + " at " + (int)Mathf.Round(p.transform.position.x) + "," + (int)Mathf.Round(p.transform.position.y)))));
    }

    static GameObject Block<T>(string name, LevelBlockType type) where T : LevelBlock
    {
        var go = Obj(name, prefabs.gameObject);
        Add<T>(go, "BlockType", type);
        return go;
    }

    static GameObject Terrain()
    {
        var go = Block<LevelBlockTerrain>("Terrain", LevelBlockType.Terrain);
        go.AddComponent<BoxCollider>();
        foreach (var part in new[] { "Face_Front", "Face_Back", "Face_Above", "Face_Below", "Face_Left", "Face_Right", "TopMesh_LeftCorner", "TopMesh_Middle", "TopMesh_RightCorner", "TopMesh_UnitBlock" })
            Set(go.GetComponent<LevelBlockTerrain>(), part, Obj(part, go));
        return go;
    }

    static GameObject Spawner()
    {
        var go = Obj("Spawner", prefabs.gameObject);
        var ui = Obj("SpawnerUI", go);
        Add<LevelBlockPlayerSpawner>(go, "PlayerPrefab", PlayerPrefab(), "PreventIndexOverride", false, "UI", ui, "PlayerIndexText", Obj("PLabel", ui).AddComponent<Text>());
        return go;
    }

    /// <summary>A block as the editor's screen shows it: type, cell, turn, its hidden faces and top mesh or its P-label.</summary>
    static string Describe(LevelBlock b)
    {
        // Only turns over 1 degree are shown, rounded to whole degrees.
        var s = b.BlockType + " " + b.Coordinate.x + "," + b.Coordinate.y + (b.transform.eulerAngles.z > 1 ? " turned " + Mathf.Round(b.transform.eulerAngles.z) : "");
        var parts = b.transform.Cast<Transform>().ToList();
        if (b is LevelBlockTerrain)
            s += " hidden[" + string.Join(",", parts.Where(t => t.name.StartsWith("Face_") && !t.gameObject.activeSelf).Select(t => t.name.Substring(5))) + "] top "
                + (parts.FirstOrDefault(t => t.name.StartsWith("TopMesh_") && t.gameObject.activeSelf)?.name.Substring(8) ?? "None");
        // Only a non-empty label is appended, such as a spawner's player index.
        return s + (b.GetComponentInChildren<Text>() is Text label && label.text != "" ? " " + label.text : "");
    }
}

/// <summary>The host's screen: prints what its Text gives each time that changes.</summary>
public class View : MonoBehaviour
{
    public Func<string> Text;
    string last;

    void LateUpdate()
    {
        // Text is called every frame, and a line is printed only when the result differs from the
        // last, so an unchanged screen prints nothing. Text must be set before the first
        // LateUpdate.
        var s = Text();
        if (s != last) Console.WriteLine(last = s);
    }
}
