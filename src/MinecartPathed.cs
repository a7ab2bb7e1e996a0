/*
 * Stores its starting position and Rigidbody on start; the serialized curve is set in the
 * Inspector.
 */
using UnityEngine;
using FMODUnity;
public class MinecartPathed : MonoBehaviour
{

	[SerializeField]
	AnimationCurve Position_XvsY;

	Vector3 startPos;

	Rigidbody rb;

	// Use this for initialization
	void Start()
	{
		startPos = transform.position;

		rb = GetComponent<Rigidbody>();

	}



	void FixedUpdate()
	{

	}


}
