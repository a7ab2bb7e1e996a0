/*
 * Runs a grid-based level editor on the camera object it shares with PlayerCamera, and T switches
 * it between an Edit mode and a Playtest mode. In Edit mode, FixedUpdate snaps a cursor object to
 * the whole-number cell under the mouse. Update then reads the mouse and keys each frame to paint,
 * delete, rotate and carry blocks at that cell, and to pan and zoom the orthographic camera.
 * Blocks are found by scanning every LevelBlock in the scene for a matching Coordinate, so the
 * Coordinate a block holds, not its transform, decides which cell it occupies. Entering Playtest
 * drops any carried block, switches to a perspective PlayerCamera and calls OnLevelStart on every
 * block; leaving restores the saved camera position and calls OnLevelStop.
 */
using UnityEngine;
using System.Linq;

public class LevelEditor : MonoBehaviour
{
    /// <summary>
    /// Lower and upper bounds for orthographicSize when the scroll wheel zooms the camera in Edit
    /// mode.
    /// </summary>
    [SerializeField] private float MinOrthographicSize;
    [SerializeField] private float MaxOrthoGraphicSize;

    // cached components
    private Camera camera;
    private PlayerCamera playerCamera;
    /// <summary>
    /// Camera position saved when a playtest starts and restored when it ends, so the editor view
    /// returns to where it was.
    /// </summary>
    private Vector3 cameraPosBeforePlaytest;

    // editor variables
    public LevelEditorMode currentMode = LevelEditorMode.Edit;

    [Header("Block cursor")]
    [SerializeField] private GameObject EditorCursor;
    /// <summary>
    /// Block type placed by left-click; changed through SetCurrentPaintBlock.
    /// </summary>
    public LevelBlockType currentPaintBlock = LevelBlockType.Terrain;
    /// <summary>
    /// Block carried by the cursor after a middle-click, or null; while set, its Coordinate is
    /// moved off the grid so cell lookups ignore it.
    /// </summary>
    private LevelBlock grabbedBlock;

    [Header("LevelTiles")]
    [SerializeField] private GameObject Prefab_BlockTerrain;
    [SerializeField] private GameObject Prefab_BlockTerrainCorner;
    [SerializeField] private GameObject Prefab_BlockKillZone;
    [SerializeField] private GameObject Prefab_BlockSpawner;
    [SerializeField] private GameObject Prefab_BlockSpring;
    [SerializeField] private GameObject Prefab_BlockSpikes;

    [Header("UI")]
    [SerializeField] private LevelEditorUI UI;
    /// <summary>
    /// True while a block picked up with middle-click is carried; painting is suppressed meanwhile,
    /// so the left-click that drops the block does not also place a new one.
    /// </summary>
    private bool isMovingBlock = false;

    // Movement variables
    [Header("Camera")]
    [SerializeField] private float MoveSpeed = 1f;
    [SerializeField] private Vector3 CameraMinPosition = new Vector3(-100f, -100f, -30f);
    [SerializeField] private Vector3 CameraMaxPosition = new Vector3(100f, 100f, -5f);
    /// <summary>
    /// Bounds for the cursor cell; the z bounds apply too, so with these defaults a cursor set to z
    /// = 0 is clamped to z = -5.
    /// </summary>
    [SerializeField] private Vector3 CursorMinPosition = new Vector3(-100f, -100f, -30f);
    [SerializeField] private Vector3 CursorMaxPosition = new Vector3(100f, 100f, -5f);

    #region Unity Events
    // Use this for initialization
    void Start()
    {
        camera = this.GetComponent<Camera>();
        playerCamera = this.GetComponent<PlayerCamera>();
        // UI must be assigned, since SetEditorMode calls it directly; this shows the Edit
        // instructions from the start.
        SetEditorMode(LevelEditorMode.Edit);
    }

