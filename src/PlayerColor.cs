/*
 * Gives each of four players, by index 0 to 3, a fixed tint; any other index throws
 * IndexOutOfRangeException.
 */
using UnityEngine;

public static class PlayerColor
{
    static readonly Color[] brightColors =
    {
        new Color(1f, 0.45f, 0.45f),
        new Color(0.45f, 0.65f, 1f),
        new Color(0.5f, 1f, 0.5f),
        new Color(1f, 0.9f, 0.4f)
    };

    public static Color GetBrightColor(int playerIndex)
    {
        return brightColors[playerIndex];
    }
}
