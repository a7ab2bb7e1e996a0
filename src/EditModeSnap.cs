using UnityEngine;

/// <summary>
/// While enabled, snaps its position to whole units.
/// </summary>
public class EditModeSnap : MonoBehaviour
{
    void Update()
    {
        Vector3 p = transform.position;
        transform.position = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
}
