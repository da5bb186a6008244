// The host: what the Unity player does for the game. It builds the scenes (Scenes.cs), runs the
// frames and feeds the player's typed commands to the engine stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Alritix.AOM.Example
{
	/// <summary>
	/// Reads one command a line from standard input and plays it on the game.
	/// </summary>
	public static class Host
	{
		public const float Step = 0.05f;

		public static int Main(string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--prefs")
				{
					EngineHost.PrefsFile = args[++i];
				}
				else if (args[i] == "--seed")
				{
					EngineHost.Seed(int.Parse(args[++i]));
				}
			}
			Start();
			Console.WriteLine("> MainScene " + (GameManager.instance != null ? "up" : "not up"));
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0 || w[0].StartsWith("#"))
				{
					continue;
				}
				Console.WriteLine("> " + line.Trim());
				if (w[0] == "quit")
				{
					break;
				}
				try
				{
					Run(w);
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
				}
			}
			EngineHost.Quit();
			return 0;
		}

		/// <summary>
		/// Starts the game as the player does: the loading scene, then frames until the battle is up.
		/// </summary>
		public static void Start()
		{
			Scenes.Register();
			EngineHost.LoadScene("LoadingScene");
			for (int f = 0; f < 1200 && GameManager.instance == null; f++)
			{
				EngineHost.Frame(Step);
			}
		}

		/// <summary>
		/// Plays one command (its words), as typed.
		/// </summary>
		public static void Run(params string[] w)
		{
			switch (w[0])
			{
				case "wait":
					EngineHost.Run(F(w[1]), Step);
					break;
				case "tap":
					GameObject at = w.Length == 2 ? Find(w[1]) : null;
					if (w.Length == 2 && at == null)
					{
						Console.WriteLine("! nothing to click: " + w[1]);
						break;
					}
					Vector3 p = w.Length > 2 ? new Vector3(F(w[1]), F(w[2]), 0) : at != null ? at.transform.position : EnemyPoint();
					EngineHost.SetMouse(p, true);
					EngineHost.Frame(Step);
					EngineHost.SetMouse(p, false);
					EngineHost.Frame(Step);
					break;
				case "drag":
					Drag(new Vector3(F(w[1]), F(w[2]), 0), new Vector3(F(w[3]), F(w[4]), 0));
					break;
				case "click":
					Click(w[1], w.Length > 2 ? w[2] : null, w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
					break;
				case "key":
					EngineHost.SetKeyDown(w[1] == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
					EngineHost.Frame(Step);
					break;
				case "focus":
					EngineHost.Focus(w[1] == "on");
					EngineHost.Frame(Step);
					break;
				case "pause":
					EngineHost.Pause(w[1] == "on");
					EngineHost.Frame(Step);
					break;
				case "screen":
					foreach (string t in EngineHost.ScreenTexts())
					{
						if (!t.EndsWith(": "))
						{
							Console.WriteLine("  " + t);
						}
					}
					break;
				default:
					Console.WriteLine("! unknown command " + w[0]);
					break;
			}
		}

		static float F(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The screen point over the current enemy's collider.
		/// </summary>
		static Vector3 EnemyPoint()
		{
			Enemy e = GameManager.instance != null ? GameManager.instance.enemy : null;
			Collider2D c = e != null ? e.GetComponentInChildren<Collider2D>() : null;
			return c != null ? Camera.main.WorldToScreenPoint(c.transform.position) : Vector3.zero;
		}

		/// <summary>
		/// A held mouse moving from a to b, 20 pixels a frame, then released.
		/// </summary>
		static void Drag(Vector3 a, Vector3 b)
		{
			int n = Math.Max(1, (int)((b - a).magnitude / 20f));
			for (int i = 0; i <= n; i++)
			{
				EngineHost.SetMouse(Vector3.Lerp(a, b, (float)i / n), true);
				EngineHost.Frame(Step);
			}
			EngineHost.SetMouse(b, false);
			EngineHost.Frame(Step);
		}

		/// <summary>
		/// Presses the button wired to METHOD: the active object of that name whose button, if any, is
		/// interactable (its components, then its parents'), else the live instance of the class of that
		/// name, else the overlay prefab of that name opened afresh. Without a method the object's toggle
		/// flips and its button's listeners run.
		/// </summary>
		static void Click(string name, string method, string arg)
		{
			GameObject go = Find(name);
			if (go != null)
			{
				UnityEngine.UI.Toggle tg = go.GetComponent<UnityEngine.UI.Toggle>();
				if (tg != null)
				{
					tg.isOn = !tg.isOn;
				}
				if (method == null)
				{
					UnityEngine.UI.Button b = go.GetComponent<UnityEngine.UI.Button>();
					if (b != null)
					{
						b.onClick.Invoke();
					}
					EngineHost.Frame(Step);
					return;
				}
				for (Transform t = go.transform; t != null; t = t.parent)
				{
					foreach (Component c in t.GetComponents<Component>())
					{
						if (c != null && Call(c.GetType(), c, method, arg, go))
						{
							EngineHost.Frame(Step);
							return;
						}
					}
				}
			}
			Type type = typeof(GameManager).Assembly.GetTypes().FirstOrDefault(x => x.Name == name);
			if (type != null)
			{
				object target = null;
				if (typeof(Component).IsAssignableFrom(type))
				{
					target = EngineHost.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
				}
				if (target == null)
				{
					MemberInfo m = type.GetMember("Instance", BindingFlags.Public | BindingFlags.Static).FirstOrDefault() ?? type.GetMember("instance", BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
					target = m is PropertyInfo ? ((PropertyInfo)m).GetValue(null) : m is FieldInfo ? ((FieldInfo)m).GetValue(null) : null;
				}
				if (Call(type, target, method, arg, go))
				{
					EngineHost.Frame(Step);
					return;
				}
			}
			object item = Item(name);
			if (item != null && Call(item.GetType(), item, method, arg, null))
			{
				EngineHost.Frame(Step);
				return;
			}
			string path;
			UnityEngine.Object prefab = Resources.Load(type != null && Prefabs.Views.TryGetValue(type, out path) ? path : "UI/Prefab/Overlay/" + name);
			if (prefab != null)
			{
				GameObject view = (GameObject)UnityEngine.Object.Instantiate(prefab);
				foreach (Component c in view.GetComponents<Component>())
				{
					if (c != null && Call(c.GetType(), c, method, arg, view))
					{
						EngineHost.Frame(Step);
						return;
					}
				}
			}
			Console.WriteLine("! nothing to click: " + name + " " + method);
		}

		/// <summary>
		/// The store item of that id (avatar level, skills, heroes, artifacts, game items), from the
		/// game's asset lists.
		/// </summary>
		static object Item(string id)
		{
			foreach (Type t in typeof(GameManager).Assembly.GetTypes().Where(x => x.Name.EndsWith("Assets")))
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					object v = f.GetValue(null);
					IEnumerable<object> all = v is System.Collections.IEnumerable && !(v is string) ? ((System.Collections.IEnumerable)v).Cast<object>() : new[] { v };
					// Goods sold for money are left out: only billing gives them.
					object found = all.FirstOrDefault(x => x is Soomla.Store.VirtualItem && ((Soomla.Store.VirtualItem)x).ItemId == id && !(x is Soomla.Store.PurchasableVirtualItem && ((Soomla.Store.PurchasableVirtualItem)x).PurchaseType is Soomla.Store.PurchaseWithMarket));
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The active object of that name that a player can press (no button, or an interactable one), the
		/// last made first; null when there is none.
		/// </summary>
		static GameObject Find(string name)
		{
			return EngineHost.AllObjects().LastOrDefault(o => (o.name == name || o.name == name + "(Clone)") && o.activeInHierarchy && (o.GetComponent<UnityEngine.UI.Selectable>() == null || o.GetComponent<UnityEngine.UI.Selectable>().interactable));
		}

		/// <summary>
		/// Invokes the public method of that name whose parameters the argument can fill, and prints
		/// what it returns. A component parameter gets the clicked object's own (e.g. its label).
		/// Property accessors are left out (no command sets what only the game sets), but for typing
		/// into a text field.
		/// </summary>
		static bool Call(Type type, object target, string method, string arg, GameObject clicked)
		{
			BindingFlags flags = BindingFlags.Public | (target != null ? BindingFlags.Instance : 0) | BindingFlags.Static;
			foreach (MethodInfo m in type.GetMethods(flags).Where(x => x.Name == method && (!x.IsSpecialName || target is UnityEngine.UI.InputField)).OrderBy(x => x.GetParameters().Length))
			{
				ParameterInfo[] ps = m.GetParameters();
				if ((arg == null && ps.Any(p => !p.IsOptional && !typeof(Component).IsAssignableFrom(p.ParameterType))) || (arg != null && ps.Length == 0))
				{
					continue;
				}
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					Type pt = ps[i].ParameterType;
					if (i == 0 && arg != null && !typeof(Component).IsAssignableFrom(pt))
					{
						values[i] = pt.IsEnum ? Enum.Parse(pt, arg) : pt == typeof(bool) ? arg == "true" || arg == "1" || arg == "on" : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture);
					}
					else if (typeof(Component).IsAssignableFrom(pt))
					{
						values[i] = clicked != null ? Array.Find(clicked.GetComponentsInChildren<Component>(), x => pt.IsInstanceOfType(x)) : null;
					}
					else
					{
						values[i] = ps[i].IsOptional ? ps[i].DefaultValue : null;
					}
				}
				object r = m.Invoke(m.IsStatic ? null : target, values);
				Console.WriteLine("  " + type.Name + "." + method + (arg != null ? "(" + arg + ")" : "()") + (m.ReturnType != typeof(void) ? " -> " + Describe(r) : string.Empty));
				return true;
			}
			return false;
		}

		static string Describe(object r)
		{
			if (r == null)
			{
				return "null";
			}
			PropertyInfo id = r.GetType().GetProperty("ItemId");
			return id != null ? (string)id.GetValue(r) : r.ToString();
		}
	}
}
