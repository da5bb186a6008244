// Stand-in for the Unity engine (UnityEngine): Time, Input, PlayerPrefs, Resources, Application, Debug, WWW,
// AssetBundle and the Android bridge (no device here: it answers as a phone with no other app installed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	#region Time

	/// <summary>
	/// Frame time, following the host's frames.
	/// </summary>
	public static class Time
	{
		/// <summary>
		/// Scaled seconds since the start.
		/// </summary>
		public static float time
		{
			get { return (float)EngineHost.time; }
		}

		/// <summary>
		/// Scaled seconds of this frame.
		/// </summary>
		public static float deltaTime
		{
			get { return EngineHost.deltaTime; }
		}

		/// <summary>
		/// How fast game time runs (0 stops deltaTime and WaitForSeconds).
		/// </summary>
		public static float timeScale = 1f;
	}

	#endregion Time

	#region Input

	/// <summary>
	/// Phase of a touch.
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	/// <summary>
	/// A finger on the screen (here the held mouse).
	/// </summary>
	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>
	/// Keys the game reads.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27,
		Home = 278
	}

	/// <summary>
	/// Mouse, touches and keys of the current frame, as the host set them (EngineHost.SetMouse/SetKeyDown).
	/// The held mouse is also the one touch.
	/// </summary>
	public static class Input
	{
		internal static Vector3 nextPosition;
		internal static bool nextHeld;
		internal static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static Vector3 position;
		private static Vector3 lastPosition;
		private static bool held;
		private static bool wasHeld;

		/// <summary>
		/// Whether several touches are reported (kept; the stand-in has one).
		/// </summary>
		public static bool multiTouchEnabled = true;

		/// <summary>
		/// Mouse position in screen pixels.
		/// </summary>
		public static Vector3 mousePosition
		{
			get { return position; }
		}

		/// <summary>
		/// Touches this frame: 1 while the mouse is held and in the frame it is released.
		/// </summary>
		public static int touchCount
		{
			get { return held || wasHeld ? 1 : 0; }
		}

		/// <summary>
		/// The touch: Began when pressed this frame, Ended when released, Moved when it moved, else Stationary.
		/// </summary>
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount)
			{
				throw new ArgumentException("GetTouch: there is no touch " + index);
			}
			Touch t = new Touch();
			t.position = position;
			t.phase = held && !wasHeld ? TouchPhase.Began : (!held ? TouchPhase.Ended : (position != lastPosition ? TouchPhase.Moved : TouchPhase.Stationary));
			return t;
		}

		/// <summary>
		/// Whether the button (0: left) is held.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		/// <summary>
		/// Whether the button was pressed this frame.
		/// </summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && held && !wasHeld;
		}

		/// <summary>
		/// Whether the key went down this frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key);
		}

		internal static void BeginFrame()
		{
			lastPosition = position;
			wasHeld = held;
			position = nextPosition;
			held = nextHeld;
			keys.Clear();
			keys.UnionWith(nextKeys);
			nextKeys.Clear();
		}

		internal static void EndFrame()
		{
			keys.Clear();
		}

		internal static void Clear()
		{
			nextPosition = position = lastPosition = Vector3.zero;
			nextHeld = held = wasHeld = false;
			nextKeys.Clear();
			keys.Clear();
		}
	}

	#endregion Input

	#region PlayerPrefs

	/// <summary>
	/// Key-value settings kept in memory and written to EngineHost.PrefsFile on Save (and on quit).
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		/// <summary>
		/// Writes every key to EngineHost.PrefsFile (when one is set): "type TAB key TAB value" lines, escaped.
		/// </summary>
		public static void Save()
		{
			if (EngineHost.PrefsFile == null)
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.ToString())).Append('\n');
			}
			File.WriteAllText(EngineHost.PrefsFile, sb.ToString());
		}

		internal static void Load(string path)
		{
			values.Clear();
			if (path == null || !File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllText(path).Split('\n').Where(l => l.Length > 0))
			{
				string[] parts = line.Split('\t');
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				values[key] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value;
			}
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : (c == 'n' ? '\n' : (c == 'r' ? '\r' : c));
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}

	#endregion PlayerPrefs

	#region Resources

	/// <summary>
	/// Text read from a file under Resources.
	/// </summary>
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>
	/// What the game loads by path: the host's prefabs and assets, and the text files of the output's Resources folder.
	/// </summary>
	public static class Resources
	{
		/// <summary>
		/// A registered prefab (its template), a registered asset, or a text file (&lt;base&gt;/Resources/path.txt)
		/// as a TextAsset; otherwise null.
		/// </summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// Load of the given type; a Sprite that nobody registered is a blank placeholder named after its path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		internal static Object Load(string path, Type type)
		{
			Object found;
			if (!EngineHost.loaded.TryGetValue(path, out found) || !type.IsInstanceOfType(found))
			{
				found = null;
				Func<GameObject> build;
				if (EngineHost.prefabs.TryGetValue(path, out build))
				{
					GameObject template = EngineHost.BuildAsset(build);
					template.prefabBuild = build;
					found = EngineHost.loaded[path] = template;
				}
				else if (EngineHost.assets.TryGetValue(path, out found))
				{
				}
				else if (File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt")))
				{
					found = EngineHost.loaded[path] = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt")) };
				}
				else if (type == typeof(Sprite))
				{
					found = EngineHost.loaded[path] = new Sprite { name = path };
				}
			}
			return type.IsInstanceOfType(found) ? found : null;
		}

		/// <summary>
		/// The registered assets and prefabs of the type at path or under it ("path/..."), e.g. a sheet's sprites.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			IEnumerable<string> keys = EngineHost.assets.Keys.Concat(EngineHost.prefabs.Keys);
			return keys.Where(k => path.Length == 0 || k == path || k.StartsWith(path.TrimEnd('/') + "/")).Select(k => Load(k, typeof(T))).OfType<T>().ToArray();
		}

		/// <summary>
		/// Forgets the loaded prefab templates and text files (they are read again when next loaded).
		/// </summary>
		public static void UnloadUnusedAssets()
		{
			foreach (string key in EngineHost.loaded.Where(kv => !(kv.Value is Sprite)).Select(kv => kv.Key).ToList())
			{
				EngineHost.loaded.Remove(key);
			}
		}
	}

	#endregion Resources

	#region Application

	/// <summary>
	/// Platforms the game tells apart.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	/// <summary>
	/// System languages the game tells apart.
	/// </summary>
	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Korean = 23,
		ChineseSimplified = 40,
		ChineseTraditional = 41
	}

	/// <summary>
	/// The running application: scenes, platform (an Android phone), language, URLs, quitting.
	/// </summary>
	public static class Application
	{
		/// <summary>
		/// The platform: an Android phone (touch input).
		/// </summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		/// <summary>
		/// The device's language (English unless the host sets another).
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>
		/// Frame rate asked for (-1: the platform's).
		/// </summary>
		public static int targetFrameRate = -1;

		/// <summary>
		/// A writable folder: beside EngineHost.PrefsFile, or under the temp folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = EngineHost.PrefsFile != null ? Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsFile)) : Path.Combine(Path.GetTempPath(), "unity-persistent");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>
		/// Destroys the scene's objects (not those kept with DontDestroyOnLoad) and builds the named scene.
		/// </summary>
		public static void LoadLevel(string name)
		{
			EngineHost.LoadScene(name);
		}

		/// <summary>
		/// LoadLevel after the updates of the running (or next) frame.
		/// </summary>
		public static void LoadLevelAsync(string levelName)
		{
			EngineHost.LoadSceneAsync(levelName);
		}

		/// <summary>
		/// Prints "OpenURL: url" (no browser here).
		/// </summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
		}

		/// <summary>
		/// OnApplicationQuit to every behaviour, PlayerPrefs saved.
		/// </summary>
		public static void Quit()
		{
			EngineHost.Quit();
		}
	}

	#endregion Application

	#region Debug

	/// <summary>
	/// Logging to the console (warnings and errors to standard error).
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	#endregion Debug

	#region WWW and AssetBundle

	/// <summary>
	/// A download. Only local files (a path or a file:// URL) can be had; anything else fails with "no network".
	/// </summary>
	public class WWW
	{
		/// <summary>
		/// Fetches the file the URL names.
		/// </summary>
		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
			if (!path.Contains("://") && !File.Exists(path) && File.Exists(Path.Combine(AppContext.BaseDirectory, path)))
			{
				path = Path.Combine(AppContext.BaseDirectory, path);
			}
			if (!path.Contains("://") && File.Exists(path))
			{
				texture = new Texture2D { name = url };
			}
			else
			{
				error = "no network: " + url;
			}
		}

		/// <summary>
		/// Null, or what went wrong.
		/// </summary>
		public string error { get; private set; }

		/// <summary>
		/// The file as an image (null after an error).
		/// </summary>
		public Texture2D texture { get; private set; }
	}

	/// <summary>
	/// A bundle of assets the host registered (EngineHost.RegisterBundleAsset). A bundle is open once at a time.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		internal static readonly HashSet<string> open = new HashSet<string>();
		private readonly Dictionary<string, Object> loadedAssets = new Dictionary<string, Object>();

		/// <summary>
		/// Opens the bundle named by the file name of path; null (with an error) when unknown or already open.
		/// </summary>
		public static AssetBundle LoadFromFile(string path)
		{
			string bundle = Path.GetFileName(path);
			if (!EngineHost.bundles.ContainsKey(bundle) || open.Contains(bundle))
			{
				Debug.LogError(open.Contains(bundle) ? "LoadFromFile: bundle " + bundle + " is open already" : "LoadFromFile: no bundle at " + path);
				return null;
			}
			open.Add(bundle);
			return new AssetBundle { name = bundle };
		}

		/// <summary>
		/// The named asset, built once per opening (a GameObject as a prefab, built afresh by Instantiate).
		/// </summary>
		public Object LoadAsset(string name)
		{
			Object asset;
			Func<Object> build;
			if (!loadedAssets.TryGetValue(name, out asset) && EngineHost.bundles[this.name].TryGetValue(name, out build))
			{
				asset = loadedAssets[name] = EngineHost.BuildAsset(build);
				if (asset is GameObject)
				{
					((GameObject)asset).prefabBuild = () => (GameObject)build();
				}
			}
			return asset;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name) as T;
		}

		/// <summary>
		/// Closes the bundle; with true its loaded assets are destroyed too.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			open.Remove(name);
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in loadedAssets.Values)
				{
					Destroy(asset);
				}
			}
			loadedAssets.Clear();
		}
	}

	#endregion WWW and AssetBundle

	#region Android

	/// <summary>
	/// A Java object through the Android bridge. No device is here: every call answers as a phone on which no
	/// other app is installed would (objects for objects, 0 for sizes and numbers, "" for strings, false).
	/// </summary>
	public class AndroidJavaObject
	{
		private readonly string javaName;

		public AndroidJavaObject(string className, params object[] args)
		{
			javaName = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Answer<T>(methodName);
		}

		public T Get<T>(string fieldName)
		{
			return Answer<T>(fieldName);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Answer<T>(fieldName);
		}

		private T Answer<T>(string member)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(javaName + "." + member);
			}
			return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
		}
	}

	/// <summary>
	/// A Java class through the Android bridge.
	/// </summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	#endregion Android
}
