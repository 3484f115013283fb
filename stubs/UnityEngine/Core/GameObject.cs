// Stand-in for UnityEngine.GameObject: active flags, tag, layer, its components, lookups by name and tag, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> componentList = new List<Component>();
		internal Transform xform;
		internal bool selfActive = true, inScene, keepOnLoad;
		string tagName = "Untagged";

		/// <summary>
		/// Unity names an object made this way "New Game Object", but here it gets the name
		/// "GameObject".
		/// </summary>
		public GameObject() : this("GameObject") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool live)
		{
			this.name = name;
			Engine.NewComponent(this, typeof(Transform));
			if (live) Engine.MakeLive(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return xform; } }
		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any tag is accepted here. Unity reports an error for a tag that is not defined in the
		/// project's tag list, both in this setter and in CompareTag.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && (xform.parentLink == null || xform.parentLink.owner.activeInHierarchy); } }
		public bool CompareTag(string tag) { return tagName == tag; }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (was != activeInHierarchy) Engine.HierarchyChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public T GetComponent<T>() { foreach (var c in componentList) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (var c in componentList) if (type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(string type) { foreach (var c in componentList) if (c.GetType().Name == type || c.GetType().FullName == type) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in componentList) if (c is T t) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>() { var l = Collect(typeof(T), true, false, true); return l.Count > 0 ? (T)l[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect(typeof(T), true, includeInactive, false).ConvertAll(o => (T)o).ToArray(); }
		public T GetComponentInParent<T>() { for (var t = xform; t != null; t = t.parentLink) if (t.owner.activeInHierarchy) { var c = t.owner.GetComponent<T>(); if (c != null) return c; } return default(T); }

		List<object> Collect(Type type, bool children, bool includeInactive, bool first)
		{
			var l = new List<object>();
			CollectInto(l, type, children, includeInactive, first);
			return l;
		}
		void CollectInto(List<object> l, Type type, bool children, bool includeInactive, bool first)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (var c in componentList) if (type.IsInstanceOfType(c)) { l.Add(c); if (first) return; }
			if (children) foreach (var t in xform.childList) { t.owner.CollectInto(l, type, true, includeInactive, first); if (first && l.Count > 0) return; }
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(new[] { this }, methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var l = new List<GameObject>();
			for (var t = xform; t != null; t = t.parentLink) l.Add(t.owner);
			Engine.SendMessage(l, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var path = name.TrimStart('/');
				int i = path.IndexOf('/');
				foreach (var r in Engine.Roots()) if (i < 0 ? r.name == path : r.name == path.Substring(0, i))
				{
					var t = i < 0 ? r.xform : r.xform.Find(path.Substring(i + 1));
					if (t != null && t.owner.activeInHierarchy) return t.owner;
				}
				return null;
			}
			foreach (var go in Engine.GameObjects()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// An undefined tag gives an empty array here, whereas Unity throws a UnityException for
		/// it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var go in Engine.GameObjects()) if (go.tagName == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}
}
