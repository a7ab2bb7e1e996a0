/*
 * Scales a spring trap's launch impulse for the object carrying it; 1 leaves the impulse
 * unchanged.
 */
using UnityEngine;

public class SpringTrapForceModifier : MonoBehaviour {

    public float Modifier = 1f;

}
