/*
 * Places a height curve at the object's position and returns the track's height, point, direction
 * and up vector at an x. It also draws sampled points and their up lines as editor gizmos.
 */
using UnityEngine;

public class MinecartCurveTrack : MonoBehaviour
{

	[SerializeField]
	AnimationCurve Track_XvsY;

	public bool TrackFacesDown;

	[SerializeField]
	int DebugPointResolution = 2;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		// DebugPointResolution steps per unit of the curve's duration, rounded up so that a
		// duration under one unit still gives at least one step.
		int steps = Mathf.CeilToInt(Track_XvsY.Duration() * DebugPointResolution);
		for (int i = 0; i <= steps; i++)
		{

			float stepX = Track_XvsY.Duration() * ((float)i / steps);
			float stepY = Track_XvsY.Evaluate(stepX);

			Gizmos.DrawWireSphere(transform.position + new Vector3(stepX, stepY), 0.05f);
			// The up line takes a world x, so the local step is shifted by the object's x, which
			// GetTrackUpAtX then subtracts again.
			Gizmos.DrawLine(transform.position + new Vector3(stepX, stepY), transform.position + new Vector3(stepX, stepY) + GetTrackUpAtX(stepX + transform.position.x) * 0.2f);
		}
	}

	public float GetHeightAtX(float x)
	{
		return transform.position.y + Track_XvsY.Evaluate(x - transform.position.x);
	}

	public Vector3 GetTrackPointAtX(float x)
	{
		return transform.position + new Vector3(x, Track_XvsY.Evaluate(x));
	}

	public Vector3 GetTrackUpAtX(float x)
	{
		Vector3 direction = GetTrackDirectionAtX(x - transform.position.x);

		// A quarter turn about z: a flat track gives direction (-1, 0, 0), which turns to (0, 1,
		// 0).
		return Quaternion.Euler(0, 0, -90) * direction;
	}

	public Vector3 GetTrackDirectionAtX(float x)
	{
		Vector3 backPoint = GetTrackPointAtX(x - 0.05f);
		Vector3 forwardPoint = GetTrackPointAtX(x + 0.05f);

		// Back minus forward, so on a flat curve this points towards smaller x.
		return (backPoint - forwardPoint).normalized;
	}
}
