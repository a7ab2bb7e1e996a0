/*
 * Static choice of which panel the menu shows first, defaulting to main.
 */
using UnityEngine;

public static class MenuOnLoad
{
    public static MenuOnLoad_Screen NextScreenToDisplay = MenuOnLoad_Screen.Main;
}
