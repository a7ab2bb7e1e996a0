/*
 * Each frame turns both ears about their local y axis by a curve of the body's spin about z, so
 * the ears swing as the body rolls.
 */
using UnityEngine;

public class PlayerEars : MonoBehaviour
{
    [Header("Ears")]
    [SerializeField] Rigidbody CenterRigidBody;
    [SerializeField] GameObject Ear_R;
    [SerializeField] GameObject Ear_L;
    [SerializeField] AnimationCurve AngVelVsEarAngle;

    private void Start()
    {
    }

    private void Update()
    {
        // Only the local y angle is written; x and z are read back and kept. Both ears get the
        // same angle.
        Ear_L.transform.localEulerAngles = new Vector3(
            Ear_L.transform.localEulerAngles.x,
            AngVelVsEarAngle.Evaluate(CenterRigidBody.angularVelocity.z),
            Ear_L.transform.localEulerAngles.z);

        Ear_R.transform.localEulerAngles = new Vector3(
            Ear_R.transform.localEulerAngles.x,
            AngVelVsEarAngle.Evaluate(CenterRigidBody.angularVelocity.z),
            Ear_R.transform.localEulerAngles.z);
    }
}
