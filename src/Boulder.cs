using UnityEngine;

/// <summary>
/// Marks a boulder, so a stalagmite's trigger can tell it from other objects.
/// </summary>
public class Boulder : MonoBehaviour
{
}
