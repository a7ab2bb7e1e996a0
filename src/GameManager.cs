/*
 * Keeps a list of players without duplicates and, when more than one player is active, moves each
 * Player in the scene onto a randomly ordered set of spawn points. Players and spawners are both
 * found in the scene and sorted by PlayerIndex first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public List<Player> Players = new List<Player>();

    /// <summary>
    /// Adding a player who is already listed does nothing, so each player appears at most once.
    /// </summary>
    public virtual void RegisterNewPlayer(Player player)
    {
        if (!this.Players.Contains(player))
        {
            this.Players.Add(player);
        }
    }

    public virtual void DeregisterPlayer(Player player)
    {
        if (this.Players.Contains(player))
        {
            this.Players.Remove(player);
        }
    }
    
    public void ShufflePlayerPositions()
    {
        // This is a multiplayer game
        if (PlayerManager.Instance.PlayerCount > 1)
        {
            var players = GameObject.FindObjectsOfType<Player>().OrderBy(p => p.PlayerIndex).ToList();

            // Only spawners whose PlayerIndex is at most the player count are kept; with 3
            // players, indices up to 3 stay.
            var spawnPoints = GameObject.FindObjectsOfType<LevelBlockPlayerSpawner>().Where(s => s.PlayerIndex <= PlayerManager.Instance.PlayerCount).OrderBy(s => s.PlayerIndex).ToList();
            // Shuffle the spawn points
            for (int iii = 0; iii < spawnPoints.Count; iii++)
            {
                var temp = spawnPoints[iii];
                // Swapping each slot with a random slot from itself to the end (upper bound
                // exclusive) gives every ordering an equal chance.
                int randomIndex = Random.Range(iii, spawnPoints.Count);
                spawnPoints[iii] = spawnPoints[randomIndex];
                spawnPoints[randomIndex] = temp;
            }

            // Shuffle the players into the spawn points
            for (int iii = 0; iii < players.Count; iii++)
            {
                // Players in index order take the shuffled points in turn, so the i-th player gets
                // the i-th shuffled point.
                players[iii].transform.position = spawnPoints[iii].GetSpawnLocation();
            }
        }
    }
}
