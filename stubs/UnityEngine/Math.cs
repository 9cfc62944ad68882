// A stand-in for the Unity engine (not Unity): the vector, rotation and colour maths the scripts call.
// y is up, and a positive angle about up turns +z towards +x.
using Num = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static float Magnitude(Vector3 v) => v.magnitude;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = t < 0 ? 0 : (t > 1 ? 1 : t);
			return a + (b - a) * t;
		}
		public static float Angle(Vector3 from, Vector3 to) {
			float d = from.magnitude * to.magnitude;
			if (d < 1e-15f) return 0f;
			float c = (from.x * to.x + from.y * to.y + from.z * to.z) / d;
			return (float)(System.Math.Acos(c < -1 ? -1 : (c > 1 ? 1 : c)) * 180.0 / System.Math.PI);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
		public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);
		public static bool operator ==(Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
		}
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		/// <summary>
		/// Prints up to two decimals with trailing zeros dropped, as (1, 0.5, 0), where Unity
		/// prints a fixed number of decimals.
		/// </summary>
		public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);

		internal Num.Vector3 N => new Num.Vector3(x, y, z);
		internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 up => new Vector2(0, 1);
		public float magnitude => (float)System.Math.Sqrt(x * x + y * y);

		public static float Angle(Vector2 from, Vector2 to) => Vector3.Angle(new Vector3(from.x, from.y, 0), new Vector3(to.x, to.y, 0));
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion Euler(Vector3 degrees) => Euler(degrees.x, degrees.y, degrees.z);
		public static Quaternion Euler(float x, float y, float z) {
			const float r = (float)(System.Math.PI / 180.0);
			return From(Num.Quaternion.CreateFromYawPitchRoll(y * r, x * r, z * r));
		}
		internal static Quaternion AngleAxis(float degrees, Vector3 axis) {
			return From(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis.N), degrees * (float)(System.Math.PI / 180.0)));
		}
		/// <summary>
		/// A zero forward gives a NaN pitch here, since y is divided by a zero magnitude, where
		/// Unity returns identity for a zero vector.
		/// </summary>
		internal static Quaternion LookRotation(Vector3 forward) {
			double yaw = System.Math.Atan2(forward.x, forward.z);
			double pitch = -System.Math.Asin(forward.y / forward.magnitude);
			return Euler((float)(pitch * 180.0 / System.Math.PI), (float)(yaw * 180.0 / System.Math.PI), 0f);
		}
		internal Quaternion Inverse() => From(Num.Quaternion.Inverse(Fixed.N));
		// Unity treats the all-zero quaternion of `new Quaternion()` as no rotation.
		internal Quaternion Fixed => x == 0 && y == 0 && z == 0 && w == 0 ? identity : this;

		public static Quaternion operator *(Quaternion a, Quaternion b) => From(Num.Quaternion.Multiply(a.Fixed.N, b.Fixed.N));
		public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.N, q.Fixed.N));

		Num.Quaternion N => new Num.Quaternion(x, y, z, w);
		static Quaternion From(Num.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
	}

	public static class Mathf {
		public static int Abs(int value) => System.Math.Abs(value);
	}
}
