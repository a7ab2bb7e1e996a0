/*
 * Fills the space between two box colliders with randomly chosen, placed and scaled cloud prefabs,
 * then moves them every frame along this object's right axis. Any cloud whose world x reaches the
 * end box's centre is sent back to the start box's centre x with a new random height, depth and
 * scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
    [Header("Spawned clouds")]
    [SerializeField]
    private int MaxClouds = 20;

    [Header("Objects")]
    [SerializeField]
    private List<GameObject> CloudPrefabs;
    [SerializeField]
    private BoxCollider StartBounds;
    [SerializeField]
    private BoxCollider EndBounds;
    [SerializeField]
    private List<GameObject> SpawnedClouds;

    public float CloudMoveSpeed = 2f;

    [SerializeField]
    private float MinCloudScale = 1f;
    [SerializeField]
    private float MaxCloudScale = 3f;

    // Use this for initialization
    void Start()
    {
        // Each spawn axis is drawn from the start box's minimum to the end box's maximum, so the
        // first clouds are spread over the whole route.
        for (int iii = 0; iii < MaxClouds; iii++)
        {
            var pos = new Vector3(
                Random.Range(StartBounds.bounds.min.x, EndBounds.bounds.max.x),
                Random.Range(StartBounds.bounds.min.y, EndBounds.bounds.max.y),
                Random.Range(StartBounds.bounds.min.z, EndBounds.bounds.max.z));

            // Random.Range with ints excludes the upper bound, so the index runs from 0 to
            // Count-1; clouds take this spawner's rotation and are parented to it.
            var cloud = Instantiate<GameObject>(CloudPrefabs[Random.Range(0, CloudPrefabs.Count)], pos, this.transform.rotation);
            cloud.transform.parent = this.transform;
            cloud.transform.localScale = Vector3.one * Random.Range(MinCloudScale, MaxCloudScale);
            SpawnedClouds.Add(cloud);
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var cloud in SpawnedClouds)
        {
            cloud.transform.position += this.transform.right * CloudMoveSpeed * Time.deltaTime;
            // Only world x is compared, against the end box's centre rather than its edge; on
            // reset y and z are redrawn inside the start box alone.
            if (cloud.transform.position.x >= EndBounds.bounds.center.x)
            {
                cloud.transform.position = new Vector3(
                    StartBounds.bounds.center.x,
                    Random.Range(StartBounds.bounds.min.y, StartBounds.bounds.max.y),
                    Random.Range(StartBounds.bounds.min.z, StartBounds.bounds.max.z));
                cloud.transform.localScale = Vector3.one * Random.Range(MinCloudScale, MaxCloudScale);
            }
        }
    }
}
