// Stand-in for UnityEngine.JsonUtility: writes the fields Unity serializes (public or [SerializeField], not static or
// [NonSerialized]) as JSON; properties are left out, as in Unity.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { if (obj == null) return ""; var sb = new StringBuilder(); WriteObject(sb, obj); return sb.ToString(); }
		static void WriteObject(StringBuilder sb, object obj)
		{
			sb.Append('{');
			bool first = true;
			// GetFields on the runtime type skips private fields declared in base classes, so a
			// [SerializeField] private field of a base class is left out here, unlike Unity, which
			// writes it.
			foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
				if (!first) sb.Append(',');
				first = false;
				sb.Append('"').Append(f.Name).Append("\":");
				WriteValue(sb, f.GetValue(obj), f.FieldType);
			}
			sb.Append('}');
		}
		static void WriteValue(StringBuilder sb, object v, Type t)
		{
			if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
			if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
			if (t.IsEnum) { sb.Append(Convert.ToInt64(v)); return; }
			if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (typeof(IList).IsAssignableFrom(t))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				sb.Append('[');
				int i = 0;
				if (v != null) foreach (object x in (IList)v) { if (i++ > 0) sb.Append(','); WriteValue(sb, x, e); }
				sb.Append(']');
				return;
			}
			// Any class or struct is written here, while Unity writes a nested custom class only
			// if it is marked [Serializable].
			WriteObject(sb, v ?? Activator.CreateInstance(t));
		}
		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
	}
}
