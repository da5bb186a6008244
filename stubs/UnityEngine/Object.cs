// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Transform and RectTransform.
// Objects form the scene tree; destroyed objects compare equal to null as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	#region Object

	/// <summary>
	/// Base of everything the engine owns. Once destroyed it is equal to null and false.
	/// </summary>
	public class Object
	{
		private string objectName = string.Empty;
		internal bool destroyed;

		/// <summary>
		/// The object's name (a component's is its GameObject's).
		/// </summary>
		public string name
		{
			get { return this is Component ? ((Component)this).gameObject.objectName : objectName; }
			set
			{
				if (this is Component)
				{
					((Component)this).gameObject.objectName = value;
				}
				else
				{
					objectName = value;
				}
			}
		}

		internal static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// Clones original: a GameObject (or a component's GameObject) with its children and components, fields
		/// copied and references inside the clone pointed at the copies; a registered prefab is built afresh.
		/// Clones are named "(Clone)" after the original and get Awake/OnEnable when active.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return EngineHost.Instantiate(original);
		}

		/// <summary>
		/// Destroys obj at the end of the frame (OnDisable, OnDestroy, then equal to null).
		/// </summary>
		public static void Destroy(Object obj)
		{
			EngineHost.ScheduleDestroy(obj);
		}

		/// <summary>
		/// Keeps the object's root when another scene is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				go.transform.root.gameObject.persistent = true;
			}
		}
	}

	#endregion Object

	#region GameObject

	/// <summary>
	/// A node of the scene: a Transform and components.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal Transform tr;
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool inScene;
		internal bool dying;
		internal bool persistent;
		internal Func<GameObject> prefabBuild;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = (components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			tr.go = this;
			this.components.Add(tr);
			EngineHost.Created(this);
			foreach (Type t in components)
			{
				if (t != typeof(RectTransform) && t != typeof(Transform))
				{
					AddComponent(t);
				}
			}
		}

		/// <summary>
		/// The object's Transform.
		/// </summary>
		public Transform transform
		{
			get { return tr; }
		}

		/// <summary>
		/// The object itself.
		/// </summary>
		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Tag (Camera.main looks for "MainCamera").
		/// </summary>
		public string tag = "Untagged";

		/// <summary>
		/// Its own active flag.
		/// </summary>
		public bool activeSelf
		{
			get { return active; }
		}

		/// <summary>
		/// Active itself and in all its parents, and in the scene.
		/// </summary>
		public bool activeInHierarchy
		{
			get { return inScene && !dying && !destroyed && active && (tr.parent == null || tr.parent.go.activeInHierarchy); }
		}

		/// <summary>
		/// Activates or deactivates the object (Awake on first activation, OnEnable/OnDisable).
		/// </summary>
		public void SetActive(bool value)
		{
			if (active != value && !destroyed)
			{
				active = value;
				EngineHost.Changed(this);
			}
		}

		#region Components

		/// <summary>
		/// Adds a component; on an active object a MonoBehaviour gets Awake then OnEnable.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// Adds a component of the given type.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(componentType) && !(tr is RectTransform))
			{
				tr.ReplaceWithRect();
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			EngineHost.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>
		/// The first component of the type (or deriving from it).
		/// </summary>
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		/// <summary>
		/// The first component of the type on this active object or its active children, depth first.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			return (T)(object)InChildren(typeof(T), false).FirstOrDefault();
		}

		/// <summary>
		/// All components of the type on this object and its children, depth first (inactive ones only when asked).
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		private IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return Enumerable.Empty<Component>();
			}
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).Concat(tr.children.ToArray().SelectMany(child => child.go.InChildren(type, includeInactive)));
		}

		#endregion Components

		#region Messages

		/// <summary>
		/// Calls the method of that name on every MonoBehaviour of this active object (private ones too).
		/// </summary>
		public void SendMessage(string methodName)
		{
			if (activeInHierarchy && !EngineHost.SendMessage(this, methodName))
			{
				Debug.LogError("SendMessage: no behaviour of " + name + " has a method " + methodName);
			}
		}

		#endregion Messages

		/// <summary>
		/// The active object with that name, or at that path ("Parent/Child") from a root.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in EngineHost.AllObjects())
			{
				Transform t = parts.Length == 1 ? go.tr : (go.tr.parent == null && go.name == parts[0] ? go.tr.FindChild(parts[1]) : null);
				if (t != null && t.go.name == name.Split('/').Last() && t.go.activeInHierarchy)
				{
					return t.go;
				}
			}
			return null;
		}
	}

	#endregion GameObject

	#region Component

	/// <summary>
	/// Base of everything attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		/// <summary>
		/// The object this component is attached to.
		/// </summary>
		public GameObject gameObject
		{
			get { return go; }
		}

		/// <summary>
		/// The object's Transform.
		/// </summary>
		public Transform transform
		{
			get { return go.tr; }
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	#endregion Component

	#region Transform

	/// <summary>
	/// Position and scale of an object, and its place in the tree. World position is the parent's position plus
	/// the local position scaled by the parent's lossy scale.
	/// </summary>
	public class Transform : Component, System.Collections.IEnumerable
	{
		[NonSerialized] internal Transform parentTr;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Position relative to the parent.
		/// </summary>
		public Vector3 localPosition;

		/// <summary>
		/// Scale relative to the parent.
		/// </summary>
		public Vector3 localScale = Vector3.one;

		internal Transform()
		{
		}

		/// <summary>
		/// World position.
		/// </summary>
		public Vector3 position
		{
			get { return parentTr == null ? localPosition : parentTr.position + Vector3.Scale(parentTr.lossyScale, localPosition); }
			set { localPosition = parentTr == null ? value : Divide(value - parentTr.position, parentTr.lossyScale); }
		}

		/// <summary>
		/// World scale.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentTr == null ? localScale : Vector3.Scale(parentTr.lossyScale, localScale); }
		}

		/// <summary>
		/// The parent.
		/// </summary>
		public Transform parent
		{
			get { return parentTr; }
		}

		/// <summary>
		/// The top of this branch.
		/// </summary>
		public Transform root
		{
			get { return parentTr == null ? this : parentTr.root; }
		}

		/// <summary>
		/// Number of children.
		/// </summary>
		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>
		/// Moves the object under parent, keeping its local position and scale (the game never asks to keep the
		/// world ones).
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parentTr != null)
			{
				parentTr.children.Remove(this);
			}
			parentTr = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			EngineHost.Changed(go);
		}

		/// <summary>
		/// The child of that name, or the descendant at that path ("a/b").
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.go.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		/// <summary>
		/// The child at index.
		/// </summary>
		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// Moves the object by the given amounts.
		/// </summary>
		public void Translate(float x, float y, float z)
		{
			position = position + new Vector3(x, y, z);
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		internal void ReplaceWithRect()
		{
			RectTransform rt = new RectTransform();
			rt.go = go;
			rt.localPosition = localPosition;
			rt.localScale = localScale;
			rt.parentTr = parentTr;
			rt.children.AddRange(children);
			children.ForEach(c => c.parentTr = rt);
			if (parentTr != null)
			{
				parentTr.children[parentTr.children.IndexOf(this)] = rt;
			}
			go.components[go.components.IndexOf(this)] = rt;
			go.tr = rt;
		}
	}

	/// <summary>
	/// The Transform of a UI element: its size.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// Size of the rectangle.
		/// </summary>
		public Vector2 sizeDelta;

		internal RectTransform()
		{
		}
	}

	#endregion Transform
}
