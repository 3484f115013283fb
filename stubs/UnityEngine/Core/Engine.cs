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
			if (!Engine.inFrame) Engine.DoQuit();
		}
		// Destroys every object and clears the clock, coroutines, caches, the log callback and the quit flag.
		public static void Reset()
		{
			Engine.Reset();
			Keys.Clear();
			Application.logCallback = null;
			QuitRequested = false;
		}
		internal static void RaiseSceneLoaded(string name) { SceneLoaded?.Invoke(name); }
	}

	internal sealed class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

	internal static class Engine
	{
		internal static GameObject nextOwner;
		internal static bool inFrame;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyLater = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static double fixedTime;
		static int fixedSteps;
		internal static string sceneName = "";
		internal static AsyncOperation pendingScene;
		static string pendingSceneName;

		internal static void Reset()
		{
			foreach (var go in objects.ToArray()) if (!go.destroyed && go.xform.parentLink == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); toStart.Clear(); coroutines.Clear(); invokes.Clear();
			destroyLater.Clear(); destroyQueue.Clear();
			fixedTime = 0; fixedSteps = 0; sceneName = ""; pendingScene = null; inFrame = false;
			Time.Reset();
			Resources.cache.Clear();
			PlayerPrefs.values = null;
		}

		// Types and methods by name

		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (types)
			{
				if (types.TryGetValue(name, out var t)) return t;
				foreach (var a in Scripts()) if ((t = a.GetType(name)) != null) break;
				if (t == null)
				{
					var all = new List<Type>();
					foreach (var a in Scripts())
						try { all.AddRange(a.GetTypes()); } catch (ReflectionTypeLoadException e) { all.AddRange(Array.FindAll(e.Types, x => x != null)); }
					t = all.Find(x => x.Name == name && typeof(Object).IsAssignableFrom(x)) ?? all.Find(x => x.Name == name);
				}
				return types[name] = t;
			}
		}

		// The assemblies loaded beside the stand-in (a host may load the game into a load context of its own).
		static IEnumerable<Assembly> Scripts() { return System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).Assemblies; }

		// The script method a message calls: searched from the object's class up to MonoBehaviour, with the given number
		// of parameters (-1: none, else one).
		internal static MethodInfo FindMethod(Type type, string name, int parameters = -1)
		{
			if (parameters < 0) return FindMethod(type, name, 0) ?? FindMethod(type, name, 1);
			lock (methods)
			{
				if (methods.TryGetValue((type, name, parameters), out var m)) return m;
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == name && x.GetParameters().Length == parameters && !x.ContainsGenericParameters) { m = x; break; }
				return methods[(type, name, parameters)] = m;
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
			foreach (var mb in behaviours.ToArray()) if (!mb.destroyed && mb.owner.activeInHierarchy) Call(mb, message, arg, parameters);
		}

		internal static void SendMessage(IEnumerable<GameObject> gos, string name, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var go in gos)
				if (go.activeInHierarchy)
					foreach (var c in go.componentList.ToArray()) if (c is MonoBehaviour && !c.destroyed) found |= Call(c, name, value, -1);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("No script took the message " + name);
		}

		// Objects and components

		internal static IEnumerable<GameObject> GameObjects() { foreach (var go in objects.ToArray()) if (!go.destroyed) yield return go; }
		internal static IEnumerable<GameObject> Roots() { foreach (var go in GameObjects()) if (go.xform.parentLink == null) yield return go; }

		internal static List<Object> FindObjects(Type type, bool first)
		{
			var l = new List<Object>();
			foreach (var go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (var c in go.componentList) if (type.IsInstanceOfType(c)) l.Add(c);
				if (first && l.Count > 0) break;
			}
			return l;
		}

		internal static Component NewComponent(GameObject go, Type type)
		{
			var prev = nextOwner;
			nextOwner = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			finally { nextOwner = prev; }
			c.owner = go;
			if (c is Transform t && go.xform == null) go.xform = t;
			go.componentList.Add(c);
			if (go.inScene && c is MonoBehaviour mb) behaviours.Add(mb);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: " + (type == null ? "no type" : type.Name + " is no component that can be added")); return null; }
			if (typeof(Transform).IsAssignableFrom(type)) return go.GetComponent(type);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1 }) if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			var c = NewComponent(go, type);
			if (c is MonoBehaviour mb && go.inScene && go.activeInHierarchy) Activate(mb);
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
			go.inScene = true;
			objects.Add(go);
			foreach (var c in go.componentList) if (c is MonoBehaviour mb) behaviours.Add(mb);
			foreach (var t in go.xform.childList) MarkLive(t.owner);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.selfEnabled && !mb.isRunning && !mb.destroyed && mb.owner.activeInHierarchy)
			{
				mb.isRunning = true;
				Call(mb, "OnEnable");
				if (!mb.hasStarted) toStart.Add(mb);
			}
		}
		static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.isRunning) return;
			mb.isRunning = false;
			Call(mb, "OnDisable");
		}

		static void ActivateTree(GameObject go)
		{
			foreach (var c in go.componentList.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Activate(mb);
			foreach (var t in go.xform.childList.ToArray())
				if (t.owner.selfActive && go.activeInHierarchy) ActivateTree(t.owner);
		}
		static void DeactivateTree(GameObject go)
		{
			foreach (var c in go.componentList.ToArray())
				if (c is MonoBehaviour mb) { Deactivate(mb); StopCoroutines(mb, x => true); }
			foreach (var t in go.xform.childList.ToArray())
				if (t.owner.selfActive) DeactivateTree(t.owner);
		}

		internal static void HierarchyChanged(GameObject go, bool nowActive)
		{
			if (!go.inScene || go.destroyed) return;
			if (nowActive) ActivateTree(go); else DeactivateTree(go);
		}
		internal static void ParentChanged(Transform t, bool wasActive)
		{
			var go = t.owner;
			if (go.activeInHierarchy != wasActive) HierarchyChanged(go, !wasActive);
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			var go = mb.owner;
			if (go == null || !go.inScene || mb.destroyed || !go.activeInHierarchy) return;
			if (mb.selfEnabled) Activate(mb); else Deactivate(mb);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (t > 0f) destroyLater.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.inScene && go.activeInHierarchy) DeactivateTree(go);
				go.xform.parentLink?.childList.Remove(go.xform);
				DestroyTree(go);
			}
			else if (obj is Transform) Debug.LogError("A Transform goes only with its object: destroy " + obj.name + " itself");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) { Deactivate(mb); StopCoroutines(mb, x => true); invokes.RemoveAll(i => i.owner == (object)mb); if (mb.awoken) Call(mb, "OnDestroy"); }
				c.destroyed = true;
				c.owner?.componentList.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.componentList.ToArray())
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, x => true);
					invokes.RemoveAll(i => i.owner == (object)mb);
					if (mb.awoken) Call(mb, "OnDestroy");
				}
			foreach (var c in go.componentList) c.destroyed = true;
			go.destroyed = true;
			foreach (var t in go.xform.childList.ToArray()) DestroyTree(t.owner);
		}

		static void RunDestroys()
		{
			for (int i = 0; i < destroyLater.Count; i++)
				if (destroyLater[i].Value <= Time.time) { Destroy(destroyLater[i].Key, 0f); destroyLater.RemoveAt(i--); }
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o != null) DestroyNow(o);
			}
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("StartCoroutine was given no routine");
			if (!mb.owner.inScene || !mb.owner.activeInHierarchy)
			{
				Debug.LogError("No coroutine starts on " + mb.name + " while it is not active");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (var c in coroutines) if (c.owner == (object)mb && !c.done && match(c)) c.done = true;
		}

		static void Step(Coroutine c)
		{
			object y;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
				y = c.routine.Current;
			}
			catch (Exception e) { Debug.LogException(e); Finish(c); return; }
			if (c.done) return;
			c.frame = Time.frameCount;
			c.waitOn = null;
			c.wait = Coroutine.Wait.Frame;
			switch (y)
			{
				case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.until = Time.time + w.delay; break;
				case WaitForFixedUpdate _: c.wait = Coroutine.Wait.Fixed; c.frame = fixedSteps; break;
				case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
				case Coroutine sub: if (!sub.done) { c.wait = Coroutine.Wait.Routine; c.waitOn = sub; } break;
				case IEnumerator e:
					var child = new Coroutine { owner = c.owner, routine = e };
					coroutines.Add(child);
					Step(child);
					if (!child.done) { c.wait = Coroutine.Wait.Routine; c.waitOn = child; }
					break;
				case AsyncOperation op: c.wait = Coroutine.Wait.Operation; c.waitOn = op; break;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (var w in coroutines.ToArray())
				if (!w.done && w.wait == Coroutine.Wait.Routine && w.waitOn == c) Step(w);
		}

		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				bool go;
				switch (c.wait)
				{
					case Coroutine.Wait.Frame: go = phase == Coroutine.Wait.Frame && c.frame < Time.frameCount; break;
					case Coroutine.Wait.Seconds: go = phase == Coroutine.Wait.Frame && c.frame < Time.frameCount && Time.time >= c.until; break;
					case Coroutine.Wait.Operation: go = phase == Coroutine.Wait.Frame && c.frame < Time.frameCount && ((AsyncOperation)c.waitOn).isDone; break;
					case Coroutine.Wait.Fixed: go = phase == Coroutine.Wait.Fixed && c.frame < fixedSteps; break;
					case Coroutine.Wait.EndOfFrame: go = phase == Coroutine.Wait.EndOfFrame; break;
					default: go = false; break;
				}
				if (go) Step(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + time, repeat = repeat });
		}
		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || inv.time > Time.time) continue;
				if (inv.repeat < 0f) invokes.Remove(inv); else inv.time += Math.Max(inv.repeat, 0f);
				if (!inv.owner.destroyed && !Call(inv.owner, inv.method))
					Debug.LogError("Invoke: " + inv.owner.GetType().Name + " has no method " + inv.method);
			}
		}

		// Scenes

		internal static AsyncOperation QueueScene(string name)
		{
			if (name == null) { Debug.LogError("LoadLevel: that scene is not in Player.Scenes"); return new AsyncOperation().Complete(); }
			pendingSceneName = name;
			return pendingScene = new AsyncOperation();
		}
		internal static string SceneName(int index) { return index >= 0 && index < Player.Scenes.Count ? Player.Scenes[index] : null; }

		internal static void LoadSceneNow(string name)
		{
			foreach (var go in Roots()) if (!go.keepOnLoad) DestroyNow(go);
			sceneName = name;
			var file = System.IO.Path.Combine(Application.dataPath, "Scenes", name + ".scene");
			// Unity loads a scene from the build. Here a scene's objects come only from a text
			// file under Application.dataPath/Scenes, if one exists, and from the SceneLoaded
			// handlers.
			if (System.IO.File.Exists(file)) PrefabFile.Read(System.IO.File.ReadAllText(file), true);
			Player.RaiseSceneLoaded(name);
			Broadcast("OnLevelWasLoaded", Player.Scenes.IndexOf(name), 1);
		}

		// The frame

		internal static void Frame()
		{
			inFrame = true;
			try
			{
				Time.BeginFrame(Player.FrameTime);
				if (pendingScene != null)
				{
					var op = pendingScene;
					pendingScene = null;
					LoadSceneNow(pendingSceneName);
					op.Complete();
				}
				while (toStart.Count > 0)
				{
					var l = toStart.ToArray();
					toStart.Clear();
					foreach (var mb in l)
						if (!mb.hasStarted && mb.isRunning && !mb.destroyed) { mb.hasStarted = true; Call(mb, "Start"); }
				}
				float dt = Time.deltaTime;
				// Unity limits how many fixed steps one frame runs, through Time.maximumDeltaTime.
				// Here the loop runs until the fixed clock catches up with Time.time, however many
				// steps that takes.
				while (Time.fixedDeltaTime > 0f && fixedTime + Time.fixedDeltaTime <= Time.time)
				{
					fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Run("FixedUpdate");
					Physics.Step();
					fixedSteps++;
					ResumeCoroutines(Coroutine.Wait.Fixed);
				}
				Time.deltaTime = dt;
				Run("Update");
				RunInvokes();
				ResumeCoroutines(Coroutine.Wait.Frame);
				Run("LateUpdate");
				Gui.Drawn.Clear();
				// Unity calls OnGUI several times per frame, for the layout event, the repaint and
				// each input event. Here it runs once.
				Run("OnGUI");
				Gui.Press = null;
				RunDestroys();
				ResumeCoroutines(Coroutine.Wait.EndOfFrame);
				RunDestroys();
				objects.RemoveAll(x => x.destroyed);
				behaviours.RemoveAll(x => x.destroyed);
				coroutines.RemoveAll(x => x.done);
			}
			finally { inFrame = false; }
			if (Player.QuitRequested) DoQuit();
		}

		static void Run(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.isRunning && mb.hasStarted && !mb.destroyed) Call(mb, message);
		}

		internal static void DoQuit()
		{
			Broadcast("OnApplicationQuit", null, 0);
			PlayerPrefs.Save();
		}
	}
}
