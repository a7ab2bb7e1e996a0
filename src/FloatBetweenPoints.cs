/*
 * Bobs the object up and down by sampling a curve over a repeating period and adding its value to
 * the height recorded in Start, keeping x and z unchanged.
 */
using UnityEngine;

public class FloatBetweenPoints : MonoBehaviour {
    [SerializeField]
    private AnimationCurve HeightVsTime;
    [SerializeField]
    private float Duration;
    private float elapsed = 0.0f;
    private float startHeight;

    // Use this for initialization
    void Start ()
    {
        startHeight = transform.position.y;
    }
	
	// Update is called once per frame
	void Update ()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= Duration)
            elapsed = 0f;

        // Time is normalised to 0–1; for example, Duration 2 and elapsed 0.5 sample the curve at
        // 0.25.
        transform.position = new Vector3(transform.position.x, startHeight + HeightVsTime.Evaluate(elapsed / Duration), transform.position.z);
    }
}
