using UnityEngine;

/// <summary>
/// Lets a player kick this object: jumping off it pushes its Rigidbody away from the player.
/// </summary>
public class AddForceOnKicked : MonoBehaviour
{
    [Header("Kick")]
    [SerializeField] private float KickForce = 5f;

    private Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Pushes the Rigidbody along the given direction with an impulse of KickForce.
    /// </summary>
    public void OnKicked(Vector3 direction)
    {
        rb.AddForce(direction.normalized * KickForce, ForceMode.Impulse);
    }
}
