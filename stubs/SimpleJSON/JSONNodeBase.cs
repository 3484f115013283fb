// Stand-in for SimpleJSON (and its copy quicksdk.SimpleJSON): objects, arrays and string values, parsed by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    // N is the node type of one namespace, C, A and D its object, array and value types.
    public class JSONNodeBase<N, C, A, D> where N : JSONNodeBase<N, C, A, D> where C : N, new() where A : N, new() where D : N, new()
    {
        readonly Dictionary<string, N> dict = new Dictionary<string, N>();
        readonly List<N> list = new List<N>();
        string data = string.Empty;
        bool missing;

        // A key or index that is not there gives an empty node that equals null and writes as "".
        static N Missing() { var n = new D(); n.missing = true; return n; }

        public N this[string aKey]
        {
            get { N n; return this is C && dict.TryGetValue(aKey, out n) ? n : Missing(); }
            set { Add(aKey, value); }
        }

        public N this[int aIndex]
        {
            // Reading an object by index gives the missing node here; SimpleJSON's JSONClass gives
            // its value at that position.
            get { return this is A && aIndex >= 0 && aIndex < list.Count ? list[aIndex] : Missing(); }
            set { if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value; else Add(value); }
        }

        public string Value
        {
            get { return this is D && !missing ? data : string.Empty; }
            set { data = value; }
        }

        public int Count { get { return this is C ? dict.Count : list.Count; } }
        public Dictionary<string, N>.KeyCollection Keys { get { return dict.Keys; } }
        /// <summary>
        /// This falls back to the whole part of a decimal ("3.7" gives 3), where SimpleJSON gives
        /// 0.
        /// </summary>
        public int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public double AsDouble { get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; } }
        /// <summary>
        /// A value that is not a boolean counts as true only when it reads as a nonzero number;
        /// SimpleJSON takes any non-empty text as true.
        /// </summary>
        public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : AsDouble != 0; } }
        public A AsArray { get { return missing ? new A() : this as A; } }
        public C AsObject { get { return missing ? new C() : this as C; } }

        public void Add(string aKey, N aItem)
        {
            if (this is C) dict[aKey ?? Guid.NewGuid().ToString()] = aItem;
            else if (this is A) list.Add(aItem);
        }

        public void Add(N aItem) { Add(string.Empty, aItem); }

        public override string ToString()
        {
            if (missing) return string.Empty;
            if (this is C) return "{" + string.Join(",", dict.Select(p => JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString())) + "}";
            if (this is A) return "[" + string.Join(",", list) + "]";
            return missing ? string.Empty : JsonSerializer.Serialize(Value);
        }

        public static N Parse(string aJSON)
        {
            using (var doc = JsonDocument.Parse(aJSON)) return From(doc.RootElement);
        }

        static N From(JsonElement e)
        {
            N n;
            if (e.ValueKind == JsonValueKind.Object) { n = new C(); foreach (var p in e.EnumerateObject()) n.Add(p.Name, From(p.Value)); }
            else if (e.ValueKind == JsonValueKind.Array) { n = new A(); foreach (var i in e.EnumerateArray()) n.Add(From(i)); }
            else { n = new D(); n.data = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(); }
            return n;
        }

        /// <summary>
        /// Both file methods use JSON text here; SimpleJSON's own LoadFromFile and SaveToFile use
        /// its binary format.
        /// </summary>
        public static N LoadFromFile(string aFileName) { return Parse(File.ReadAllText(aFileName)); }
        public void SaveToFile(string aFileName) { File.WriteAllText(aFileName, ToString()); }

        protected static string Text(object aData)
        {
            return aData is bool ? ((bool)aData ? "true" : "false") : Convert.ToString(aData, CultureInfo.InvariantCulture);
        }

        public static implicit operator string(JSONNodeBase<N, C, A, D> d) { return d == null ? null : d.Value; }
        public static bool operator ==(JSONNodeBase<N, C, A, D> a, object b) { return ReferenceEquals(a, b) || b == null && a.missing; }
        public static bool operator !=(JSONNodeBase<N, C, A, D> a, object b) { return !(a == b); }
    }

    public class JSONNode : JSONNodeBase<JSONNode, JSONClass, JSONArray, JSONData>
    {
        public static implicit operator JSONNode(string s) { return new JSONData(s); }
    }

    public class JSONClass : JSONNode { }

    public class JSONArray : JSONNode { }

    public class JSONData : JSONNode
    {
        public JSONData() { }
        public JSONData(object aData) { Value = Text(aData); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }
}

namespace quicksdk.SimpleJSON
{
    public class JSONNode : global::SimpleJSON.JSONNodeBase<JSONNode, JSONClass, JSONArray, JSONData>
    {
        public static implicit operator JSONNode(string s) { return new JSONData(s); }
    }

    public class JSONClass : JSONNode { }

    public class JSONArray : JSONNode { }

    public class JSONData : JSONNode
    {
        public JSONData() { }
        public JSONData(object aData) { Value = Text(aData); }
    }
}
