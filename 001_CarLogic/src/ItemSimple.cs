using System;
using System.Collections.Generic;

/// <summary>
/// An item id with a count (or a time for timed items).
/// </summary>
public class ItemSimple
{
    public int itemId;
    public int countOrTime;

    /// <summary>
    /// "id,count;id,count" to a list; empty entries are skipped.
    /// </summary>
    public static List<ItemSimple> ParseList(string text)
    {
        List<ItemSimple> list = new List<ItemSimple>();
        foreach (string one in (text ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = one.Split(',');
            list.Add(new ItemSimple { itemId = parts[0].ToInt32(), countOrTime = parts.Length > 1 ? parts[1].ToInt32() : 1 });
        }
        return list;
    }
}
