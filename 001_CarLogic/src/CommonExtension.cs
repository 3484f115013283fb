/*
 * Extension helpers for strings, encodings, times, collections and transforms. The number parsers
 * use the invariant culture and fall back to 0 on bad text. ChangeType throws instead. The First,
 * Find and Max helpers return default(T) when there is nothing to return. The transform helpers
 * copy a struct, change it and write it back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// 通用扩展: text to number conversions return 0 when the text is not a number; First returns
/// default when there is nothing.
/// </summary>
public static class CommonExtension
{
    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    public static int ToInt32(this string s)
    {
        int v;
        // TryParse leaves v at 0 on failure, so null, "", "12a" or an overflowing value such as
        // "99999999999" all give 0. Surrounding spaces and a sign are accepted.
        int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        return v;
    }

    public static long ToInt64(this string s)
    {
        long v;
        long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
        return v;
    }

    public static float ToFloat(this string s)
    {
        float v;
        // Float style accepts a decimal point and an exponent. With the invariant culture, "1.5"
        // gives 1.5 and "1,5" gives 0.
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        return v;
    }

    public static double ToDouble(this string s)
    {
        double v;
        double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        return v;
    }

    public static T ChangeType<T>(this string s)
    {
        var type = typeof(T);
        // Enums are parsed by name or number, case-sensitively. Other types go through
        // Convert.ChangeType. Both throw on bad text, unlike ToInt32.
        if (type.IsEnum)
            return (T)Enum.Parse(type, s);
        return (T)Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "true" (any case) and "1" are true
    /// </summary>
    public static bool ConvertStringToBool(this string s)
    {
        // Null becomes empty and spaces are trimmed, so " TRUE " is true while null and "yes" are
        // false.
        s = s == null ? string.Empty : s.Trim();
        return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    public static string ToFirstUpper(this string s)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    /// <summary>
    /// 长度, 非ASCII字符算2
    /// </summary>
    public static int GetStringLenght(this string s)
    {
        int len = 0;
        // Each char above 127 counts 2. For example, "aé" gives 1 + 2 = 3.
        foreach (var c in s)
            len += c > 127 ? 2 : 1;
        return len;
    }

    public static string GetStringWithoutBom(this Encoding encoding, byte[] bytes)
    {
        var bom = encoding.GetPreamble();
        int start = 0;
        // The preamble is skipped only when the bytes begin with it exactly. An encoding with an
        // empty preamble, or bytes shorter than it, decodes from index 0.
        if (bom.Length > 0 && bytes.Length >= bom.Length)
        {
            start = bom.Length;
            for (int i = 0; i < bom.Length; i++)
            {
                if (bytes[i] != bom[i])
                {
                    start = 0;
                    break;
                }
            }
        }
        return encoding.GetString(bytes, start, bytes.Length - start);
    }

    /// <summary>
    /// 是否已过期, 0及以下为永久
    /// </summary>
    public static bool IsTimeOut(this int endTime)
    {
        // The comparison is strictly greater, so a time equal to endTime is not yet expired.
        return endTime > 0 && Utils.GetCurrentData() > endTime;
    }

    public static DateTime ConvertIntDateTime(this long unixTime)
    {
        // Counts seconds from the Unix epoch in UTC, then converts to the device's local time
        // zone.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
    }

    public static T First<T>(this List<T> list)
    {
        return list == null || list.Count == 0 ? default(T) : list[0];
    }

    public static T First<T>(this T[] array)
    {
        return array == null || array.Length == 0 ? default(T) : array[0];
    }

    public static KeyValuePair<K, V> First<K, V>(this Dictionary<K, V> dict)
    {
        // Returns the first pair in enumeration order. An empty dictionary gives a pair of default
        // key and value.
        foreach (var pair in dict)
            return pair;
        return default(KeyValuePair<K, V>);
    }

    /// <summary>
    /// 前count个
    /// </summary>
    public static T[] First<T>(this T[] array, int count)
    {
        // The count is capped at the length, so a 3-element array asked for 5 returns a copy of
        // all 3.
        count = Math.Min(count, array.Length);
        var ret = new T[count];
        Array.Copy(array, ret, count);
        return ret;
    }

    public static T Find<T>(this T[] array, Predicate<T> match)
    {
        // A null array yields default(T) instead of throwing.
        return array == null ? default(T) : Array.Find(array, match);
    }

    public static T Find<T>(this Queue<T> queue, Predicate<T> match)
    {
        foreach (var item in queue)
            if (match(item))
                return item;
        return default(T);
    }

    public static T Max<T>(this T[] array, Func<T, int> value)
    {
        T max = default(T);
        for (int i = 0; i < array.Length; i++)
        {
            // Index 0 seeds max. Later elements replace it only when strictly greater, so ties
            // keep the earlier one. An empty array returns default(T).
            if (i == 0 || value(array[i]) > value(max))
                max = array[i];
        }
        return max;
    }

    public static List<R> Pluck<T, R>(this List<T> list, Func<T, R> select)
    {
        // Capacity is preset to the source count because the result has one entry per item.
        var ret = new List<R>(list.Count);
        foreach (var item in list)
            ret.Add(select(item));
        return ret;
    }

    public static void Each<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
            action(item);
    }

    /// <summary>
    /// Folds the items from 0, e.g. a sum.
    /// </summary>
    public static double Reduce<T>(this IEnumerable<T> items, Func<double, T, double> fn)
    {
        // Starts at 0, so a sum over 1, 2 and 3 runs 0→1→3→6. No items gives 0.
        double result = 0;
        foreach (var item in items)
            result = fn(result, item);
        return result;
    }

    public static string Join<T>(this IEnumerable<T> items, string separator)
    {
        return string.Join(separator, items);
    }

    public static void SetLocalPositionX(this Transform t, float x)
    {
        // localPosition returns a copy, so the changed vector must be assigned back.
        var p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void SetLocalPositionY(this Transform t, float y)
    {
        var p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }

    public static void ResetLocalTransform(this GameObject go)
    {
        var t = go.transform;
        // Puts the object at its parent's origin with no rotation and unit scale.
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }
}
