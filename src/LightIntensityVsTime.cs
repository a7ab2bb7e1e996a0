using UnityEngine;

public class LightIntensityVsTime : MonoBehaviour {
    [SerializeField]
    AnimationCurve IntensityVsTime;
    private Light light;
    private float elapsed = 0;

	// Use this for initialization
	void Start () {
        light = GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update () {
        elapsed += Time.deltaTime;
        // Loops the intensity curve, restarting it at zero once elapsed passes the time of its
        // last key.
        if (elapsed > IntensityVsTime.Duration()) {
            elapsed = 0f;
        }

        light.intensity = IntensityVsTime.Evaluate(elapsed);
	}
}
