/*
 * Extends LitJson's JsonData with a static Parse and keyed getters for object values. GetJsonArray
 * and GetObject both read through GetJsonData, so a missing key gives null from all three;
 * InstObject copies the top-level members into a new dictionary.
 */
using System.Collections.Generic;

namespace LitJson
{
    /// <summary>
    /// Parse and the keyed getters of JsonData; a missing key gives null.
    /// </summary>
    public static class JsonDataGetter
    {
        /// <summary>
        /// An extension block on the type itself, so Parse is called as JsonData.Parse(text).
        /// </summary>
        extension(JsonData)
        {
            public static JsonData Parse(string json)
            {
                return JsonMapper.ToObject(json);
            }
        }

        extension(JsonData json)
        {
            public IDictionary<string, JsonData> InstObject
            {
                get
                {
                    // A new dictionary: changing it leaves json as is, though its values are the
                    // same JsonData instances.
                    var dict = new Dictionary<string, JsonData>();
                    foreach (string key in json.Keys)
                    {
                        dict[key] = json[key];
                    }
                    return dict;
                }
            }

            public JsonData GetJsonData(string key)
            {
                return json.ContainsKey(key) ? json[key] : null;
            }

            public JsonArray GetJsonArray(string key)
            {
                JsonData data = json.GetJsonData(key);
                // A key holding a value that is not an array also gives null, not an empty list.
                if (data == null || !data.IsArray)
                {
                    return null;
                }
                var array = new JsonArray();
                for (int i = 0; i < data.Count; i++)
                {
                    array.Add(data[i]);
                }
                return array;
            }

            // The plain value (string, int, long, double or bool); objects and arrays stay JsonData.
            public object GetObject(string key)
            {
                JsonData data = json.GetJsonData(key);
                if (data == null)
                {
                    return null;
                }
                // Unwraps through JsonData's explicit conversions: {"n":5} gives a boxed int 5,
                // while an object or array comes back as JsonData.
                switch (data.GetJsonType())
                {
                    case JsonType.String: return (string)data;
                    case JsonType.Int: return (int)data;
                    case JsonType.Long: return (long)data;
                    case JsonType.Double: return (double)data;
                    case JsonType.Boolean: return (bool)data;
                    default: return data;
                }
            }
        }
    }
}