    // Update is called once per frame
    void Update()
    {
        // The mode toggle is handled first, so the rest of this frame already runs with the new
        // mode.
        if (Input.GetKeyDown(KeyCode.T))
        {
            if(currentMode == LevelEditorMode.Edit)
            {
                BeginPlaytestMode();
            }
            else
            {
                EndPlaytestMode();
            }
        }


        // R is shared: in Edit mode it rotates the block at the cursor, in Playtest mode it
        // respawns players.
        if (currentMode != LevelEditorMode.Playtest)
        {
            // input for toolbox
            UI.SetToolboxOpen(Input.GetKey(KeyCode.Tab));

            // Only painting depends on the pointer being outside the toolbox; deleting, rotating
            // and carrying still run while it is over it.
            if (!UI.MouseIsInToolbox)
            {
                UpdateBlockPainting();
            }

            UpdateBlockDeleting();
            UpdateBlockRotating();
            UpdatePlayerClearing();
            UpdateGrabbedBlock();
            // The scroll delta is read once a frame, so the camera moves here and not in the fixed step.
            UpdateCameraMovement();
        }
        else
        {
            // Player respawning in Playtest mode
            if(Input.GetKeyDown(KeyCode.R))
            {
                // Every spawner in the scene respawns its player, so a level with several spawners
                // respawns all of them.
                LevelBlockPlayerSpawner[] spawners = FindObjectsOfType<LevelBlockPlayerSpawner>();
                foreach(LevelBlockPlayerSpawner spawner in spawners)
                {
                    spawner.RespawnPlayer();
                }
            }

        }
    }

