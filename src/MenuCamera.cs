/*
 * Plays a menu camera's intro and then keeps it moving. Start fetches the Camera and runs
 * _IntroMove, which drives the z position from a curve while any MoveVsTime components are
 * switched off. Update counts time and, every FovChangeDelay seconds, starts two short coroutines
 * that ease the field of view and the roll towards new random targets. Every frame the camera also
 * turns to face LookTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class MenuCamera : MonoBehaviour
{
    //Variables close to change to is in order of values in min to max - but
    //TWEAK AS YOU SEE FIT!
    [SerializeField]
    private float MinFOV = 25f;
    [SerializeField]
    private float MaxFOV = 45f;
    [SerializeField]
    private float FovChangeDelay = 6f / 3.5f;
    [SerializeField]
    private float FovChangeDuration = 0.3f;
    [SerializeField]
    private float MinRoll = 340f;
    /// <summary>
    /// The roll range crosses 360; a pick of 370 behaves as 10 degrees once it reaches LerpAngle.
    /// </summary>
    [SerializeField]
    private float MaxRoll = 380f;
    [SerializeField]
    private float RotChangeDuration = 0.3f;

    [Header("Intro Movement")]
    [SerializeField]
    private AnimationCurve Intro_TimeVsPosZ;

    [Header("Movement")]
    [SerializeField]
    private GameObject LookTarget;
    private float positionElapsed;

    [Header("Camera Juice")]
    [SerializeField]
    private AnimationCurve TimeVsSwayRotX;
    [SerializeField]
    private AnimationCurve TimeVsSwayRotY;
    private float cameraTimer;
    private float cameraRotX_Elapsed;
    private float cameraRotY_Elapsed;
    private Camera camera;

    // Use this for initialization
    void Start ()
    {
        camera = GetComponent<Camera>();
        Timing.RunCoroutine(_IntroMove().CancelWith(gameObject));
    }
	
	// Update is called once per frame
	void Update ()
    {
        cameraTimer += Time.deltaTime;
        // Resetting to zero rather than subtracting the delay drops the overshoot, so one frame's
        // extra time is never carried into the next interval.
        if (cameraTimer >= FovChangeDelay)
        {
            cameraTimer = 0f;

            //Change FOV
            Timing.RunCoroutine(LerpCameraFOV(Random.Range(MinFOV, MaxFOV)).CancelWith(gameObject));

            //Change head tilt
            Timing.RunCoroutine(LerpCameraRoll(Random.Range(MinRoll, MaxRoll)).CancelWith(gameObject));
        }

        // Passing the current up vector as the up hint keeps the roll set by LerpCameraRoll,
        // rather than levelling the camera to world up.
        transform.LookAt(LookTarget.transform, this.transform.up);
    }

    IEnumerator<float> LerpCameraFOV(float newFOV)
    {
        float startFOV = camera.fieldOfView;
        float elapsed = 0;
        float t = 0;
        do
        {
            elapsed += Time.deltaTime;
            // t can pass 1 on the last frame; Mathf.Lerp clamps it, so the field of view ends
            // exactly on newFOV.
            t = elapsed / FovChangeDuration;
            camera.fieldOfView = Mathf.Lerp(startFOV, newFOV, t);
            yield return Timing.WaitForOneFrame;
        } while (t < 1);
    }

    IEnumerator<float> LerpCameraRoll(float newAngle)
    {
        float startRot = camera.transform.localEulerAngles.z;
        float elapsed = 0;
        float t = 0;
        do
        {
            elapsed += Time.deltaTime;
            t = elapsed / RotChangeDuration;
            // LerpAngle takes the shorter way round, so rolling from 350 to 370 (that is, 10)
            // turns 20 degrees through 0 instead of 340 degrees back.
            camera.transform.localEulerAngles = new Vector3(camera.transform.localEulerAngles.x, camera.transform.localEulerAngles.y, Mathf.LerpAngle(startRot, newAngle, t));
            yield return Timing.WaitForOneFrame;
        } while (t < 1);
    }

    /// <summary>
    /// Move forward into the world by toggling movement off during an intro
    /// </summary>
    /// <returns></returns>
    IEnumerator<float> _IntroMove()
    {
        //Turn off movement during intro
        foreach (MoveVsTime mvt in this.GetComponents<MoveVsTime>())
            mvt.enabled = false;

        float elapsed = 0;
        float duration = Intro_TimeVsPosZ.Duration();
        do
        {
            elapsed += Time.deltaTime;

            //Lerp position over time
            this.transform.position = new Vector3(transform.position.x, transform.position.y, Intro_TimeVsPosZ.Evaluate(elapsed));
            yield return Timing.WaitForOneFrame;
        } while (elapsed < duration);

        //Turn movement back on
        foreach (MoveVsTime mvt in this.GetComponents<MoveVsTime>())
            mvt.enabled = true;
    }
}
