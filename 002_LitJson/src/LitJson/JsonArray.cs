using System.Collections.Generic;

namespace LitJson
{
    /// <summary>
    /// The items of a JSON array, as GetJsonArray and Get&lt;JsonArray&gt; return them.
    /// </summary>
    public class JsonArray : List<JsonData>
    {
    }
}
