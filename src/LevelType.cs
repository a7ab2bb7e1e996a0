/// <summary>
/// Serializable so Unity can store it; a level is Campaign or Arena.
/// </summary>
[System.Serializable]
public enum LevelType
{
    Campaign,
    Arena,
}
