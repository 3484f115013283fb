// Stand-in for Unity's player loop: the live objects, the script lifecycle (Awake, OnEnable, Start, Update, LateUpdate,
// OnGUI, FixedUpdate, OnDisable, OnDestroy), coroutines, Invoke, deferred Destroy and scene loads. Player is the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	// Drives the stand-in player: a host program or a test calls these between frames.
	public static class Player
	{
		// Clock seconds one frame takes (unscaled); Time.time advances by FrameTime * Time.timeScale.
		public static float FrameTime = 1f / 30f;
		public static RuntimePlatform Platform = Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Scene names in build order, for LoadLevel(int) and loadedLevel.
		public static List<string> Scenes = new List<string>();
		// Raised after a scene was loaded (its file, if any, instantiated); the host may add the scene's objects here.
		public static event Action<string> SceneLoaded;
		public static bool QuitRequested { get; private set; }

		public static void RunFrame() { if (!QuitRequested) Engine.Frame(); }
		public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Engine.Frame(); }
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; ; i++)
			{
				if (condition()) return true;
				if (i >= maxFrames || QuitRequested) return false;
				Engine.Frame();
			}
		}
		// Loads a scene at once (outside a frame), dropping the objects not kept by DontDestroyOnLoad.
		public static void LoadScene(string name) { Engine.LoadSceneNow(name); }
		public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused, 1); }
		public static void Focus(bool focused) { Engine.Broadcast("OnApplicationFocus", focused, 1); }
		// Sends OnApplicationQuit, saves PlayerPrefs and stops the frame loop (as Application.Quit does).
		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			if (!Engine.s_InFrame) Engine.DoQuit();
		}
		// Destroys every object and clears the clock, coroutines, caches, the log callback and the quit flag.
		public static void Reset()
		{
			Engine.Reset();
			Keys.Clear();
			Application.s_LogCallback = null;
			QuitRequested = false;
		}
		internal static void RaiseSceneLoaded(string name) { SceneLoaded?.Invoke(name); }
	}

	internal sealed class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

	internal static class Engine
	{
		internal static GameObject s_Owner;
		internal static bool s_InFrame;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyLater = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		static double s_FixedTime;
		static int s_FixedSteps;
		internal static string s_SceneName = "";
		internal static AsyncOperation s_PendingScene;
		static string s_PendingSceneName;

		internal static void Reset()
		{
			foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
			s_DestroyLater.Clear(); s_DestroyQueue.Clear();
			s_FixedTime = 0; s_FixedSteps = 0; s_SceneName = ""; s_PendingScene = null; s_InFrame = false;
			Time.Reset();
			Resources.s_Cache.Clear();
			PlayerPrefs.s_Prefs = null;
		}

		// Types and methods by name

		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (s_Types)
			{
				if (s_Types.TryGetValue(name, out var t)) return t;
				foreach (var a in Scripts()) if ((t = a.GetType(name)) != null) break;
				if (t == null)
				{
					var all = new List<Type>();
					foreach (var a in Scripts())
						try { all.AddRange(a.GetTypes()); } catch (ReflectionTypeLoadException e) { all.AddRange(Array.FindAll(e.Types, x => x != null)); }
					t = all.Find(x => x.Name == name && typeof(Object).IsAssignableFrom(x)) ?? all.Find(x => x.Name == name);
				}
				return s_Types[name] = t;
			}
		}

		// The assemblies loaded beside the stand-in (a host may load the game into a load context of its own).
		static IEnumerable<Assembly> Scripts() { return System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).Assemblies; }

		// The script method a message calls: searched from the object's class up to MonoBehaviour, with the given number
		// of parameters (-1: none, else one).
		internal static MethodInfo FindMethod(Type type, string name, int parameters = -1)
		{
			if (parameters < 0) return FindMethod(type, name, 0) ?? FindMethod(type, name, 1);
			lock (s_Methods)
			{
				if (s_Methods.TryGetValue((type, name, parameters), out var m)) return m;
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == name && x.GetParameters().Length == parameters && !x.ContainsGenericParameters) { m = x; break; }
				return s_Methods[(type, name, parameters)] = m;
			}
		}

		internal static bool Call(Component c, string name, object arg = null, int parameters = 0)
		{
			var m = FindMethod(c.GetType(), name, parameters);
			if (m == null) return false;
			try
			{
				object[] args = null;
				if (m.GetParameters().Length == 1)
				{
					var pt = m.GetParameters()[0].ParameterType;
					args = new[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
				}
				var r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void Broadcast(string message, object arg, int parameters)
		{
			foreach (var mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, message, arg, parameters);
		}

		internal static void SendMessage(IEnumerable<GameObject> gos, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var go in gos)
				if (go.activeInHierarchy)
					foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour && !c.m_Destroyed) found |= Call(c, name, value, -1);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Objects and components

		internal static IEnumerable<GameObject> GameObjects() { foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed) yield return go; }
		internal static IEnumerable<GameObject> Roots() { foreach (var go in GameObjects()) if (go.m_Transform.m_Parent == null) yield return go; }

		internal static List<Object> FindObjects(Type type, bool first)
		{
			var l = new List<Object>();
			foreach (var go in s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) l.Add(c);
				if (first && l.Count > 0) break;
			}
			return l;
		}

		internal static Component NewComponent(GameObject go, Type type)
		{
			var prev = s_Owner;
			s_Owner = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			finally { s_Owner = prev; }
			c.m_GameObject = go;
			if (c is Transform t && go.m_Transform == null) go.m_Transform = t;
			go.m_Components.Add(c);
			if (go.m_Live && c is MonoBehaviour mb) s_Behaviours.Add(mb);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent asking for invalid type " + type); return null; }
			if (typeof(Transform).IsAssignableFrom(type)) return go.GetComponent(type);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1 }) if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			var c = NewComponent(go, type);
			if (c is MonoBehaviour mb && go.m_Live && go.activeInHierarchy) Activate(mb);
			return c;
		}

		// Makes a built tree part of the scene, then wakes its active part.
		internal static void MakeLive(GameObject go)
		{
			MarkLive(go);
			if (go.activeInHierarchy) ActivateTree(go);
		}
		static void MarkLive(GameObject go)
		{
			go.m_Live = true;
			s_Objects.Add(go);
			foreach (var c in go.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			foreach (var t in go.m_Transform.m_Children) MarkLive(t.m_GameObject);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_Running && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_Running = true;
				Call(mb, "OnEnable");
				if (!mb.m_Started) s_PendingStart.Add(mb);
			}
		}
		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.m_Running) return;
			mb.m_Running = false;
			Call(mb, "OnDisable");
		}

		static void ActivateTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Activate(mb);
			foreach (var t in go.m_Transform.m_Children.ToArray())
				if (t.m_GameObject.m_ActiveSelf && go.activeInHierarchy) ActivateTree(t.m_GameObject);
		}
		static void DeactivateTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) { Deactivate(mb); StopCoroutines(mb, x => true); }
			foreach (var t in go.m_Transform.m_Children.ToArray())
				if (t.m_GameObject.m_ActiveSelf) DeactivateTree(t.m_GameObject);
		}

		internal static void HierarchyChanged(GameObject go, bool nowActive)
		{
			if (!go.m_Live || go.m_Destroyed) return;
			if (nowActive) ActivateTree(go); else DeactivateTree(go);
		}
		internal static void ParentChanged(Transform t, bool wasActive)
		{
			var go = t.m_GameObject;
			if (go.activeInHierarchy != wasActive) HierarchyChanged(go, !wasActive);
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			var go = mb.m_GameObject;
			if (go == null || !go.m_Live || mb.m_Destroyed || !go.activeInHierarchy) return;
			if (mb.m_Enabled) Activate(mb); else Deactivate(mb);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (t > 0f) s_DestroyLater.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.m_Live && go.activeInHierarchy) DeactivateTree(go);
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				DestroyTree(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) { Deactivate(mb); StopCoroutines(mb, x => true); s_Invokes.RemoveAll(i => i.owner == (object)mb); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
				c.m_Destroyed = true;
				c.m_GameObject?.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, x => true);
					s_Invokes.RemoveAll(i => i.owner == (object)mb);
					if (mb.m_Awoken) Call(mb, "OnDestroy");
				}
			foreach (var c in go.m_Components) c.m_Destroyed = true;
			go.m_Destroyed = true;
			foreach (var t in go.m_Transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
		}

		static void RunDestroys()
		{
			for (int i = 0; i < s_DestroyLater.Count; i++)
				if (s_DestroyLater[i].Value <= Time.time) { Destroy(s_DestroyLater[i].Key, 0f); s_DestroyLater.RemoveAt(i--); }
			while (s_DestroyQueue.Count > 0)
			{
				var o = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				if (o != null) DestroyNow(o);
			}
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!mb.m_GameObject.m_Live || !mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (var c in s_Coroutines) if (c.m_Owner == (object)mb && !c.m_Done && match(c)) c.m_Done = true;
		}

		static void Step(Coroutine c)
		{
			object y;
			try
			{
				if (!c.m_Routine.MoveNext()) { Finish(c); return; }
				y = c.m_Routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finish(c); return; }
			if (c.m_Done) return;
			c.m_Frame = Time.frameCount;
			c.m_WaitOn = null;
			c.m_Wait = Coroutine.Wait.Frame;
			switch (y)
			{
				case WaitForSeconds w: c.m_Wait = Coroutine.Wait.Seconds; c.m_Until = Time.time + w.m_Seconds; break;
				case WaitForFixedUpdate _: c.m_Wait = Coroutine.Wait.Fixed; c.m_Frame = s_FixedSteps; break;
				case WaitForEndOfFrame _: c.m_Wait = Coroutine.Wait.EndOfFrame; break;
				case Coroutine sub: if (!sub.m_Done) { c.m_Wait = Coroutine.Wait.Routine; c.m_WaitOn = sub; } break;
				case IEnumerator e:
					var child = new Coroutine { m_Owner = c.m_Owner, m_Routine = e };
					s_Coroutines.Add(child);
					Step(child);
					if (!child.m_Done) { c.m_Wait = Coroutine.Wait.Routine; c.m_WaitOn = child; }
					break;
				case AsyncOperation op: c.m_Wait = Coroutine.Wait.Operation; c.m_WaitOn = op; break;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			foreach (var w in s_Coroutines.ToArray())
				if (!w.m_Done && w.m_Wait == Coroutine.Wait.Routine && w.m_WaitOn == c) Step(w);
		}

		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
				bool go;
				switch (c.m_Wait)
				{
					case Coroutine.Wait.Frame: go = phase == Coroutine.Wait.Frame && c.m_Frame < Time.frameCount; break;
					case Coroutine.Wait.Seconds: go = phase == Coroutine.Wait.Frame && c.m_Frame < Time.frameCount && Time.time >= c.m_Until; break;
					case Coroutine.Wait.Operation: go = phase == Coroutine.Wait.Frame && c.m_Frame < Time.frameCount && ((AsyncOperation)c.m_WaitOn).isDone; break;
					case Coroutine.Wait.Fixed: go = phase == Coroutine.Wait.Fixed && c.m_Frame < s_FixedSteps; break;
					case Coroutine.Wait.EndOfFrame: go = phase == Coroutine.Wait.EndOfFrame; break;
					default: go = false; break;
				}
				if (go) Step(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_Invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + time, repeat = repeat });
		}
		static void RunInvokes()
		{
			foreach (var inv in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(inv) || inv.time > Time.time) continue;
				if (inv.repeat < 0f) s_Invokes.Remove(inv); else inv.time += Math.Max(inv.repeat, 0f);
				if (!inv.owner.m_Destroyed && !Call(inv.owner, inv.method))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		// Scenes

		internal static AsyncOperation QueueScene(string name)
		{
			if (name == null) { Debug.LogError("Scene couldn't be loaded because it has not been added to Player.Scenes"); return new AsyncOperation().Complete(); }
			s_PendingSceneName = name;
			return s_PendingScene = new AsyncOperation();
		}
		internal static string SceneName(int index) { return index >= 0 && index < Player.Scenes.Count ? Player.Scenes[index] : null; }

		internal static void LoadSceneNow(string name)
		{
			foreach (var go in Roots()) if (!go.m_DontDestroyOnLoad) DestroyNow(go);
			s_SceneName = name;
			var file = System.IO.Path.Combine(Application.dataPath, "Scenes", name + ".scene");
			if (System.IO.File.Exists(file)) PrefabFile.Read(System.IO.File.ReadAllText(file), true);
			Player.RaiseSceneLoaded(name);
			Broadcast("OnLevelWasLoaded", Player.Scenes.IndexOf(name), 1);
		}

		// The frame

		internal static void Frame()
		{
			s_InFrame = true;
			try
			{
				Time.BeginFrame(Player.FrameTime);
				if (s_PendingScene != null)
				{
					var op = s_PendingScene;
					s_PendingScene = null;
					LoadSceneNow(s_PendingSceneName);
					op.Complete();
				}
				while (s_PendingStart.Count > 0)
				{
					var l = s_PendingStart.ToArray();
					s_PendingStart.Clear();
					foreach (var mb in l)
						if (!mb.m_Started && mb.m_Running && !mb.m_Destroyed) { mb.m_Started = true; Call(mb, "Start"); }
				}
				float dt = Time.deltaTime;
				while (Time.fixedDeltaTime > 0f && s_FixedTime + Time.fixedDeltaTime <= Time.time)
				{
					s_FixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Run("FixedUpdate");
					Physics.Step();
					s_FixedSteps++;
					ResumeCoroutines(Coroutine.Wait.Fixed);
				}
				Time.deltaTime = dt;
				Run("Update");
				RunInvokes();
				ResumeCoroutines(Coroutine.Wait.Frame);
				Run("LateUpdate");
				Gui.Drawn.Clear();
				Run("OnGUI");
				Gui.Press = null;
				RunDestroys();
				ResumeCoroutines(Coroutine.Wait.EndOfFrame);
				RunDestroys();
				s_Objects.RemoveAll(x => x.m_Destroyed);
				s_Behaviours.RemoveAll(x => x.m_Destroyed);
				s_Coroutines.RemoveAll(x => x.m_Done);
			}
			finally { s_InFrame = false; }
			if (Player.QuitRequested) DoQuit();
		}

		static void Run(string message)
		{
			foreach (var mb in s_Behaviours.ToArray())
				if (mb.m_Running && mb.m_Started && !mb.m_Destroyed) Call(mb, message);
		}

		internal static void DoQuit()
		{
			Broadcast("OnApplicationQuit", null, 0);
			PlayerPrefs.Save();
		}
	}
}
