// Stand-in for the Unity engine (UnityEngine): the value types (Vector2, Vector3, Color, Color32,
// Rect), Mathf and Random.
using System;

namespace UnityEngine
{
	#region Vectors

	/// <summary>
	/// A 2D vector or point.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// (0, 0).
		/// </summary>
		public static Vector2 zero
		{
			get { return new Vector2(0f, 0f); }
		}

		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object other) { return other is Vector2 && this == (Vector2)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	/// <summary>
	/// A 3D vector or point.
	/// </summary>
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>
		/// (0, 0, 0).
		/// </summary>
		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		/// <summary>
		/// (1, 1, 1).
		/// </summary>
		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}

		/// <summary>
		/// Length of the vector.
		/// </summary>
		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		/// <summary>
		/// Multiplies two vectors component by component.
		/// </summary>
		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		/// <summary>
		/// Linearly interpolates between a and b by t (clamped to [0, 1]).
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		/// <summary>
		/// Spherically interpolates between a and b by t (clamped to [0, 1]): the direction turns and the
		/// length moves linearly.
		/// </summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float la = a.magnitude, lb = b.magnitude;
			if (la < 1e-6f || lb < 1e-6f)
			{
				return a + (b - a) * t;
			}
			Vector3 na = a * (1f / la), nb = b * (1f / lb);
			double dot = Math.Max(-1.0, Math.Min(1.0, na.x * nb.x + na.y * nb.y + na.z * nb.z));
			double theta = Math.Acos(dot);
			float len = la + (lb - la) * t;
			if (theta < 1e-5)
			{
				Vector3 lerp = na + (nb - na) * t;
				return lerp * (len / Math.Max(lerp.magnitude, 1e-6f));
			}
			double s = Math.Sin(theta);
			float wa = (float)(Math.Sin((1 - t) * theta) / s), wb = (float)(Math.Sin(t * theta) / s);
			return (na * wa + nb * wb) * len;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	#endregion Vectors

	#region Colors and rects

	/// <summary>
	/// An RGBA colour with float channels.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>
		/// Opaque white.
		/// </summary>
		public static Color white
		{
			get { return new Color(1f, 1f, 1f, 1f); }
		}
	}

	/// <summary>
	/// An RGBA colour with byte channels.
	/// </summary>
	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	/// <summary>
	/// A 2D rectangle given by its corner and size.
	/// </summary>
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	#endregion Colors and rects

	#region Mathf and Random

	/// <summary>
	/// Float maths.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		/// <summary>
		/// Rounds to the nearest integer; halves go to the even one.
		/// </summary>
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>
		/// Clamps value to [0, 1].
		/// </summary>
		public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	/// <summary>
	/// Random numbers from one seedable generator (EngineHost.Seed).
	/// </summary>
	public static class Random
	{
		internal static System.Random rng = new System.Random();

		/// <summary>
		/// A float in [0, 1], both ends included.
		/// </summary>
		public static float value
		{
			get { return (float)(rng.Next(0, 16777217) / 16777216.0); }
		}

		/// <summary>
		/// A float in [min, max], both ends included.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>
		/// An int in [min, max): the upper bound is left out; min when max is not above it.
		/// </summary>
		public static int Range(int min, int max)
		{
			return max > min ? min + rng.Next(max - min) : min;
		}
	}

	#endregion Mathf and Random
}
