/*
 * Records the local position and rotation in Awake; OnLevelRestart restores them and, if a
 * Rigidbody exists, zeroes its linear and angular velocity.
 */
using UnityEngine;

public class ResettableTransform : MonoBehaviour, ILevelRestartable {

	private Vector3 startPos;
	private Quaternion startRot;

	void Awake()
	{
		startPos = transform.localPosition;
		startRot = transform.localRotation;
	}

	void Update()
	{
	}

	public void OnLevelRestart()
	{
		this.transform.localPosition = startPos;
		this.transform.localRotation = startRot;
		Rigidbody rb = GetComponent<Rigidbody>();
		if (rb != null)
		{
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}
	}

}
