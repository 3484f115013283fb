/*
 * Keeps a table of named hex color strings and expands numbered color markers in text into hex
 * tags. The static constructor reflects over the public static fields whose names contain the
 * prefix and copies their current values into a private dictionary. Every lookup, conversion and
 * FormatColor reads that dictionary, not the fields, so assigning a field at runtime has no effect
 * until Reflash runs again. HexStringToColor and ColorToHexString convert between Unity colors and
 * RRGGBBAA strings.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

// debug 文字 颜色代码 [color=ff55ff]文字[/color]
// color range range from 0X00 to 0XFF,convert it to decimal system: 
// 00=0,11=17,22=34,33=51,44=68,55=85,66=102,77=119,88=136,99=153,AA=170,BB=187,CC=204,DD=221,EE=238,FF=255
// NGUI颜色代码
public static class ColorPresets
{
    public static string Color_1 = "FFF1AEFF";
    public static string Color_2 = "61C2FFFF";
    public static string Color_3 = "F73F9AFF";
    public static string Color_4 = "A8D1DDFF";
    public static string Color_5 = "FFFCDAFF";
    public static string Color_6 = "60D92BFF";
    public static string Color_7 = "FBAB23FF";
    public static string Color_8 = "FFFFFFFF";

    public static string Color_9 = "6A5D57FF";
    public static string Color_10 = "FFD955FF";
    public static string Color_11 = "B4A78CFF";
    public static string Color_12 = "F01717FF";
    public static string Color_13 = "B7E733FF";
    public static string Color_14 = "7693FAFF";
    public static string Color_15 = "7CECC6FF";
    public static string Color_16 = "88A2B8FF";
    public static string Color_17 = "59FFEAFF";
    public static string Color_18 = "D200FFFF";
    public static string Color_19 = "B2B2B2FF";
    public static string Color_20 = "A8D1DDFF";

    public static string Color_21 = "7E8C95FF";
    public static string Color_22 = "E46D0AFF";
    public static string Color_23 = "7030A0FF";
    public static string Color_24 = "5B1900FF";
    public static string Color_25 = "000000FF";
    public static string Color_26 = "0C0C0CFF";
    public static string Color_27 = "910000FF";
    public static string Color_28 = "E1C01DFF";
    public static string Color_29 = "3896F8FF";
    public static string Color_30 = "F0690FFF";
    public static string Color_31 = "B2B2B2FF";
    public static string Color_32 = "B2B2B2FF";
    public static string Color_9999 = "FFB400FF";
    public static string Color_10000 = "C38122FF";
    
    /// <summary>
    /// Names are matched case-sensitively, so this constant ("COLOR_PREFIX") is not picked up by
    /// Reflash, even though GetFields also returns public constants.
    /// </summary>
    public const string COLOR_PREFIX = "Color_";

    /// <summary>
    /// Maps field name to hex string and is filled only by Reflash.
    /// </summary>
    private static Dictionary<string, string> colors;

    static ColorPresets()
    {
        colors = new Dictionary<string, string>();
        // Field initializers run before this body, so Reflash sees the declared values.
        Reflash();
    }

    /// <summary>
    /// Clears the table and rebuilds it from the fields' current values. Fields that share a value,
    /// such as Color_19, Color_31 and Color_32, each get their own key, and Add cannot collide
    /// because field names are unique.
    /// </summary>
    public static void Reflash()
    {
        colors.Clear();
        Type type = typeof(ColorPresets);
        FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
        for (int i = 0, imax = fields.Length; i < imax; i++)
        {
            FieldInfo item = fields[i];
            if (item.Name.Contains(COLOR_PREFIX))
            {
                colors.Add(item.Name, (string)item.GetValue(null));
            }
        }
    }

    public static int Count()
    {
        return colors.Count;
    }

    public static string[] GetColorKeys()
    {
        // Returns a fresh copy, so callers can change it without touching the table.
        return new List<string>(colors.Keys).ToArray();
    }

    public static string GetHexString(string key)
    {
        // Unknown keys give string.Empty instead of throwing.
        if (colors == null || !colors.ContainsKey(key))
        {
            return string.Empty;
        }

        return colors[key];
    }

    public static string GetHexString(int num)
    {
        // For example, 7 becomes the key Color_7.
        string key = COLOR_PREFIX + num;
        return GetHexString(key);
    }

    public static Color FromNum(int num)
    {
        string key = COLOR_PREFIX + num;
        // Unknown numbers give white, whereas HexStringToColor gives black for strings shorter
        // than six characters.
        return colors == null || !colors.ContainsKey(key) ? Color.white : HexStringToColor(colors[key]);
    }

    public static string FormatColorKey(string source, params object[] args)
    {
        // The template returned by UIText.Str for source is formatted here, and FormatColor is
        // then called without args so the text is not formatted a second time.
        string result = string.Format(UIText.Str(source), args);
        return FormatColor(result);
    }

    /// <summary>
    /// This is an extension method. Null or empty input is returned as is; otherwise any args are
    /// applied with string.Format before markers are expanded, so a format argument can itself
    /// supply a marker.
    /// </summary>
    public static string FormatColor(this string src, params  object[] args)
    {

        if (string.IsNullOrEmpty(src))
            return src;

        if (args.Length > 0)
        {
            src = string.Format(src, args);
        }

        string result = src;
        // Matches markers of the form [#digits], e.g. "[#12]".
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\[#\d+\]", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        var matches = reg.Matches(src);
        foreach (System.Text.RegularExpressions.Match m in matches)
        {
            string marker = m.Value;
            // Strips the leading "[#" and the trailing "]": for "[#12]", Substring(2, 2) yields
            // "12", which gives the key Color_12.
            string presetNum = marker.Substring(2, marker.Length - 3).Trim().ToUpper();
        
            
            string colKey = COLOR_PREFIX + presetNum;
            if (colors.ContainsKey(colKey))
            {
                string hex = colors[colKey];
                string replace = string.Format("[{0}]", hex);
                // Replace swaps every occurrence of the marker, so a repeated marker is fully
                // handled on its first match. Numbers with no preset are left in the text
                // unchanged.
                result = result.Replace(marker,replace);
            }
        }


        return result;
    }
    public static Color HexStringToColor(string hex)
    {
        // Strings shorter than six characters give opaque black.
        if (hex.Length < 6)
            return Color.black;

        // Each pair of hex digits is parsed into one channel, and alpha is read only when at least
        // eight characters are given. TryParse sets its out value to 0 on failure, so a bad pair
        // yields 0 for that channel, including alpha. Example: "FF8000" gives r=255, g=128, b=0,
        // a=255.
        byte r = 0;
        byte g = 0;
        byte b = 0;
        byte a = 255;
        // 6 位16禁止 转 0-255 8 位 加2透明度属性
        System.Byte.TryParse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out r);
        System.Byte.TryParse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out g);
        System.Byte.TryParse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out b);
        if (hex.Length >= 8)
            System.Byte.TryParse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber, null, out a);
        return new Color32(r, g, b, a);
    }

    public static string ColorToHexString(Color c)
    {
        string str = string.Empty;
        // Each channel is scaled from 0..1 to 0..255 and written as two uppercase hex digits in
        // RRGGBBAA order, the layout HexStringToColor reads. For example, r=1, g=0, b=0, a=1 gives
        // "FF0000FF".
        str += Mathf.RoundToInt(c.r * 255).ToString("X2");
        str += Mathf.RoundToInt(c.g * 255).ToString("X2");
        str += Mathf.RoundToInt(c.b * 255).ToString("X2");
        str += Mathf.RoundToInt(c.a * 255).ToString("X2");
        return str;
    }

}
