/*
 * Water trigger that reports to a player which of two named colliders are inside: Shin_R marks the
 * feet as in water and DrownChecker marks the head. Staying sets the state on every physics step
 * while inside, and exiting clears it.
 */
using UnityEngine;

public class SwimmingArea : MonoBehaviour {

    Collider areaCollider;

    ///////////////////////////////
    // Monodevelop methods
    ///////////////////////////////

    void Start()
    {
        areaCollider = GetComponent<Collider>();
    }

    void Update()
    {
    }

    void OnTriggerStay(Collider col)
    {
        // Searching from the collider's root lets any collider in a player's hierarchy find the
        // Player; colliders that match neither name change nothing.
        Player player = col.transform.root.GetComponentInChildren<Player>();
        if (player != null)
        {
            if (col.name == "Shin_R")
            {
                player.SetWaterState_Feet(true);
            }
            if (col.name == "DrownChecker")
            {
                player.SetWaterState_Head(true);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        Player player = col.transform.root.GetComponentInChildren<Player>();
        if (player != null) 
        {
            if (col.name == "Shin_R")
            {
                player.SetWaterState_Feet(false);
            }
            if (col.name == "DrownChecker")
            {
                player.SetWaterState_Head(false);
            }
        }

    }
}
