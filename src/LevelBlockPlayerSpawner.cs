/*
 * Spawns, repositions and removes one player per spawner block, keyed by a player index shown on
 * the block's UI label. On Start the block claims the lowest index no other spawner holds, or
 * removes itself if the scene has more spawners than allowed. Level start spawns or unfreezes the
 * player and hides the label, and level stop freezes the player and shows the label again.
 * Destroying the block kills its player and removes it two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class LevelBlockPlayerSpawner : LevelBlock {
  [Header("Player Spawner")]
  [SerializeField] GameObject PlayerPrefab;
  private Player spawnedPlayer;

  [SerializeField] private int playerIndex = 1;
  [SerializeField] private bool PreventIndexOverride = true;
  private int MaxPlayerIndex = 4;
  public int PlayerIndex {
    get {
      return playerIndex;
    }
    // With PreventIndexOverride set, assignments are ignored, so SetPlayerIndex then only
    // refreshes the label with the serialized index.
    set {
      if (!PreventIndexOverride) {
        playerIndex = value;
      }
    }
  }
  private Vector3 spawnOffset = new Vector3(0, .24f, 0);
  private float spawnAngle = 350;

  [Header("UI")]
  [SerializeField] GameObject UI;
  [SerializeField] Text PlayerIndexText;

  public Vector3 GetSpawnLocation() {
    return transform.position + spawnOffset;
  }

  /// <summary>
  /// Reports false when the spawner has no CollisionChecker child.
  /// </summary>
  public bool SpawnerIsBlocked() {
    var blocker = GetComponentInChildren<CollisionChecker>();
    if (blocker != null) {
      return blocker.Collided;
    }
    return false;
  }

  void Awake() {
    BlockType = LevelBlockType.Spawner;
  }

  // Start is called before the first frame update
  void Start() {
    var spawnerCount = GameObject.FindObjectsOfType<LevelBlockPlayerSpawner>().Count();

    // The count includes this spawner, so a fifth spawner in a scene that already has four removes
    // itself.
    var tooManySpawners = spawnerCount > MaxPlayerIndex;
    if (tooManySpawners) {
      DestroyImmediate(gameObject);
      return;
    }
    
    var nextIndex = GetNextAvailablePlayerIndex();
    SetPlayerIndex(nextIndex);
  }

  bool SpawnerEnabled() {
    // A spawner whose index exceeds the current player count spawns nothing.
    return PlayerIndex <= PlayerManager.Instance.PlayerCount;
  }

  int GetNextAvailablePlayerIndex(){
    var otherSpawners = GameObject.FindObjectsOfType<LevelBlockPlayerSpawner>()
      .Where(p => p != this).ToList();

    // A true entry marks an index held by another spawner; slot zero is skipped by the loop below.
    bool[] indexAvailability = new bool[9];
    foreach(var spawner in otherSpawners){
      indexAvailability[spawner.PlayerIndex] = true;
    }

    var nextIndex = indexAvailability.Count() - 1;
    // Scanning down from 8 leaves the smallest free index from 1 up: with others holding 1 and 2
    // the result is 3, and with 1 to 8 all taken it stays 8.
    for( int i = nextIndex ; i > 0 ; i -- ){
      if(!indexAvailability[i]){
        nextIndex = i;
      }
    }

    return nextIndex;
  }

  public void SetPlayerIndex(int index) {
    PlayerIndex = index;
    PlayerIndexText.text = "P" + PlayerIndex.ToString();
  }


  private void OnDrawGizmos() {
    Gizmos.color = Color.cyan;
    Gizmos.DrawWireCube(transform.position, Vector3.one);
    Gizmos.DrawWireCube(transform.position + new Vector3(0, 1), Vector3.one);
  }

  public override void OnLevelStart() {
    if (SpawnerEnabled() && spawnedPlayer == null) {
      RespawnPlayer();
    } else if (spawnedPlayer != null) {
      spawnedPlayer.Body.SetFrozen(false);
    }
    SetSpawnerUIImageVisible(false);
  }

  public override void OnLevelStop() {
    if (spawnedPlayer != null) {
      spawnedPlayer.Body.SetFrozen(true);
    }

    SetSpawnerUIImageVisible(true);
  }

  public void RespawnPlayer() {
    if (!SpawnerEnabled()) {
      return;
    }
    if (spawnedPlayer == null) {
      var playerObject = Instantiate(PlayerPrefab);
      spawnedPlayer = playerObject.GetComponent<Player>();

      spawnedPlayer.name = "Player " + PlayerIndex;
    }
    spawnedPlayer.transform.position = GetSpawnLocation();
    spawnedPlayer.transform.rotation = Quaternion.Euler(0, 0, spawnAngle);
    spawnedPlayer.PlayerIndex = PlayerIndex;
    spawnedPlayer.OnRespawn();
    spawnedPlayer.Body.SetFrozen(false);

    // Releases any player still gripping this player's ragdoll, so the grab joint does not persist
    // across the respawn.
    var grabber = GameObject
      .FindObjectsOfType<Player>()
      .Where(p => p.Body.GetGrabbedPlayerRagdoll() == spawnedPlayer.Body.Ragdoll)
      .FirstOrDefault();

    if (grabber != null) {
      grabber.Body.DestroyGrabJoint();
    }
  }

  public void DestroyPlayer() {
    if (spawnedPlayer != null) {
      var gameManager = FindObjectOfType<GameManager>();
      if (gameManager != null) {
        gameManager.DeregisterPlayer(spawnedPlayer);
      }

      // The ragdoll is destroyed as its own object, separately from the player object.
      Destroy(spawnedPlayer.Body.Ragdoll.gameObject);
      Destroy(spawnedPlayer.gameObject);
      spawnedPlayer = null;
    }
  }

  public override void OnDestroyed() {
    if (spawnedPlayer != null) {
      spawnedPlayer.Kill(0, VoiceType.ScreamLong, DeathType.Falling);
      Timing.RunCoroutine(DestroyPlayerAfterTime(2));
    }
  }

  IEnumerator<float> DestroyPlayerAfterTime(float seconds) {
    float elapsed = 0;
    // The do-while waits at least one frame and sums frame times until they reach the given
    // seconds.
    do {
      elapsed += Time.deltaTime;
      yield return Timing.WaitForOneFrame;
    } while (elapsed / seconds < 1);
    DestroyPlayer();
  }

  public void SetSpawnerUIImageVisible(bool isVisible) {
    UI.SetActive(isVisible);
  }
}
