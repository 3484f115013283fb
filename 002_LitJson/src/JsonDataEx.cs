/*
 * Adds typed reads on LitJson JsonData: Get<T> fetches a value by key, and ChangeType converts it,
 * with extra rules for bool and enum targets.
 */
using LitJson;
using System;

public static class JsonDataEx
{
	public static T Get<T>(this JsonData jsonData, string key)
	{
		Type t = typeof(T);
		// JsonArray and JsonData targets use their own getters and skip conversion.
		if (t == typeof(JsonArray))
        {
			return (T)(object)jsonData.GetJsonArray(key);
        }
       
		if (t == typeof(JsonData))
        {
			return (T)(object)jsonData.GetJsonData(key);
        }
        object obj = jsonData.GetObject(key);
		if (obj == null)
        {
            return default(T);
        }

        object result = ChangeType(obj, t);
        return result == null ? default(T) : (T) result;
    }

    public static object ChangeType(object source, Type type)
	{
		if (source == null)
        {
            return null;
        }
        object obj = null;
		if (type == typeof(bool))
        {
			// Only the strings "1", "0" and "" get special handling. Anything else, such as "true"
			// or a bool, goes through Convert.ChangeType, which may throw.
			if (source.Equals ("1"))
            {
				obj = true;
            }
			else if (source.Equals ("0") || source.Equals (string.Empty))
            {
				obj = false;
            }
            else
            {
                obj = Convert.ChangeType(source, type);
            }
        }
		else if (type.IsSubclassOf(typeof(Enum)))
        {
            if (source != null &&
                !string.IsNullOrEmpty(source.ToString()))
            {
                try
                {
                    // A parse failure is logged and null is returned, which Get turns into
                    // default(T).
                    obj = Enum.Parse(type, source.ToString());
                }
                catch (Exception)
                {
                    D.LogError("枚举类型转换出错, type: {0}, source: {1}", type, source);
                }
            }
        }
		else 
        {
            obj = Convert.ChangeType(source, type);
        }

        return obj;
    }
}