    private void FixedUpdate()
    {
        if(currentMode != LevelEditorMode.Playtest)
        {
            // The cursor follows the mouse only outside Playtest and only at the physics rate, so
            // in a frame without a fixed step it keeps the previous step's cell.
            UpdateCursorMovement();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Marks the editor object's position in the Scene view with a unit wire cube.
        Gizmos.DrawWireCube(this.transform.position, Vector3.one);
    }
    #endregion

    #region Core functionality
    private void SetEditorMode(LevelEditorMode newMode)
    {
        currentMode = newMode;
        // The UI swaps its instruction text to match the new mode.
        UI.OnEditorModeChange(currentMode);
    }

    private void UpdateBlockPainting()
    {
        // Holding the button paints continuously: each frame the cursor is on an empty cell a
        // block is placed there, so dragging fills a line of cells.
        if(Input.GetMouseButton(0))
        {
            if (!isMovingBlock)
            {
                LevelBlock blockAtCursor = GetBlockAtCursor();

                if(blockAtCursor == null)
                {
                    // The cursor is already rounded to whole numbers, so these casts only drop the
                    // fraction of an exact value, e.g. 3.0 becomes 3.
                    int xCoord = (int)EditorCursor.transform.position.x;
                    int yCoord = (int)EditorCursor.transform.position.y;

                    PlaceBlock(xCoord, yCoord, currentPaintBlock);
                }

                
            }
        }
    }

    private void UpdateBlockDeleting()
    {
        if (Input.GetMouseButton(1))
        {
            int xCoord = (int)EditorCursor.transform.position.x;
            int yCoord = (int)EditorCursor.transform.position.y;

            // Deleting also runs while the right button is held, so dragging clears every occupied
            // cell the cursor passes over.
            LevelBlock block = GetBlockAtCoordinate(xCoord, yCoord);

            if (block != null)
            {
                DeleteBlock(block);
            }
        }
    }

    private void UpdateBlockRotating()
    {
        if(Input.GetKeyDown(KeyCode.R))
        {
            LevelBlock blockAtCursor = GetBlockAtCursor();

            if(blockAtCursor != null)
            {
                blockAtCursor.OnRotated();
            }
        }
    }

    private void UpdateGrabbedBlock()
    {
        if(grabbedBlock != null)
        {
            // While carried, the block tracks the cursor each frame and its Coordinate is set far
            // off the grid, so GetBlockAtCursor does not find the carried block itself and the
            // drop check below sees the cell as empty.
            grabbedBlock.transform.position = EditorCursor.transform.position;
            grabbedBlock.Coordinate = new Vector3(-99999, -99999);

            if (Input.GetMouseButtonDown(0))    // grounds the grabbed block if it is on a valid terrain space
            {
                // A drop happens only on an empty cell; clicking an occupied cell keeps the block
                // carried. Dropping writes the cursor position back into Coordinate so the block
                // occupies that cell again.
                if (GetBlockAtCursor() == null)
                {
                    grabbedBlock.Coordinate = EditorCursor.transform.position;
                    // Read before grabbedBlock is cleared, since the reference is gone afterwards.
                    bool autoFeedsToCursor = grabbedBlock.AutoFeedsToCursor;
                    LevelBlockType grabbedBlockType = grabbedBlock.BlockType;
                    grabbedBlock = null;

                    // The paint block follows the dropped block's type only when AutoFeedsToCursor
                    // is set and no move was in progress.
                    if(autoFeedsToCursor && !isMovingBlock)
                    {
                        SetCurrentPaintBlock(grabbedBlockType);
                    }
                    isMovingBlock = false;
                }
            }
            
            // This runs in the same frame as the drop check above, so a block dropped this frame is
            // no longer held and is neither deleted nor rotated.
            if(Input.GetMouseButtonDown(1) && grabbedBlock != null) // deletes the block
            {
                DeleteBlock(grabbedBlock);
                grabbedBlock = null;
                isMovingBlock = false;
            }

            if(Input.GetKeyDown(KeyCode.R) && grabbedBlock != null)
            {
                grabbedBlock.OnRotated();
            }
        }
        else if(Input.GetMouseButton(2))
        {
            // Middle-click picks up the block under the cursor; terrain blocks are refused and the
            // reference is cleared again at once.
            grabbedBlock = GetBlockAtCursor();
            if(grabbedBlock != null )
            {
                if(grabbedBlock is LevelBlockTerrain)
                {
                    grabbedBlock = null;
                    return;
                }
                isMovingBlock = true;
            }
        }
    }

    private void UpdatePlayerClearing()
    {
        if(Input.GetKeyDown(KeyCode.Y))
        {
            // Y removes the player of every spawner in the scene.
            LevelBlockPlayerSpawner[] spawners = FindObjectsOfType<LevelBlockPlayerSpawner>();
            foreach(LevelBlockPlayerSpawner spawner in spawners)
            {
                spawner.DestroyPlayer();
            }
        }
    }

    private void BeginPlaytestMode()
    {
        // Don't allow the grabbed block to persist
        if(grabbedBlock != null)
        {
            // The carried block sits at an off-grid Coordinate, so it is destroyed instead of
            // being started with the rest of the level.
            GameObject.DestroyImmediate(grabbedBlock.gameObject);
            grabbedBlock = null;
        }

        SetEditorMode(LevelEditorMode.Playtest);

        camera.orthographic = false;
        playerCamera.enabled = true;

        cameraPosBeforePlaytest = this.transform.position;

        EditorCursor.gameObject.SetActive(false);

        // Every block in the scene gets OnLevelStart only after the camera and cursor have
        // switched.
        LevelBlock[] levelBlocks = FindObjectsOfType<LevelBlock>();
        for(int i = 0; i < levelBlocks.Length; ++i)
        {
            levelBlocks[i].OnLevelStart();
        }
    }

    private void EndPlaytestMode()
    {
        SetEditorMode(LevelEditorMode.Edit);

        EditorCursor.gameObject.SetActive(true);
        // Restores the view saved when the playtest began and returns to the orthographic edit
        // camera.
        this.transform.position = cameraPosBeforePlaytest;
        camera.orthographic = true;
        playerCamera.enabled = false;

        LevelBlock[] levelBlocks = FindObjectsOfType<LevelBlock>();
        for(int i = 0; i < levelBlocks.Length; ++i)
        {
            levelBlocks[i].OnLevelStop();
        }
    }

    private void UpdateCameraMovement()
    {
        Vector3 input = GetCameraMovementInput();

        // Scrolling does not zoom while the toolbox is open; panning with keys still works.
        if(UI.ToolboxIsOpen)
        {
            input.z = 0;
        }

        // Pans at MoveSpeed units per second; holding D and W gives (1, 1), so diagonal motion is
        // about 1.41 times faster, and opposite keys cancel to 0.
        this.transform.position = this.transform.position + new Vector3(input.x, input.y) * MoveSpeed * Time.deltaTime;

        if (camera.orthographic == true)
        {
            // Scrolling up gives a positive delta and shrinks the size, zooming in: size 5 with
            // delta 1 becomes 4, then is kept within the min and max bounds. Perspective mode
            // skips this.
            camera.orthographicSize = Mathf.Clamp(camera.orthographicSize - input.z, MinOrthographicSize, MaxOrthoGraphicSize);
        }

        // Clamped after moving, so the camera stops at the edge of the bounds, including its z
        // range.
        ClampPosition(this.transform, CameraMinPosition, CameraMaxPosition);
    }

    private void UpdateCursorMovement()   // just converts raw mouse position to block-based coordinates
    {
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        // Moves along the mouse ray by the camera's distance from z = 0, then forces z to 0 so the
        // point lies on the block plane.
        Vector3 pos = ray.origin + ray.direction * Mathf.Abs(this.transform.position.z);
        pos.z = 0;
        EditorCursor.transform.position = pos;

        // Rounding snaps to the nearest cell: a point at (3.4, -1.6) becomes (3, -2).
        float editorX = Mathf.Round(EditorCursor.transform.position.x);
        float editorY = Mathf.Round(EditorCursor.transform.position.y);
        EditorCursor.transform.position = new Vector3(editorX, editorY, 0);
        ClampPosition(EditorCursor.transform, CursorMinPosition, CursorMaxPosition);
    }

    /// <summary>
    /// Clamps each axis on its own to [min, max]; if min is above max on an axis, the min check,
    /// which runs second, wins.
    /// </summary>
    private void ClampPosition(Transform t, Vector3 min, Vector3 max)
    {
        if(t.position.x > max.x)
        {
            t.position = new Vector3(max.x, t.position.y, t.position.z);
        }
        if(t.position.x < min.x)
        {
            t.position = new Vector3(min.x, t.position.y, t.position.z);
        }
        if(t.position.y > max.y)
        {
            t.position = new Vector3(t.position.x, max.y, t.position.z);
        }
        if(t.position.y < min.y)
        {
            t.position = new Vector3(t.position.x, min.y, t.position.z);
        }
        if(t.position.z > max.z)
        {
            t.position = new Vector3(t.position.x, t.position.y, max.z);
        }
        if(t.position.z < min.z)
        {
            t.position = new Vector3(t.position.x, t.position.y, min.z);
        }
    }

    private Vector3 GetCameraMovementInput()
    {
        Vector3 returnVec = Vector3.zero;   // use vector3 so it can use scroll wheel

        if(Input.GetKey(KeyCode.D))
        {
            returnVec.x++;
        }
        if(Input.GetKey(KeyCode.A))
        {
            returnVec.x -= 1;
        }

        if(Input.GetKey(KeyCode.W))
        {
            returnVec.y += 1;
        }
        if(Input.GetKey(KeyCode.S))
        {
            returnVec.y -= 1;
        }

        // Only the vertical scroll is read; UpdateCameraMovement treats it as zoom.
        returnVec.z = Input.mouseScrollDelta.y;
        return returnVec;
    }
    #endregion

    #region Block functions
    private LevelBlock PlaceBlock(int xCoord, int yCoord, LevelBlockType blockType)
    {
        // Spawned at the cell position with no rotation; Coordinate is set from the same integers,
        // so lookups and the transform agree until the block is moved.
        GameObject clone = Instantiate(GetBlockPrefab(blockType), new Vector3(xCoord, yCoord), Quaternion.identity);
        LevelBlock blockComp = clone.GetComponent<LevelBlock>();

        blockComp.Coordinate = new Vector3(xCoord, yCoord, 0);

        // OnPlaced runs after Coordinate is set, so the block already holds its own cell.
        blockComp.OnPlaced();

        return blockComp;
    }

    private void DeleteBlock(LevelBlock block)
    {
        // After the block goes, each terrain neighbour to the left, right and below has its shared
        // face turned back on and its top mesh rebuilt; the block above only regains its lower
        // face.
        block.OnDestroyed();
        GameObject.DestroyImmediate(block.gameObject);
        LevelBlockTerrain terrainAbove = block.GetAdjacentBlock(LevelBlock_SideType.Above) as LevelBlockTerrain;
        LevelBlockTerrain terrainBelow = block.GetAdjacentBlock(LevelBlock_SideType.Below) as LevelBlockTerrain;
        LevelBlockTerrain terrainLeft = block.GetAdjacentBlock(LevelBlock_SideType.Left) as LevelBlockTerrain;
        LevelBlockTerrain terrainRight = block.GetAdjacentBlock(LevelBlock_SideType.Right) as LevelBlockTerrain;
        // The diagonal lower neighbours only rebuild their top mesh and have no face changed.
        LevelBlockTerrain terrainLowerLeft = block.GetAdjacentBlock(LevelBlock_SideType.LowerLeft) as LevelBlockTerrain;
        LevelBlockTerrain terrainLowerRight = block.GetAdjacentBlock(LevelBlock_SideType.LowerRight) as LevelBlockTerrain;

        if (terrainLeft != null)
        {
            terrainLeft.SetFace(LevelBlock_SideType.Right, true);
            terrainLeft.UpdateTopMesh(false);
        }

        if (terrainRight != null)
        {
            terrainRight.SetFace(LevelBlock_SideType.Left, true);
            terrainRight.UpdateTopMesh(false);
        }

        if (terrainBelow != null)
        {
            terrainBelow.SetFace(LevelBlock_SideType.Above, true);
            terrainBelow.UpdateTopMesh(false);
        }
        if (terrainAbove != null)
        {
            terrainAbove.SetFace(LevelBlock_SideType.Below, true);
        }

        if (terrainLowerLeft != null)
        {
            terrainLowerLeft.UpdateTopMesh(false);
        }
        if(terrainLowerRight != null)
        {
            terrainLowerRight.UpdateTopMesh(false);
        }
    }

    /// <summary>
    /// Uses the cursor's integer cell; see GetBlockAtCoordinate.
    /// </summary>
    private LevelBlock GetBlockAtCursor()
    {
        int xCoord = (int)EditorCursor.transform.position.x;
        int yCoord = (int)EditorCursor.transform.position.y;

        return GetBlockAtCoordinate(xCoord, yCoord);
    }

    private LevelBlock GetBlockAtCoordinate(int xCoord, int yCoord)
    {
        // Scans every LevelBlock in the scene on each call, so cost grows with the block count,
        // and returns the first match or null. Coordinate is compared exactly against the
        // integers, so a block whose Coordinate has a fraction never matches.
        return (from b in FindObjectsOfType<LevelBlock>()
                where b.Coordinate.x == xCoord && b.Coordinate.y == yCoord
                select b).FirstOrDefault();
    }

    private GameObject GetBlockPrefab(LevelBlockType blockType)
    {
        // Returns null for any type not listed here.
        if(blockType == LevelBlockType.Terrain)
        {
            return Prefab_BlockTerrain;
        }
        else if(blockType == LevelBlockType.TerrainCorner)
        {
            return Prefab_BlockTerrainCorner;
        }
        else if(blockType == LevelBlockType.KillZone)
        {
            return Prefab_BlockKillZone;
        }
        else if(blockType == LevelBlockType.Spawner)
        {
            return Prefab_BlockSpawner;
        }
        else if(blockType == LevelBlockType.Spring)
        {
            return Prefab_BlockSpring;
        }
        else if(blockType == LevelBlockType.Spikes)
        {
            return Prefab_BlockSpikes;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Called by toolbox buttons and when a block is dropped.
    /// </summary>
    public void SetCurrentPaintBlock(LevelBlockType type)
    {
        currentPaintBlock = type;
    }

    public void ShowSaveDialog()
    {
        
    }
}
