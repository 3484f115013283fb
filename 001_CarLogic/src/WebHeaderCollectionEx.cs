/*
 * Reads a header, trims it and converts it to T, returning default(T) when the header is missing
 * or empty.
 */
using System;
using System.Net;

public static class WebHeaderCollectionEx
{
    public static T Get<T>(this WebHeaderCollection webHeaderCollection,string key)
    {
        var str = webHeaderCollection.Get(key);
        if (!string.IsNullOrEmpty(str))
        {
            return (T)Convert.ChangeType(str.Trim(),typeof(T));
        }
        return default(T);
    }
}
