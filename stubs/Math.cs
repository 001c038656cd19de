// Stands in for UnityEngine's math types: vectors, quaternions, colours, rects, bounds, Mathf, Random, rays.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public string ToString(string format) =>
			"(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture) + ")";
	}

	public struct Vector2Int
	{
		public int x, y;
		public Vector2Int(int x, int y) { this.x = x; this.y = y; }
		public static Vector2Int one => new Vector2Int(1, 1);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDelta || m == 0 ? target : current + d / m * maxDelta;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static implicit operator Vector4(Vector2 v) => new Vector4(v.x, v.y, 0, 0);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		// Unity applies Z, then X, then Y.
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				float m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y), m12 = 2 * (y * z - w * x);
				float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
				float m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - w * y);
				float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1, 1)), ey, ez;
				if (Math.Abs(m12) < 0.99999f) { ey = (float)Math.Atan2(m02, m22); ez = (float)Math.Atan2(m10, m11); }
				else { ey = (float)Math.Atan2(-m20, m00); ez = 0; }
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
			set { this = Euler(value); }
		}
		static float Deg(float r) { float d = r * Mathf.Rad2Deg % 360f; return d < 0 ? d + 360f : d; }

		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			// A zero forward quietly gives identity here; Unity also returns identity but logs
			// that the viewing vector is zero.
			if (forward.sqrMagnitude == 0) return identity;
			Vector3 f = forward.normalized, r = Vector3.Cross(up, f).normalized;
			if (r.sqrMagnitude == 0) return FromTo(f);
			Vector3 u = Vector3.Cross(f, r);
			float tr = r.x + u.y + f.z;
			Quaternion q;
			if (tr > 0) { float s = (float)Math.Sqrt(tr + 1) * 2; q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s); }
			else if (r.x > u.y && r.x > f.z) { float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2; q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
			else if (u.y > f.z) { float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2; q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s); }
			else { float s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2; q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s); }
			return q;
		}
		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

		static Quaternion FromTo(Vector3 f)
		{
			Vector3 axis = Vector3.Cross(Vector3.forward, f);
			return axis.sqrMagnitude == 0 ? (f.z > 0 ? identity : new Quaternion(0, 1, 0, 0))
				: AngleAxis((float)Math.Acos(Mathf.Clamp(f.z, -1, 1)) * Mathf.Rad2Deg, axis);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			Quaternion q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white => new Color(1, 1, 1);
		public static Color red => new Color(1, 0, 0);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		/// <summary>
		/// Channels must match exactly here; Unity counts two colours as equal when they differ by
		/// no more than a tiny tolerance.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		public static bool operator !=(Color x, Color y) => !(x == y);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => size * 0.5f;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Log10(float f) => (float)Math.Log10(f);
		public static float Sign(float f) => f >= 0 ? 1f : -1f;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float MoveTowards(float current, float target, float maxDelta) =>
			Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
		public static float LerpAngle(float a, float b, float t)
		{
			float d = ((b - a) % 360f + 360f) % 360f;
			if (d > 180f) d -= 360f;
			return a + d * Clamp01(t);
		}

		// Gradient noise on the integer lattice, mapped to about 0..1.
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
			float xf = x - xi, yf = y - yi, u = Fade(xf), v = Fade(yf);
			float n0 = Grad(xi, yi, xf, yf), n1 = Grad(xi + 1, yi, xf - 1, yf);
			float n2 = Grad(xi, yi + 1, xf, yf - 1), n3 = Grad(xi + 1, yi + 1, xf - 1, yf - 1);
			float n = n0 + (n1 - n0) * u + (n2 + (n3 - n2) * u - n0 - (n1 - n0) * u) * v;
			// Clamped to 0..1 here; Unity's PerlinNoise may return values slightly below 0 or
			// above 1, and its values at the same point are not these.
			return Clamp01(0.5f + n * 0.7071f);
		}
		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		static float Grad(int ix, int iy, float dx, float dy)
		{
			uint h = (uint)(ix * 374761393 + iy * 668265263);
			h = (h ^ (h >> 13)) * 1274126177u;
			double a = (h ^ (h >> 16)) % 1024 / 1024.0 * 2 * Math.PI;
			return (float)(Math.Cos(a) * dx + Math.Sin(a) * dy);
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		/// <summary>
		/// NextDouble stays below 1, so value never reaches 1 and the float Range below never
		/// returns max; Unity's value and float Range include both ends.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}
}
