using UnityEngine;

/// <summary>
/// The collectable carrot. Brought into a level goal it counts as a hidden token; the goal plays
/// its particles, makes it uncollidable and finally hides it.
/// </summary>
public class Carrot : MonoBehaviour
{
    [Header("Objects")]
    [SerializeField] private GameObject Model;
    [SerializeField] private ParticleSystem CarrotParticles;

    /// <summary>
    /// The carrot's Rigidbody, taken from this object.
    /// </summary>
    [HideInInspector]
    public Rigidbody rb;

    /// <summary>
    /// Set by a level goal that sucks the carrot in.
    /// </summary>
    [HideInInspector]
    public bool CapturedByWormhole;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Plays the carrot's particle burst.
    /// </summary>
    public void DoCarrotParticles()
    {
        CarrotParticles.Play();
    }

    /// <summary>
    /// Turns all of the carrot's colliders on or off.
    /// </summary>
    public void SetCollidable(bool isCollidable)
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            col.enabled = isCollidable;
        }
    }

    /// <summary>
    /// Hides or shows the carrot's model.
    /// </summary>
    public void SetHidden(bool isHidden)
    {
        Model.SetActive(!isHidden);
    }
}
