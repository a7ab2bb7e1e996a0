using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lets bushes overlap each other and the trunk without colliding.
/// </summary>
public class Tree : MonoBehaviour {

    public Collider TreeTrunk;
    public List<Collider> TreeBushes;

    // Use this for initialization
    void Start () {

        // Make every bush ignore every other bush, and the trunk
	    foreach (var bush in TreeBushes) {
            // Each pair is set twice, once from each side; harmless since ignoring is symmetric.
            foreach (var other in TreeBushes.Where(b => b != bush)) {
                Physics.IgnoreCollision(bush, other, true);
            }
            Physics.IgnoreCollision(bush, TreeTrunk, true);
        }
	}
}
