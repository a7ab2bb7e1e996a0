using UnityEngine;

/// <summary>
/// Circles its object around another about the vertical axis, keeping its distance and height.
/// </summary>
public class OrbitAroundObject : MonoBehaviour
{
    [Header("Orbit")]
    public GameObject RotateAround;
    public bool UseUnscaledDeltaTime;
    /// <summary>
    /// Current angle on the circle in degrees; the orbit starts here.
    /// </summary>
    public float Angle;
    /// <summary>
    /// Degrees a second.
    /// </summary>
    public float OrbitSpeed;

    private float radius;
    private float height;

    void Start()
    {
        Vector3 offset = transform.position - RotateAround.transform.position;
        radius = new Vector2(offset.x, offset.z).magnitude;
        height = offset.y;
        PlaceOnOrbit();
    }

    void Update()
    {
        float deltaTime = UseUnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime;
        Angle = (Angle + OrbitSpeed * deltaTime) % 360f;
        PlaceOnOrbit();
    }

    void PlaceOnOrbit()
    {
        float radians = Angle * Mathf.Deg2Rad;
        transform.position = RotateAround.transform.position + new Vector3(Mathf.Cos(radians) * radius, height, Mathf.Sin(radians) * radius);
    }
}
