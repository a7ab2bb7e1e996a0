using UnityEngine;

public class LevelBlockKillZone : LevelBlock {
  // Start is called before the first frame update
  void Start() {
    BlockType = LevelBlockType.KillZone;
  }

  // Update is called once per frame
  void Update() { }

  /// <summary>
  /// The marker mesh is hidden while a level runs and shown again when editing resumes.
  /// </summary>
  public override void OnLevelStart() {
    GetComponent<MeshRenderer>().enabled = false;
  }
  public override void OnLevelStop() {
    GetComponent<MeshRenderer>().enabled = true;
  }

  /// <summary>
  /// Only a Player component on the entered collider's own object counts.
  /// </summary>
  void OnTriggerEnter(Collider col) {
    if (col.GetComponent<Player>() != null) {
      col.GetComponent<Player>().Kill(1.0f, VoiceType.ScreamLong, DeathType.Falling);
    }
  }
}
