using System.Collections.Generic;
using UnityEngine;

public class MenuCloudSpawner : MonoBehaviour {
    [SerializeField] GameObject Prefab_Cloud;
    [SerializeField] int MaxClouds = 50;
    [SerializeField] float MoveSpeedMin = 5f;
    [SerializeField] float MoveSpeedMax = 5f;
    [SerializeField] float CloudScaleMin = 1f;
    [SerializeField] float CloudScaleMax = 5f;
    [SerializeField] float CloudDistanceMin = 40f;
    [SerializeField] float CloudDistanceMax = 100f;
    [SerializeField] float CloudHeightMin = -50f;
    [SerializeField] float CloudHeightMax = 50f;


    //*** DEBUG
    [Header("Debug")]
    [SerializeField] bool RespawnNow = false;
    
    List<GameObject> SpawnedClouds = new List<GameObject>();

    // Use this for initialization
    void Start () {
        //Spawn all clouds on a spherish layout around 0,0,0, moving outward in y axis
        RespawnClouds();
    }
	
	// Update is called once per frame
	void Update () {
        if(RespawnNow) {
            RespawnNow = false;
            RespawnClouds();
        }
    }

    void RespawnClouds() {
        // Old clouds are destroyed but their entries stay in SpawnedClouds, so the list grows with
        // each respawn.
        foreach(GameObject obj in SpawnedClouds) {
            Destroy(obj);
        }
        

        for (int i = 0; i < MaxClouds; i++) {
            GameObject cloud = Instantiate(Prefab_Cloud, this.transform);

            //Determine if cloud is left or right
            float xSign = Random.Range(0f, 2f) > 1f ? -1 : 1;

            //Determine if cloud is to the front or the back
            float zSign = Random.Range(0f, 2f) > 1f ? -1 : 1;

            //Move it to a random position in a set rnge
            cloud.transform.position = new Vector3(xSign * Random.Range(CloudDistanceMin, CloudDistanceMax), 
                Random.Range(CloudHeightMin, CloudHeightMax), zSign * Random.Range(CloudDistanceMin, CloudDistanceMax));

            //Determine scale (not in z)
            cloud.transform.localScale = Vector4.one * Random.Range(CloudScaleMin, CloudScaleMax);

            //Add wandering component
            OrbitAroundObject orbit = cloud.AddComponent<OrbitAroundObject>();
                orbit.RotateAround = this.gameObject;
                orbit.UseUnscaledDeltaTime = true;
                // The int overload of Random.Range excludes its upper bound, so the angle is a
                // whole number from 0 to 359.
                orbit.Angle = Random.Range(0, 360);
                orbit.OrbitSpeed = Random.Range(MoveSpeedMin, MoveSpeedMax);
            SpawnedClouds.Add(cloud);
        }
    }
}
