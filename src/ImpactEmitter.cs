/*
 * Spawns copies of the Emitter prefab at the first contact point whenever a collision's relative
 * speed reaches the threshold.
 */
using UnityEngine;

public class ImpactEmitter : MonoBehaviour
{
    [SerializeField]
    private GameObject  Emitter;

    [SerializeField]
    private float       ImpactSpeedThreshold = 5.0f;

    [SerializeField]
    private int         EmissionPerImpact = 10;

    [SerializeField]
    private Vector3     EmissionOffset;

    [SerializeField]
    private bool        DebugCollision;

	// Use this for initialization
	void Start () 
    {
	}

	// Update is called once per frame
	void Update () 
    {
	}

    void OnCollisionEnter(Collision collision)
    {
        if (DebugCollision)
        {
            Debug.Log("ImpactEmitter collided with " + collision.collider.name + ", relativeVelMag: " + collision.relativeVelocity.magnitude);
        }

        // Equal speed counts, so a 5.0 impact against the default threshold emits.
        if (collision.relativeVelocity.magnitude >= ImpactSpeedThreshold)
        {
            // Each qualifying impact creates EmissionPerImpact separate instances, ten by default,
            // unrotated; zero or less spawns none.
            for (int i = 0; i < EmissionPerImpact; i++)
            {
                Instantiate(Emitter, collision.contacts[0].point, Quaternion.identity);
            }
        }
    }
}
