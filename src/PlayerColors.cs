/*
 * Returns one of five fixed colors by player index; the array is indexed directly, so only indices
 * 0 to 4 are valid.
 */
using UnityEngine;

public static class PlayerColors
{
    private static Color[] Colors = new Color[]
        {new Color(1f, 1f, 1f, 1f),
         new Color(1f, 0.573f, 0.831f, 1f),
         new Color(1f, 0.796f, 0.314f, 1f),
         new Color(0.294f, 0.698f, 0.314f, 1f),
         new Color(0.5412f, 0.435f, 0.596f, 1f),
        };

    public static Color GetPlayerColor(int playerIndex)
    {
        return Colors[playerIndex];
    }
}
