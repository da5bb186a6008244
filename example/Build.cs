// The host's building blocks: objects as a scene or prefab file would hold them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM.Example
{
	/// <summary>
	/// Makes objects, children and components, and fills the fields that a view only writes to.
	/// </summary>
	public static class Build
	{
		static Sprite pressed, highlighted;

		/// <summary>
		/// A new object, under parent when given (inactive roots wait for Awake until they are shown).
		/// </summary>
		public static GameObject Obj(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform, false);
			}
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// A new inactive root: its components wake when it is shown at the end of the build.
		/// </summary>
		public static GameObject Root(string name, List<GameObject> roots)
		{
			GameObject go = Obj(name, null, false);
			roots.Add(go);
			return go;
		}

		public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
		{
			return Obj(name, parent, active).AddComponent<T>();
		}

		public static Text Label(GameObject parent, string name, string text = "")
		{
			Text t = Add<Text>(parent, name);
			t.text = text;
			t.fontSize = 30;
			return t;
		}

		/// <summary>
		/// A label whose text and font follow the language (ChangeLanguageListener with the key).
		/// </summary>
		public static Text Localized(GameObject parent, string name, string key)
		{
			GameObject go = Obj(name, parent, false);
			Text t = go.AddComponent<Text>();
			t.fontSize = 30;
			go.AddComponent<ChangeLanguageListener>().id = key;
			go.SetActive(true);
			return t;
		}

		/// <summary>
		/// A button (image, button with its pressed and highlighted sprites) wired to the action.
		/// </summary>
		public static Button Btn(GameObject parent, string name, Action onClick = null, bool active = true)
		{
			return Btn(Obj(name, parent, active), onClick);
		}

		public static Button Btn(GameObject go, Action onClick)
		{
			if (pressed == null)
			{
				pressed = Resources.Load<Sprite>("UI/button_pressed");
				highlighted = Resources.Load<Sprite>("UI/button_highlighted");
			}
			Image img = go.GetComponent<Image>() ?? go.AddComponent<Image>();
			img.sprite = highlighted;
			Button b = go.GetComponent<Button>() ?? go.AddComponent<Button>();
			SpriteState s = new SpriteState();
			s.pressedSprite = pressed;
			s.highlightedSprite = highlighted;
			b.spriteState = s;
			if (onClick != null)
			{
				b.onClick.AddListener(() => onClick());
			}
			return b;
		}

		public static GameObject Child(GameObject go, string path)
		{
			Transform t = go.transform.FindChild(path);
			return t != null ? t.gameObject : null;
		}

		/// <summary>
		/// Gives each unassigned public UnityEngine field of the component (an object or a component)
		/// a blank child of that name and type; a field named as a button gets a button, a balance or
		/// label object a text. Fields in skip stay empty.
		/// </summary>
		public static void Fill(Component c, params string[] skip)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type t = f.FieldType;
				UnityEngine.Object v = f.GetValue(c) as UnityEngine.Object;
				if (v != null || Array.IndexOf(skip, f.Name) >= 0 || t.Namespace == null || !t.Namespace.StartsWith("UnityEngine"))
				{
					continue;
				}
				if (t == typeof(GameObject))
				{
					GameObject go = Obj(f.Name, c.gameObject);
					string n = f.Name.ToLowerInvariant();
					if (n.EndsWith("btn") || n.EndsWith("button"))
					{
						Btn(go, null);
					}
					else if (n.EndsWith("text") || n.EndsWith("balance") || n.EndsWith("name") || n.EndsWith("textobject"))
					{
						go.AddComponent<Text>().fontSize = 30;
					}
					f.SetValue(c, go);
				}
				else if (t == typeof(Button))
				{
					f.SetValue(c, Btn(c.gameObject, f.Name));
				}
				else if (t == typeof(Text))
				{
					f.SetValue(c, Label(c.gameObject, f.Name));
				}
				else if (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform))
				{
					f.SetValue(c, Obj(f.Name, c.gameObject).AddComponent(t));
				}
			}
		}
	}
}
