using UnityEngine;

/// <summary>
/// Any object that must be reset on level restart should extend this rather than Monobehaviour
/// </summary>
public class LevelResettable : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
