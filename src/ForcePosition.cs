/*
 * Pins the object to a fixed Position in whichever of Update, FixedUpdate or LateUpdate is
 * selected, writing either the local or the world position.
 */
using UnityEngine;

public class ForcePosition : MonoBehaviour {
    public Vector3 Position;
    public TransformType TransformType;
    public UpdateType UpdateType;
	
	// Update is called once per frame
	void Update () {
        if (UpdateType == UpdateType.Update)
            DoForcePosition();
    }

    void FixedUpdate()
    {
        if (UpdateType == UpdateType.FixedUpdate)
            DoForcePosition();
    }

    void LateUpdate()
    {
        if (UpdateType == UpdateType.LateUpdate)
            DoForcePosition();
    }

    /// <summary>
    /// Only the Local and World cases write; any other TransformType value leaves the transform
    /// untouched.
    /// </summary>
    void DoForcePosition()
    {
        if (TransformType == TransformType.Local)
            transform.localPosition = Position;

        if (TransformType == TransformType.World)
            transform.position = Position;
    }
}
