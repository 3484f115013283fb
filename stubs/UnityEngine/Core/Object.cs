// Stand-in for UnityEngine.Object: name, instance id, Instantiate (deep copy), Destroy at end of frame, null once destroyed.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId;
		string objectName;
		internal int instanceId = ++nextId;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return instanceId; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.instanceId = ++nextId; return o; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj != null) Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
		/// <summary>
		/// The flag is ignored here, so any object is destroyed. Unity refuses to destroy assets
		/// unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		/// <summary>
		/// Unity logs a warning when the target is not a root object. Here the flag is set on any
		/// object, and scene loads check it only on roots.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { var a = Engine.FindObjects(type, true); return a.Count > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			// As in Unity, the array's element type is the asked type (callers cast it to T[]).
			var l = Engine.FindObjects(type, false);
			var a = (Object[])Array.CreateInstance(type, l.Count);
			l.CopyTo(a);
			return a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T), false).ConvertAll(o => (T)o).ToArray(); }
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}
}
