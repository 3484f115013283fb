using UnityEngine;

public static class CarUtils
{
    /// <summary>
    /// "RRGGBB" or "RRGGBBAA" to a colour, as ColorPresets reads it
    /// </summary>
    public static Color32 HexToColor32Ex(string hex)
    {
        return ColorPresets.HexStringToColor(hex);
    }
}
