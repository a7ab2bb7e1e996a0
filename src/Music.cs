/// <summary>
/// Six track keys: Menu, then World1 through World5.
/// </summary>
public enum Music
{
    Menu,
    World1,
    World2,
    World3,
    World4,
    World5,
}
