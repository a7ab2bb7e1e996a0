/*
 * Drives the level editor and level generator scenes through host commands and checks the blocks,
 * spawners and players that result. Small helpers turn grid cells into mouse commands, find a
 * block by its coordinate, read which child parts of a block are active and paint cells with a
 * chosen tool. Runs mix these commands with frames, so each click has been handled before its
 * result is read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level editor (J20) and the level generator (J21), driven through the host.</summary>
public class EditorTests : EngineTest
{
    /// <summary>The mouse over a grid cell at the editor's starting camera and zoom.</summary>
    static string Cell(int x, int y) { return "mouse " + (960 + 108 * x) + " " + (540 + 108 * y); }

    /// <summary>
    /// FirstOrDefault gives null for an empty cell, which the tests assert after a removal or a
    /// refused paint.
    /// </summary>
    static LevelBlock At(int x, int y) { return Object.FindObjectsOfType<LevelBlock>().FirstOrDefault(b => b.Coordinate.x == x && b.Coordinate.y == y); }

    /// <summary>
    /// Single throws if the block has no child of that name or has several; activeSelf reads the
    /// child's own flag, not whether its parents are active.
    /// </summary>
    static bool Shown(int x, int y, string part) { return At(x, y).transform.Cast<Transform>().Single(t => t.name == part).gameObject.activeSelf; }

    /// <summary>
    /// Inactive Text children are included, and labels are sorted so the order in which spawners
    /// are found does not matter.
    /// </summary>
    static string[] Labels() { return Object.FindObjectsOfType<LevelBlockPlayerSpawner>().Select(s => s.GetComponentInChildren<UnityEngine.UI.Text>(true).text).OrderBy(t => t).ToArray(); }

    static Player[] Players() { return Object.FindObjectsOfType<Player>().OrderBy(p => p.name).ToArray(); }

    static void Paint(string tool, params (int x, int y)[] cells)
    {
        Run("click Tool_" + tool);
        // Cell(4, 0), for example, moves the mouse to 960 + 432 = 1392, 540, and one Mouse0 press
        // paints that cell.
        foreach (var c in cells) Run(Cell(c.x, c.y), "press Mouse0");
        Run("frames 1");
    }

    [Fact]
    public void J20_LevelEditor_PaintsMovesRotatesPlaytestsPansAndZooms()
    {
        Start("LevelEditor");
        // A held drag paints (0,0), (1,0), (2,0) and (1,1), so (1,0) has neighbours left, right
        // and above, and only its Face_Below shows.
        Run("frames 1", Cell(0, 0), "hold Mouse0", "frames 1", Cell(1, 0), "frames 1", Cell(2, 0), "frames 1", Cell(1, 1), "frames 1", "release Mouse0");
        Assert.False(Shown(1, 0, "Face_Left") || Shown(1, 0, "Face_Right") || Shown(1, 0, "Face_Above"));
        Assert.True(Shown(0, 0, "TopMesh_UnitBlock") && Shown(1, 0, "Face_Below") && !Shown(1, 0, "TopMesh_Middle") && Shown(1, 1, "TopMesh_UnitBlock"));
        // Removing (1,1) with Mouse1 exposes the top of (1,0), which then shows Face_Above and a
        // middle top mesh, while (0,0) becomes a left corner.
        Run(Cell(1, 1), "press Mouse1");
        Assert.True(Shown(1, 0, "Face_Above") && Shown(1, 0, "TopMesh_Middle") && Shown(0, 0, "TopMesh_LeftCorner"));

        // With Tab held and the pointer over ToolboxPanel, the click at (4,2) paints nothing.
        Run("hold Tab", "hover ToolboxPanel", Cell(4, 2), "press Mouse0", "hover", "release Tab");
        Assert.Null(At(4, 2));
        Paint("Spring", (4, 0));
        // After this sequence (4,0) is empty, the block at (3,1) has been turned 90 degrees about
        // z by R, and (2,0) is still terrain.
        Run("press Mouse2", Cell(2, 0), "press Mouse0", Cell(3, 1), "press Mouse0", "press R");
        Assert.Null(At(4, 0));
        Assert.Equal(90, At(3, 1).transform.eulerAngles.z, 1);
        Assert.Equal(LevelBlockType.Terrain, At(2, 0).BlockType);

        Paint("Spawner", (0, 1), (1, 1), (2, 1));
        // T starts a play test with two players; P1 holds jump for 50 frames and ends right of x
        // 0.5, and R puts it back at (0, 1.24).
        Run("press T", "frames 30", "hold P1_Jump", "frames 50", "release P1_Jump");
        Assert.Equal(new[] { "Player 1", "Player 2" }, Players().Select(p => p.name));
        Assert.StartsWith("T - Return", Find<UnityEngine.UI.Text>().text);
        Assert.True(Players()[0].transform.position.x > 0.5f);
        Run("press R");
        Assert.Equal(new Vector3(0, 1.24f), Players()[0].transform.position);
        // Removing the terrain under the spawner at (0,1) and painting a kill zone at (0,-2) lets
        // the player fall below y -1; after R it drops below 1.2 within 10 frames.
        Run("press T", Cell(0, 0), "press Mouse1");
        Paint("KillZone", (0, -2));
        Run("press T", "frames 60");
        Assert.True(Players()[0].transform.position.y < -1);
        Run("press R", "frames 10");
        Assert.True(Players()[0].transform.position.y < 1.2f);
        // T then Y leaves the play test, removing every player and bringing back the Test level
        // hint.
        Run("press T", "press Y", "frames 1");
        Assert.Empty(Players());
        Assert.StartsWith("T - Test level", Find<UnityEngine.UI.Text>().text);

        // Holding D for 10 frames moves the editor to x 2, and scrolling by 2 gives an
        // orthographic size of 3.
        Run("hold D", "frames 10", "release D", "scroll 2", "frames 1");
        Assert.Equal(2, Find<LevelEditor>().transform.position.x, 3);
        Assert.Equal(3, Find<Camera>().orthographicSize);
    }

    [Fact]
    public void J21_Generator_Places50PlatformsLeftToRightWithSnappingOff()
    {
        Start("Generator");
        Run("frames 1");
        var gen = Find<LevelGenerator>().transform.Cast<Transform>().ToList();
        var mids = gen.Where(t => t.name == "Platform_MidPanel(Clone)").Select(t => t.position.x).ToList();
        Assert.Equal(50, mids.Count);
        // Each mid panel must be at least 2 right of the one before, so the 50 run left to right
        // without overlapping.
        Assert.True(mids.Zip(mids.Skip(1), (a, b) => b - a >= 2).All(x => x));
        // 250 generated children carry a disabled EditModeSnap, and no Platform child has one
        // enabled.
        Assert.Equal(250, gen.Count(t => t.GetComponent<EditModeSnap>() is EditModeSnap s && !s.enabled));
        Assert.DoesNotContain(gen, t => t.name.StartsWith("Platform") && t.GetComponent<EditModeSnap>().enabled);
        // Each edge detail is keyed by the smaller x of its position and of the point localScale.y
        // along its up axis, in thousandths, so 3.14159 becomes 3142; distinct keys mean no two
        // details share that x.
        var details = gen.Where(t => t.name.StartsWith("EdgeDetail")).Select(t => Mathf.Round(Mathf.Min(t.position.x, (t.position + t.up * t.localScale.y).x) * 1000)).ToList();
        Assert.Equal(details.Count, details.Distinct().Count());
    }

    [Fact]
    public void Spawners_TakeTheLowestFreeIndex_AndAFifthRemovesItself()
    {
        Start("LevelEditor");
        Run("frames 1");
        // Removing the P2 spawner at (1,0) frees index 2, which the spawner painted at (5,0)
        // takes; (6,0) then gets P4, and the fifth, at (7,0), is gone.
        Paint("Spawner", (0, 0), (1, 0), (2, 0));
        Run(Cell(1, 0), "press Mouse1");
        Paint("Spawner", (5, 0));
        Assert.Equal(new[] { "P1", "P2", "P3" }, Labels());
        Assert.Equal("P2", At(5, 0).GetComponentInChildren<UnityEngine.UI.Text>().text);
        Paint("Spawner", (6, 0), (7, 0));
        Assert.Equal(new[] { "P1", "P2", "P3", "P4" }, Labels());
        Assert.Null(At(7, 0));
    }

    [Fact]
    public void Terrain_CannotBeMoved()
    {
        Start("LevelEditor");
        // The Mouse2 press and the click at (3,0) leave the terrain at (0,0) in place at the
        // origin and give (3,0) a terrain block of its own.
        Run("frames 1", Cell(0, 0), "press Mouse0", "press Mouse2", Cell(3, 0), "press Mouse0", "frames 1");
        Assert.NotNull(At(0, 0));
        Assert.Equal(new Vector3(0, 0), At(0, 0).transform.position);
        Assert.Equal(LevelBlockType.Terrain, At(3, 0).BlockType);
    }
}
