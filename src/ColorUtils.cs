using System;
using System.Globalization;
using UnityEngine;

public static class ColorUtils
{
    /// <summary>
    /// "#RRGGBB" or "#RRGGBBAA" (the "#" may be left out) to a colour; alpha is 1 when not given.
    /// </summary>
    public static Color hexToColor(string hex)
    {
        hex = hex.Trim().TrimStart('#');
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
