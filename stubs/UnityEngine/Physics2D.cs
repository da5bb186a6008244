// Stand-in for the Unity engine (UnityEngine): Camera (screen and world map one to one), the 2D colliders and
// Physics2D point queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A camera. Screen pixels and world units map one to one.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// The enabled camera tagged "MainCamera" (else the first enabled one); made when the scene has none.
		/// </summary>
		public static Camera main
		{
			get
			{
				List<Camera> cams = EngineHost.AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Camera>()).Where(c => c.enabled).ToList();
				Camera cam = cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
				if (cam == null)
				{
					GameObject go = new GameObject("Main Camera");
					go.tag = "MainCamera";
					cam = go.AddComponent<Camera>();
				}
				return cam;
			}
		}

		/// <summary>
		/// The world point under a screen point (the same coordinates).
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}

		/// <summary>
		/// The screen point of a world point (the same coordinates).
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	/// <summary>
	/// A 2D collider: a shape around its object's position, scaled by the object's lossy scale.
	/// </summary>
	public abstract class Collider2D : Behaviour
	{
		/// <summary>
		/// Whether the world point lies in the shape.
		/// </summary>
		public bool OverlapPoint(Vector2 point)
		{
			Vector3 s = transform.lossyScale, p = transform.position;
			float sx = s.x == 0 ? 0 : 1 / s.x, sy = s.y == 0 ? 0 : 1 / s.y;
			return s.x != 0 && s.y != 0 && Holds(new Vector2((point.x - p.x) * sx, (point.y - p.y) * sy));
		}

		internal abstract bool Holds(Vector2 local);
	}

	/// <summary>
	/// A box collider.
	/// </summary>
	public class BoxCollider2D : Collider2D
	{
		/// <summary>
		/// Width and height of the box.
		/// </summary>
		public Vector2 size = new Vector2(1f, 1f);

		internal override bool Holds(Vector2 local)
		{
			return local.x >= -size.x / 2 && local.x <= size.x / 2 && local.y >= -size.y / 2 && local.y <= size.y / 2;
		}
	}

	/// <summary>
	/// A polygon collider (by default the unit square).
	/// </summary>
	public class PolygonCollider2D : Collider2D
	{
		/// <summary>
		/// Corners of the polygon.
		/// </summary>
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override bool Holds(Vector2 local)
		{
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if ((a.y > local.y) != (b.y > local.y) && local.x <= (b.x - a.x) * (local.y - a.y) / (b.y - a.y) + a.x)
				{
					inside = !inside;
				}
			}
			return inside;
		}
	}

	/// <summary>
	/// What a 2D ray hit; its collider is null when it hit nothing.
	/// </summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	/// <summary>
	/// 2D physics queries over the enabled colliders of active objects.
	/// </summary>
	public static class Physics2D
	{
		/// <summary>
		/// Every collider holding the point.
		/// </summary>
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			return EngineHost.AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled && c.OverlapPoint(point)).ToArray();
		}

		/// <summary>
		/// A ray from origin: it hits, at distance 0, a collider that holds the origin (the game casts zero-length
		/// rays to pick what is under a point).
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			return new RaycastHit2D { collider = OverlapPointAll(origin).FirstOrDefault() };
		}
	}
}
