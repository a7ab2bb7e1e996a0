using System.Linq;
using UnityEngine;

/// <summary>
/// A block on the level editor's grid. Coordinate is its grid cell; the editor calls the virtual
/// hooks when the block is placed, rotated, deleted, and when a playtest starts and stops.
/// </summary>
public class LevelBlock : MonoBehaviour {
  [Header("Level Block")]
  public LevelBlockType BlockType;
  /// <summary>
  /// Whether dropping this block after painting it makes its type the editor's paint block.
  /// </summary>
  public bool AutoFeedsToCursor;
  /// <summary>
  /// The block's grid cell, set by the editor; lookups compare against it, not the transform.
  /// </summary>
  [HideInInspector]
  public Vector3 Coordinate;

  /// <summary>
  /// Called once the editor has placed the block at its Coordinate. A plain block has nothing to
  /// update.
  /// </summary>
  public virtual void OnPlaced() {
  }

  /// <summary>
  /// Turns the block 90 degrees about z.
  /// </summary>
  public virtual void OnRotated() {
    transform.Rotate(Vector3.forward, 90);
  }

  /// <summary>
  /// Called just before the editor deletes the block. A plain block has nothing to clean up.
  /// </summary>
  public virtual void OnDestroyed() {
  }

  /// <summary>
  /// Called when a playtest starts. A plain block does not change.
  /// </summary>
  public virtual void OnLevelStart() {
  }

  /// <summary>
  /// Called when a playtest stops. A plain block does not change.
  /// </summary>
  public virtual void OnLevelStop() {
  }

  /// <summary>
  /// The block whose Coordinate is one cell away on the given side, or null. Reads only
  /// Coordinate, so it also works after this block's object has been destroyed.
  /// </summary>
  public LevelBlock GetAdjacentBlock(LevelBlock_SideType side) {
    Vector3 cell = Coordinate + SideOffset(side);
    return FindObjectsOfType<LevelBlock>()
      .Where(b => b != this && b.Coordinate == cell)
      .FirstOrDefault();
  }

  /// <summary>
  /// One cell towards the side; Front is towards the camera (negative z).
  /// </summary>
  static Vector3 SideOffset(LevelBlock_SideType side) {
    switch (side) {
      case LevelBlock_SideType.Front: return new Vector3(0, 0, -1);
      case LevelBlock_SideType.Back: return new Vector3(0, 0, 1);
      case LevelBlock_SideType.Above: return new Vector3(0, 1, 0);
      case LevelBlock_SideType.Below: return new Vector3(0, -1, 0);
      case LevelBlock_SideType.Left: return new Vector3(-1, 0, 0);
      case LevelBlock_SideType.Right: return new Vector3(1, 0, 0);
      case LevelBlock_SideType.UpperLeft: return new Vector3(-1, 1, 0);
      case LevelBlock_SideType.UpperRight: return new Vector3(1, 1, 0);
      case LevelBlock_SideType.LowerLeft: return new Vector3(-1, -1, 0);
      default: return new Vector3(1, -1, 0);
    }
  }
}
