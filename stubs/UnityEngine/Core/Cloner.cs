// Stand-in for Unity's object copying (Instantiate): the object tree with its components and their serialized fields
// (public or [SerializeField], of serializable types; every field of stand-in types), references inside the tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("Instantiate needs an object to copy");
			var src = original as GameObject ?? (original as Component)?.owner;
			if (src == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = Build(src, map);
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Object)kv.Value, map);
			root.name = src.name + "(Clone)";
			var t = root.xform;
			if (parent != null) { t.parentLink = parent; parent.childList.Add(t); }
			if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			else if (worldStays || parent == null) { t.position = src.xform.position; t.rotation = src.xform.rotation; }
			if (parent == null || parent.owner.inScene) Engine.MakeLive(root);
			return (Object)map[original];
		}

		static GameObject Build(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false) { selfActive = src.selfActive, tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			map[src] = go;
			map[src.xform] = go.xform;
			go.xform.CopyLocal(src.xform);
			foreach (var c in src.componentList)
			{
				if (c is Transform) continue;
				var d = Engine.NewComponent(go, c.GetType());
				if (d == null) continue;
				map[c] = d;
				if (c is Behaviour b) ((Behaviour)d).selfEnabled = b.selfEnabled;
			}
			foreach (var ct in src.xform.childList)
			{
				var child = Build(ct.owner, map);
				child.xform.parentLink = go.xform;
				go.xform.childList.Add(child.xform);
			}
			return go;
		}

		static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool StopType(Type t) { return t == null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object); }

		// The fields Unity would keep: public or [SerializeField], not [NonSerialized], of a type it can store; for the stand-ins' own types every field.
		internal static IEnumerable<FieldInfo> SavedFields(Type type)
		{
			for (var t = type; !StopType(t); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (IsStandIn(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Storable(f.FieldType)) yield return f;
				}
		}

		static bool Storable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
			if (t.IsGenericType || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsStandIn(t) && t.IsValueType || Serializable(t);
		}

		static bool Serializable(Type t) { return t != typeof(object) && t.IsDefined(typeof(SerializableAttribute), false); }

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			foreach (var f in SavedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth, !IsStandIn(f.DeclaringType)));
		}

		static object CopyValue(object v, Type type, Dictionary<object, object> map, int depth, bool fill)
		{
			if (v == null) return fill ? Empty(type, depth) : null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			// Values nested deeper than this are shared with the original rather than copied,
			// whereas Unity's serializer has its own limit of ten levels.
			if (t.IsValueType || v is string || depth > 7) return v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1, fill), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) n.Add(CopyValue(x, t.GetGenericArguments()[0], map, depth + 1, fill));
				return n;
			}
			if (!Serializable(t) || typeof(Delegate).IsAssignableFrom(t)) return v;
			var c = New(t);
			CopyFields(v, c, map, depth + 1);
			return c;
		}

		// Unity never leaves a stored string, array, list or serializable class null.
		internal static object Empty(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (depth > 7 || t.IsValueType || typeof(Object).IsAssignableFrom(t) || !Storable(t)) return null;
			var o = New(t);
			FillNulls(o, depth + 1);
			return o;
		}
		internal static void FillNulls(object o, int depth = 0)
		{
			foreach (var f in SavedFields(o.GetType()))
				if (!IsStandIn(f.DeclaringType) && f.GetValue(o) == null) f.SetValue(o, Empty(f.FieldType, depth));
		}

		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
