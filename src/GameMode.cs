/// <summary>
/// Two game modes to choose between: Campaign and Deathmatch.
/// </summary>
public enum GameMode
{
    Campaign,
    Deathmatch,
}
