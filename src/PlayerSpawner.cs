/*
 * Spawns or repositions one Player for its PlayerIndex just above the spawner, acting only when
 * PlayerManager's PlayerCount reaches that index. The same Player is reused across respawns until
 * DestroyPlayer removes it and its ragdoll.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public int PlayerIndex = 1;

    [SerializeField] GameObject PlayerPrefab;
    Player spawnedPlayer;

    [SerializeField] bool SnapToGroundOnAwake = true;

    Vector3 spawnOffset = new Vector3(0, 0.8f, 0);
    float spawnAngle = 350;

    bool SpawnerEnabled()
    {
        // With PlayerCount 2, for example, spawners for indices 1 and 2 act and a spawner for
        // index 3 does nothing.
        return PlayerIndex <= PlayerManager.Instance.PlayerCount;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position + new Vector3(0, 0.5f, 0), Vector3.one);
        Gizmos.DrawWireCube(transform.position + new Vector3(0, 1.5f, 0), Vector3.one);
    }

    private void Awake()
    {
        if (SnapToGroundOnAwake)
        {
            SnapToGround();
        }
    }

    void SnapToGround()
    {
        RaycastHit hit;
        // The ray starts 0.5 above the spawner, so a spawner slightly inside the ground still
        // finds it. With no hit the position is unchanged.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.5f, 0), Vector3.down, out hit))
        {
            transform.position = hit.point;
        }
    }

    public void RespawnPlayer()
    {
        if (SpawnerEnabled() == false) { return; }

        if (spawnedPlayer == null)
        {
            GameObject p = Instantiate(PlayerPrefab);
            spawnedPlayer = p.GetComponent<Player>();
        }

        spawnedPlayer.transform.position = transform.position + spawnOffset;
        // The player is placed 0.8 above the spawner and rotated 350 degrees about z.
        spawnedPlayer.transform.rotation = Quaternion.Euler(0, 0, spawnAngle);
        spawnedPlayer.PlayerIndex = PlayerIndex;
    }

    public void DestroyPlayer()
    {
        if (SpawnerEnabled() == false) { return; }

        if (CampaignGameManager.Instance != null)
        {
            CampaignGameManager.Instance.DeregisterPlayer(spawnedPlayer);
        }
        Destroy(spawnedPlayer.Body.Ragdoll.gameObject);
        Destroy(spawnedPlayer.gameObject);
        spawnedPlayer = null;
    }
}
