/*
 * Formats a Color as #RRGGBB, scaling each channel by 255 and ignoring alpha.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static string ToHex(this Color color)
    {
        return $"#{Mathf.RoundToInt(color.r * 0xFF):X2}{Mathf.RoundToInt(color.g * 0xFF):X2}{Mathf.RoundToInt(color.b * 0xFF):X2}";
    }
}
