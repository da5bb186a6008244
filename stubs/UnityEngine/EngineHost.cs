// Stand-in for the Unity engine (UnityEngine): EngineHost is the part of the Unity player that the host program
// drives: scene and prefab registries, the player loop (Start, FixedUpdate, Update, invokes, coroutines, LateUpdate,
// scene loads, destroys), messages found by reflection, cloning, input and application events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What the Unity player does for the game, driven by the host program and tests.
	/// </summary>
	public static class EngineHost
	{
		#region State

		private class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double at;
			public float rate;
			public bool cancelled;
		}

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Dictionary<string, Func<Object>>> bundles = new Dictionary<string, Dictionary<string, Func<Object>>>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly List<Object> destroys = new List<Object>();
		private static readonly List<string> sceneLoads = new List<string>();
		private static readonly Stack<List<GameObject>> batches = new Stack<List<GameObject>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int assetDepth;

		internal static double time;
		internal static float deltaTime;
		internal static int frameCount;
		private static string prefsFile;

		#endregion State

		#region Registries

		/// <summary>
		/// Application.LoadLevel(name) runs build after destroying the objects not kept with DontDestroyOnLoad.
		/// The objects build makes get Awake/OnEnable once it returns, as a loaded scene's would.
		/// </summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>
		/// Resources.Load(path) returns the prefab (a template built once, outside the scene); Instantiate of it
		/// calls build() afresh, and the new objects get Awake/OnEnable once build returns.
		/// </summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabs[path] = build;
			loaded.Remove(path);
		}

		/// <summary>
		/// An asset (font, sprite, texture, TextAsset...) served by Resources.Load/Load&lt;T&gt;/LoadAll&lt;T&gt;.
		/// Sprites of a sheet are registered as "sheet path/sprite name".
		/// </summary>
		public static void RegisterAsset(string path, Object asset)
		{
			assets[path] = asset;
		}

		/// <summary>
		/// An asset of a bundle, built by AssetBundle.LoadAsset (a GameObject is built as a prefab).
		/// </summary>
		public static void RegisterBundleAsset(string bundle, string assetName, Func<Object> build)
		{
			if (!bundles.ContainsKey(bundle))
			{
				bundles[bundle] = new Dictionary<string, Func<Object>>();
			}
			bundles[bundle][assetName] = build;
		}

		/// <summary>
		/// The file PlayerPrefs is kept in (read when set, written on Save and Quit).
		/// </summary>
		public static string PrefsFile
		{
			get { return prefsFile; }
			set
			{
				prefsFile = value;
				PlayerPrefs.Load(value);
			}
		}

		/// <summary>
		/// Seeds Random.
		/// </summary>
		public static void Seed(int seed)
		{
			Random.rng = new System.Random(seed);
		}

		#endregion Registries

		#region Player loop

		/// <summary>
		/// Same as Application.LoadLevel.
		/// </summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("LoadScene: the host registered no scene named " + name);
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.tr.parent == null && !go.persistent)
				{
					DestroyNow(go);
				}
			}
			RunBatch(build);
		}

		internal static void LoadSceneAsync(string name)
		{
			sceneLoads.Add(name);
		}

		/// <summary>
		/// One frame of dt seconds: time, input, Start, FixedUpdate, Update, invokes, coroutines, LateUpdate,
		/// asynchronous scene loads, then the destroys that are due.
		/// </summary>
		public static void Frame(float dt)
		{
			frameCount++;
			deltaTime = dt * Time.timeScale;
			time += deltaTime;
			Input.BeginFrame();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
			Each("FixedUpdate");
			Each("Update");
			RunInvokes();
			RunCoroutines();
			Each("LateUpdate");
			foreach (string load in sceneLoads.ToArray())
			{
				sceneLoads.Remove(load);
				LoadScene(load);
			}
			RunDestroys();
			Input.EndFrame();
		}

		/// <summary>
		/// Frames of step seconds until seconds have passed.
		/// </summary>
		public static void Run(float seconds, float step = 0.05f)
		{
			for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / step)); i < n; i++)
			{
				Frame(step);
			}
		}

		private static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.live && b.started && !b.destroyed)
				{
					Call(b, message, null);
				}
			}
		}

		#endregion Player loop

		#region Input and application events

		/// <summary>
		/// The mouse (and the one touch made from it) for the next frame.
		/// </summary>
		public static void SetMouse(Vector3 screenPos, bool held)
		{
			Input.nextPosition = screenPos;
			Input.nextHeld = held;
		}

		/// <summary>
		/// Input.GetKeyDown(key) is true during the next frame.
		/// </summary>
		public static void SetKeyDown(KeyCode key)
		{
			Input.nextKeys.Add(key);
		}

		/// <summary>
		/// OnApplicationFocus(on) to every live behaviour.
		/// </summary>
		public static void Focus(bool on)
		{
			Broadcast("OnApplicationFocus", on);
		}

		/// <summary>
		/// OnApplicationPause(on) to every live behaviour.
		/// </summary>
		public static void Pause(bool on)
		{
			Broadcast("OnApplicationPause", on);
		}

		/// <summary>
		/// OnApplicationQuit to every live behaviour, then PlayerPrefs are saved.
		/// </summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		private static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.gameObject.activeInHierarchy)
				{
					Call(b, message, arg);
				}
			}
		}

		/// <summary>
		/// For tests: destroys every object (OnDestroy included), clears PlayerPrefs in memory, time, input and
		/// the system language; the registries stay.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.tr.parent == null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			sceneLoads.Clear();
			batches.Clear();
			loaded.Clear();
			AssetBundle.open.Clear();
			assetDepth = 0;
			PlayerPrefs.DeleteAll();
			time = 0;
			deltaTime = 0f;
			frameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
			Application.systemLanguage = SystemLanguage.English;
		}

		/// <summary>
		/// The live objects of the scene, in creation order.
		/// </summary>
		public static List<GameObject> AllObjects()
		{
			return objects.Where(o => !o.destroyed).ToList();
		}

		/// <summary>
		/// "path: text" of every active, enabled UI.Text, in hierarchy order.
		/// </summary>
		public static List<string> ScreenTexts()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in AllObjects().Where(o => o.tr.parent == null))
			{
				foreach (UI.Text t in go.GetComponentsInChildren<UI.Text>())
				{
					if (t.enabled)
					{
						lines.Add(PathOf(t.transform) + ": " + t.text);
					}
				}
			}
			return lines;
		}

		private static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		#endregion Input and application events

		#region Lifecycle

		internal static void Created(GameObject go)
		{
			go.inScene = assetDepth == 0;
			if (go.inScene)
			{
				objects.Add(go);
				if (batches.Count > 0)
				{
					batches.Peek().Add(go);
				}
			}
		}

		internal static void Added(Component c)
		{
			if (batches.Count > 0)
			{
				batches.Peek().Add(c.go);
			}
			else if (c is MonoBehaviour)
			{
				SyncOne((MonoBehaviour)c);
			}
		}

		internal static void Changed(GameObject go)
		{
			if (batches.Count > 0)
			{
				batches.Peek().Add(go);
			}
			else
			{
				Sync(go);
			}
		}

		private static void RunBatch(Action build)
		{
			List<GameObject> batch = new List<GameObject>();
			batches.Push(batch);
			try
			{
				build();
			}
			finally
			{
				batches.Pop();
			}
			foreach (GameObject go in batch.Distinct().ToList())
			{
				Sync(go);
			}
		}

		private static void Sync(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					SyncOne((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.tr.children.ToArray())
			{
				Sync(child.go);
			}
		}

		/// <summary>
		/// Brings a behaviour in line with its object: Awake on first activation, OnEnable/OnDisable on changes;
		/// coroutines stop when the object goes inactive.
		/// </summary>
		private static void SyncOne(MonoBehaviour b)
		{
			if (b.destroyed)
			{
				return;
			}
			bool active = b.go.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				behaviours.Add(b);
				Call(b, "Awake", null);
				active = b.go.activeInHierarchy && !b.destroyed;
			}
			bool live = active && b.enabled;
			if (live != b.live)
			{
				b.live = live;
				Call(b, live ? "OnEnable" : "OnDisable", null);
			}
			if (!b.go.activeInHierarchy)
			{
				StopCoroutines(b);
			}
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (!Object.IsNull(obj))
			{
				destroys.Add(obj);
			}
		}

		private static void RunDestroys()
		{
			while (destroys.Count > 0)
			{
				Object obj = destroys[0];
				destroys.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.dying = true;
				Sync(go);
				MonoBehaviour[] all = go.GetComponentsInChildren<MonoBehaviour>(true);
				foreach (MonoBehaviour b in all.Where(b => b.awoken))
				{
					Call(b, "OnDestroy", null);
				}
				if (go.tr.parent != null)
				{
					go.tr.parent.children.Remove(go.tr);
				}
				MarkDestroyed(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroy: a Transform goes only with its object");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.live)
				{
					b.live = false;
					Call(b, "OnDisable", null);
				}
				if (b != null && b.awoken)
				{
					Call(b, "OnDestroy", null);
				}
				c.destroyed = true;
				c.go.components.Remove(c);
				behaviours.Remove(b);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour)
				{
					behaviours.Remove((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.tr.children)
			{
				MarkDestroyed(child.go);
			}
		}

		#endregion Lifecycle

		#region Messages

		/// <summary>
		/// Calls the message method (public or private, with no parameter or one) if the behaviour has it; an
		/// IEnumerator result runs as a coroutine. Exceptions are logged, as Unity does, and the loop goes on.
		/// </summary>
		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name, arg != null);
			if (m == null)
			{
				return false;
			}
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (result is IEnumerator)
				{
					b.StartCoroutine((IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		private static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				{
					MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition).ToArray();
					found = ms.FirstOrDefault(mi => mi.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
				}
				methods[key] = found;
			}
			return found;
		}

		internal static bool SendMessage(GameObject go, string name)
		{
			bool any = false;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				any |= Call(b, name, null);
			}
			return any;
		}

		#endregion Messages

		#region Coroutines and invokes

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("StartCoroutine: " + owner.name + " is inactive, so no coroutine starts");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner))
			{
				co.done = true;
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && !co.owner.destroyed && Ready(co))
				{
					Step(co);
				}
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		private static bool Ready(Coroutine co)
		{
			if (frameCount < co.resumeFrame)
			{
				return false;
			}
			if (co.wait is WaitForSeconds)
			{
				return time + 1e-6 >= co.resumeAt;
			}
			return !(co.wait is Coroutine) || ((Coroutine)co.wait).done;
		}

		private static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					co.done = true;
					return;
				}
				if (co.done)
				{
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					if (co.done)
					{
						foreach (Coroutine waiting in coroutines.Where(c => c.wait == co && !c.done && !c.owner.destroyed).ToList())
						{
							Step(waiting);
						}
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.wait = y;
				co.resumeFrame = frameCount + 1;
				if (y is WaitForSeconds)
				{
					co.resumeAt = time + ((WaitForSeconds)y).seconds;
				}
				return;
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate)
		{
			invokes.Add(new Invocation { target = target, method = method, at = time + delay, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			foreach (Invocation inv in invokes.Where(i => i.target == (object)target && (method == null || i.method == method)))
			{
				inv.cancelled = true;
			}
		}

		private static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				while (!inv.cancelled && !inv.target.destroyed && inv.at <= time + 1e-6)
				{
					if (!Call(inv.target, inv.method, null))
					{
						Debug.LogError("Invoke: " + inv.target.GetType().Name + " has no method " + inv.method + " to call");
					}
					inv.at += inv.rate;
					inv.cancelled |= inv.rate <= 0f;
				}
			}
			invokes.RemoveAll(i => i.cancelled || i.target.destroyed);
		}

		#endregion Coroutines and invokes

		#region Instantiate

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("Instantiate: the original is null");
			}
			GameObject src = original is Component ? ((Component)original).go : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = null;
			RunBatch(delegate
			{
				if (src.prefabBuild != null)
				{
					clone = src.prefabBuild();
				}
				else
				{
					clone = CloneTree(src, map);
					foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
					{
						CopyFields(pair.Key, pair.Value, map);
					}
				}
				clone.name = src.name + "(Clone)";
			});
			if (original is Component)
			{
				return map.ContainsKey(original) ? map[original] : clone.GetComponent(original.GetType());
			}
			return clone;
		}

		private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(src.name, src.tr is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.active = src.active;
			copy.tag = src.tag;
			map[src] = copy;
			map[src.tr] = copy.tr;
			foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.tr.children)
			{
				GameObject cc = CloneTree(child.go, map);
				cc.tr.parentTr = copy.tr;
				copy.tr.children.Add(cc.tr);
			}
			return copy;
		}

		/// <summary>
		/// Copies the instance fields (not [NonSerialized] ones, not delegates); references to objects of the
		/// cloned tree point at their copies; arrays, lists and UnityEvents are copied.
		/// </summary>
		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
		}

		internal static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(Remap(a.GetValue(i), map), i);
				}
				return a;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					list.Add(Remap(item, map));
				}
				return list;
			}
			if (value is Events.UnityEventBase)
			{
				return ((Events.UnityEventBase)value).CloneFor(map);
			}
			return value;
		}

		/// <summary>
		/// Builds an asset outside the scene (prefab templates, bundle assets): no Awake until instantiated.
		/// </summary>
		internal static T BuildAsset<T>(Func<T> build) where T : Object
		{
			assetDepth++;
			try
			{
				return build();
			}
			finally
			{
				assetDepth--;
			}
		}

		#endregion Instantiate
	}
}
