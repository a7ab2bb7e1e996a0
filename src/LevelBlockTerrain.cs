using UnityEngine;

/// <summary>
/// A terrain block: one face object per side and a grass top mesh. Faces shared with terrain
/// neighbours are hidden. The top mesh follows the neighbours: none under another terrain block,
/// else a corner, middle or single-block piece by where the grass strip carries on sideways.
/// </summary>
public class LevelBlockTerrain : LevelBlock {
  [Header("Faces")]
  [SerializeField] GameObject Face_Front;
  [SerializeField] GameObject Face_Back;
  [SerializeField] GameObject Face_Above;
  [SerializeField] GameObject Face_Below;
  [SerializeField] GameObject Face_Left;
  [SerializeField] GameObject Face_Right;

  [Header("Top Meshes")]
  [SerializeField] GameObject TopMesh_LeftCorner;
  [SerializeField] GameObject TopMesh_Middle;
  [SerializeField] GameObject TopMesh_RightCorner;
  [SerializeField] GameObject TopMesh_UnitBlock;

  void Awake() {
    BlockType = LevelBlockType.Terrain;
  }

  /// <summary>
  /// Hides the faces this block shares with its terrain neighbours, on both blocks, then updates
  /// its top mesh and theirs.
  /// </summary>
  public override void OnPlaced() {
    HideSharedFaces(LevelBlock_SideType.Above, LevelBlock_SideType.Below);
    HideSharedFaces(LevelBlock_SideType.Below, LevelBlock_SideType.Above);
    HideSharedFaces(LevelBlock_SideType.Left, LevelBlock_SideType.Right);
    HideSharedFaces(LevelBlock_SideType.Right, LevelBlock_SideType.Left);
    UpdateTopMesh(true);
  }

  void HideSharedFaces(LevelBlock_SideType side, LevelBlock_SideType neighbourSide) {
    LevelBlockTerrain neighbour = GetAdjacentBlock(side) as LevelBlockTerrain;
    if (neighbour != null) {
      SetFace(side, false);
      neighbour.SetFace(neighbourSide, false);
    }
  }

  /// <summary>
  /// Shows or hides the face on the given side. Diagonal sides have no face.
  /// </summary>
  public void SetFace(LevelBlock_SideType side, bool visible) {
    switch (side) {
      case LevelBlock_SideType.Front: Face_Front.SetActive(visible); break;
      case LevelBlock_SideType.Back: Face_Back.SetActive(visible); break;
      case LevelBlock_SideType.Above: Face_Above.SetActive(visible); break;
      case LevelBlock_SideType.Below: Face_Below.SetActive(visible); break;
      case LevelBlock_SideType.Left: Face_Left.SetActive(visible); break;
      case LevelBlock_SideType.Right: Face_Right.SetActive(visible); break;
    }
  }

  /// <summary>
  /// Shows the top mesh the neighbours call for. With updateNeighbours, also updates the blocks
  /// whose top mesh depends on this one (left, right, below, lower left and lower right).
  /// </summary>
  public void UpdateTopMesh(bool updateNeighbours) {
    LevelBlockTerrain_TopMeshType type = GetTopMeshType();
    TopMesh_LeftCorner.SetActive(type == LevelBlockTerrain_TopMeshType.LeftCorner);
    TopMesh_Middle.SetActive(type == LevelBlockTerrain_TopMeshType.Middle);
    TopMesh_RightCorner.SetActive(type == LevelBlockTerrain_TopMeshType.RightCorner);
    TopMesh_UnitBlock.SetActive(type == LevelBlockTerrain_TopMeshType.UnitBlock);

    if (updateNeighbours) {
      UpdateNeighbourTopMesh(LevelBlock_SideType.Left);
      UpdateNeighbourTopMesh(LevelBlock_SideType.Right);
      UpdateNeighbourTopMesh(LevelBlock_SideType.Below);
      UpdateNeighbourTopMesh(LevelBlock_SideType.LowerLeft);
      UpdateNeighbourTopMesh(LevelBlock_SideType.LowerRight);
    }
  }

  void UpdateNeighbourTopMesh(LevelBlock_SideType side) {
    LevelBlockTerrain neighbour = GetAdjacentBlock(side) as LevelBlockTerrain;
    if (neighbour != null) {
      neighbour.UpdateTopMesh(false);
    }
  }

  /// <summary>
  /// None when terrain lies above. Otherwise the grass carries on to a side when terrain there has
  /// an open top (no terrain diagonally above): both sides give Middle, only the right side gives
  /// LeftCorner (the strip's left end), only the left side RightCorner, neither UnitBlock.
  /// </summary>
  LevelBlockTerrain_TopMeshType GetTopMeshType() {
    if (IsTerrain(LevelBlock_SideType.Above)) {
      return LevelBlockTerrain_TopMeshType.None;
    }
    bool continuesLeft = IsTerrain(LevelBlock_SideType.Left) && !IsTerrain(LevelBlock_SideType.UpperLeft);
    bool continuesRight = IsTerrain(LevelBlock_SideType.Right) && !IsTerrain(LevelBlock_SideType.UpperRight);
    if (continuesLeft && continuesRight) {
      return LevelBlockTerrain_TopMeshType.Middle;
    }
    if (continuesRight) {
      return LevelBlockTerrain_TopMeshType.LeftCorner;
    }
    if (continuesLeft) {
      return LevelBlockTerrain_TopMeshType.RightCorner;
    }
    return LevelBlockTerrain_TopMeshType.UnitBlock;
  }

  bool IsTerrain(LevelBlock_SideType side) {
    return GetAdjacentBlock(side) is LevelBlockTerrain;
  }
}
