/*
 * On enable, sets whether physics collisions are ignored between this object's collider and
 * IgnoreColWith, and optionally every collider on IgnoreColWith's object; passing false restores
 * them.
 */
using UnityEngine;

public class IgnoreCollisionWith : MonoBehaviour 
{

    public Collider	IgnoreColWith;
    public bool 	IgnoreCollision = true;
    public bool 	IgnoreAttachedColliders;

    Collider        selfCollider;

	// Use this for initialization
    void OnEnable () 
    {
        // Only the first collider found is used; with none, nothing changes.
        selfCollider = GetComponent<Collider>();

        if (selfCollider != null)
        {
            Physics.IgnoreCollision(selfCollider, IgnoreColWith, IgnoreCollision);

            if (IgnoreAttachedColliders)
            {
                Collider[] cs = IgnoreColWith.GetComponents<Collider>();
                foreach (Collider c in cs)
                {
                    Physics.IgnoreCollision(selfCollider, c, IgnoreCollision);
                }
            }
        }
	}
}
