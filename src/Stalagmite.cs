/*
 * Trigger volume that drops its tip once when a player, player ragdoll or boulder enters, unless
 * it faces up. A level restart re-arms it.
 */
using UnityEngine;

public class Stalagmite : MonoBehaviour, ILevelRestartable {

    public bool FacesUp = false;

    [SerializeField]
    StalagmiteTip Tip;

    bool triggered = false;
    
    ///////////////////////////////
    // Monodevelop methods
    ///////////////////////////////

    void Start() {
    }

    void Update () {
    }

    void OnTriggerEnter(Collider col) {

        // Check if this is an upwards stalagmite
        if (FacesUp) {
            return;
        }

        if (!triggered) {
            // Only the entering collider's own GameObject is checked, so a collider whose object
            // lacks these components never triggers.
            if (col.GetComponent<Player>() != null || col.GetComponent<PlayerRagdoll>() != null || col.GetComponent<Boulder>() != null) {
                triggered = true;
                Tip.Fall();
            }
        }
    }

    /// <summary>
    /// Only clears the latch; the tip itself is not touched here.
    /// </summary>
    public void OnLevelRestart() {
        triggered = false;
    }
}
