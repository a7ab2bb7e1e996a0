/*
 * Holds the object at a fixed Euler rotation in whichever of Update, FixedUpdate or LateUpdate is
 * selected, in local or world space.
 */
using UnityEngine;

public class ForceRotation : MonoBehaviour
{
    public Vector3 Rotation;
    public TransformType TransformType;
    public UpdateType UpdateType;

    // Update is called once per frame
    void Update()
    {
        if (UpdateType == UpdateType.Update)
            DoForceRotation();
    }

    void FixedUpdate()
    {
        if (UpdateType == UpdateType.FixedUpdate)
            DoForceRotation();
    }

    void LateUpdate()
    {
        if (UpdateType == UpdateType.LateUpdate)
            DoForceRotation();
    }

    /// <summary>
    /// The angles replace the whole orientation each call rather than adding to it; only the Local
    /// and World cases write.
    /// </summary>
    void DoForceRotation()
    {
        if (TransformType == TransformType.Local)
            transform.localEulerAngles = Rotation;

        if (TransformType == TransformType.World)
            transform.eulerAngles = Rotation;
    }
}
