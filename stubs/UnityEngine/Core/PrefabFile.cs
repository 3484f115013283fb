// The stand-in's plain prefab format (JSON), standing in for Unity's prefab, scene and asset files.
// "<path>.prefab" (in Resources or a bundle) holds one object node; "<dataPath>/Scenes/<name>.scene" an array of root nodes.
// Node: { "name": "Car", "active": true, "tag": "Player", "layer": 0, "position": [0,0,0], "rotation": [0,90,0], "scale": [1,1,1],
//         "components": [ { "type": "CarView", "enabled": true, "fields": { "speed": 2.5, "wheel": "Body/Wheel" } } ],
//         "children": [ node, ... ] }     (all keys optional; position/rotation(Euler degrees)/scale are local)
// A component type is found by full or simple name in all loaded assemblies. A field (any access, or a settable property) takes:
// a number, bool or string (an enum by name or number); an array for an array or List<T>, or for a struct's fields in order
// ([x,y,z] Vector3, [r,g,b,a] Color); an object for a struct or [Serializable] class, by field name; for a GameObject,
// Transform or component field, the path of an object in the same file ("" the prefab root; in a scene "Root/Child"),
// or "res:<path>" for a Resources asset. "<path>.asset" holds a ScriptableObject: { "type": "StringHolder", "fields": { ... } }.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.StandIn
{
	internal static class PrefabFile
	{
		static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		sealed class Context
		{
			public readonly List<GameObject> roots = new List<GameObject>();
			public bool scene;
			public AssetBundle bundle;
			public readonly List<KeyValuePair<object, JsonElement>> fields = new List<KeyValuePair<object, JsonElement>>();
			public Transform Find(string path)
			{
				if (!scene) return path.Length == 0 || path == "." ? roots[0].xform : roots[0].xform.Find(path);
				int i = path.IndexOf('/');
				foreach (var r in roots) if (r.name == (i < 0 ? path : path.Substring(0, i))) return i < 0 ? r.xform : r.xform.Find(path.Substring(i + 1));
				return null;
			}
		}

		// Builds the objects of a prefab or scene file; live ones join the scene and wake up, others stay assets.
		internal static List<GameObject> Read(string json, bool live, string defaultName = "GameObject")
		{
			using (var doc = JsonDocument.Parse(json, readOptions))
			{
				var ctx = new Context { scene = doc.RootElement.ValueKind == JsonValueKind.Array };
				if (ctx.scene) foreach (var n in doc.RootElement.EnumerateArray()) ctx.roots.Add(Node(n, ctx, defaultName));
				else ctx.roots.Add(Node(doc.RootElement, ctx, defaultName));
				foreach (var kv in ctx.fields) SetFields(kv.Key, kv.Value, ctx);
				if (live) foreach (var r in ctx.roots) Engine.MakeLive(r);
				return ctx.roots;
			}
		}

		// A ScriptableObject from an asset file; in a bundle, an object field may name another entry of it.
		internal static ScriptableObject ReadAsset(string json, Type type, string name, AssetBundle bundle = null)
		{
			using (var doc = JsonDocument.Parse(json, readOptions))
			{
				var e = doc.RootElement;
				var t = e.TryGetProperty("type", out var tn) ? Engine.FindType(tn.GetString()) : type;
				if (t == null || !type.IsAssignableFrom(t) || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
				var so = ScriptableObject.CreateInstance(t);
				so.name = name;
				if (e.TryGetProperty("fields", out var f)) SetFields(so, f, bundle == null ? null : new Context { bundle = bundle });
				return so;
			}
		}

		static GameObject Node(JsonElement n, Context ctx, string defaultName)
		{
			var go = new GameObject(n.TryGetProperty("name", out var v) ? v.GetString() : defaultName, false);
			var t = go.xform;
			if (n.TryGetProperty("active", out v)) go.selfActive = v.GetBoolean();
			if (n.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (n.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (n.TryGetProperty("position", out v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), ctx);
			if (n.TryGetProperty("rotation", out v)) t.localEulerAngles = (Vector3)Value(v, typeof(Vector3), ctx);
			if (n.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), ctx);
			if (n.TryGetProperty("components", out v))
				foreach (var c in v.EnumerateArray())
				{
					var name = c.GetProperty("type").GetString();
					var type = Engine.FindType(name);
					if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Prefab '" + go.name + "': unknown component type " + name); continue; }
					var comp = type == typeof(Transform) ? t : Engine.NewComponent(go, type);
					if (comp == null) continue;
					if (comp is Behaviour b && c.TryGetProperty("enabled", out var en)) b.selfEnabled = en.GetBoolean();
					Cloner.FillNulls(comp);
					if (c.TryGetProperty("fields", out var f)) ctx.fields.Add(new KeyValuePair<object, JsonElement>(comp, f));
				}
			if (n.TryGetProperty("children", out v))
				foreach (var c in v.EnumerateArray())
				{
					var child = Node(c, ctx, "GameObject");
					child.xform.parentLink = t;
					t.childList.Add(child.xform);
				}
			return go;
		}

		static void SetFields(object target, JsonElement fields, Context ctx)
		{
			foreach (var p in fields.EnumerateObject())
			{
				FieldInfo f = null;
				for (var t = target.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(p.Name, Members | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, Value(p.Value, f.FieldType, ctx)); continue; }
				var prop = target.GetType().GetProperty(p.Name, Members);
				if (prop != null && prop.CanWrite) prop.SetValue(target, Value(p.Value, prop.PropertyType, ctx));
				else Debug.LogWarning("Prefab: " + target.GetType().Name + " has no field " + p.Name);
			}
		}

		static object Value(JsonElement v, Type type, Context ctx)
		{
			if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type))
			{
				var s = v.GetString();
				if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
				if (ctx?.bundle != null) return ctx.bundle.LoadAsset(s, type);
				var t = ctx?.Find(s);
				if (t == null) { Debug.LogWarning("Prefab: no object at path '" + s + "'"); return null; }
				return type.IsAssignableFrom(typeof(GameObject)) ? t.owner : t.owner.GetComponent(type);
			}
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Number ? v.GetRawText() : (object)v.GetBoolean(), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				var a = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (var e in v.EnumerateArray()) a.SetValue(Value(e, type.GetElementType(), ctx), i++);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(type);
				foreach (var e in v.EnumerateArray()) l.Add(Value(e, type.GetGenericArguments()[0], ctx));
				return l;
			}
			var o = Cloner.New(type);
			if (v.ValueKind == JsonValueKind.Array)
			{
				var fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (var e in v.EnumerateArray()) if (i < fs.Length) { fs[i].SetValue(o, Value(e, fs[i].FieldType, ctx)); i++; }
			}
			else SetFields(o, v, ctx);
			return o;
		}
	}
}
