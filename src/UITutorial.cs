/*
 * A MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;
using MovementEffects;

public class UITutorial : MonoBehaviour
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
