// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events): Text, Image, Button, Slider, Toggle,
// InputField, GridLayoutGroup and UnityEvent. Nothing is drawn; EngineHost.ScreenTexts lists the texts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>
	/// The listeners of an event.
	/// </summary>
	public abstract class UnityEventBase
	{
		internal List<Delegate> listeners = new List<Delegate>();

		/// <summary>
		/// Removes every listener (the stand-in keeps no separate editor-set ones).
		/// </summary>
		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		/// <summary>
		/// A copy for a cloned object: listeners on objects of the clone are moved to their copies.
		/// </summary>
		internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
		{
			UnityEventBase copy = (UnityEventBase)MemberwiseClone();
			copy.listeners = listeners.Select(d => d.Target is Object && map.ContainsKey((Object)d.Target) ? Delegate.CreateDelegate(d.GetType(), map[(Object)d.Target], d.Method) : d).ToList();
			return copy;
		}
	}

	/// <summary>
	/// An event without argument.
	/// </summary>
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		/// <summary>
		/// Calls every listener in order.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	#region Graphics

	/// <summary>
	/// A UI element that draws.
	/// </summary>
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		/// <summary>
		/// The element's RectTransform.
		/// </summary>
		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	/// <summary>
	/// A label.
	/// </summary>
	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public int fontSize = 14;
		public float lineSpacing = 1f;

		/// <summary>
		/// Width the text needs: its longest line's characters × fontSize × 0.5.
		/// </summary>
		public float preferredWidth
		{
			get { return (text ?? string.Empty).Split('\n').Max(l => l.Length) * fontSize * 0.5f; }
		}
	}

	/// <summary>
	/// A sprite shown in the UI.
	/// </summary>
	public class Image : Graphic
	{
		public Sprite sprite;
	}

	#endregion Graphics

	#region Selectables

	/// <summary>
	/// Sprites of a selectable's states.
	/// </summary>
	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
	}

	/// <summary>
	/// A UI element the player can use.
	/// </summary>
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
	}

	/// <summary>
	/// A button: a click invokes onClick.
	/// </summary>
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	/// <summary>
	/// A slider; value stays within [0, 1].
	/// </summary>
	public class Slider : Selectable
	{
		private float current;

		public float value
		{
			get { return current; }
			set { current = Mathf.Clamp01(value); }
		}
	}

	/// <summary>
	/// An on/off switch.
	/// </summary>
	public class Toggle : Selectable
	{
		public bool isOn = true;
	}

	/// <summary>
	/// A text field the player types into.
	/// </summary>
	public class InputField : Selectable
	{
		public string text { get; set; } = string.Empty;
	}

	#endregion Selectables

	#region Layout

	/// <summary>
	/// Places the active children in a grid of cells, left to right and top down, as many per row as the
	/// group's width holds (one row when it has no width).
	/// </summary>
	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing;

		private void LateUpdate()
		{
			float width = ((RectTransform)transform).sizeDelta.x;
			int columns = width > 0 ? Math.Max(1, (int)((width + spacing.x) / (cellSize.x + spacing.x))) : int.MaxValue;
			int i = 0;
			foreach (Transform child in transform)
			{
				if (child.gameObject.activeSelf)
				{
					child.localPosition = new Vector3((i % columns) * (cellSize.x + spacing.x) + cellSize.x / 2, -(i / columns) * (cellSize.y + spacing.y) - cellSize.y / 2, child.localPosition.z);
					i++;
				}
			}
		}
	}

	#endregion Layout
}
