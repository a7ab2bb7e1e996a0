using UnityEngine;

/// <summary>
/// Holds a track reference; no behaviour yet.
/// </summary>
public class MinecartBezier : MonoBehaviour {

	public MinecartCurveTrack currentTrack;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
	
	}
}
