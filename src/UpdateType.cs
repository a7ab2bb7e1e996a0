/// <summary>
/// Serializable choice among Unity's Update, FixedUpdate and LateUpdate loops.
/// </summary>
[System.Serializable]
public enum UpdateType
{
    Update,
    FixedUpdate,
    LateUpdate,
}
