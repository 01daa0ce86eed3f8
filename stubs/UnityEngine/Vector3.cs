// Stand-in for the Unity engine (UnityEngine): Vector3, a 3D vector value type as in the Unity 4 API.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector3
	{
		public const float kEpsilon = 1E-05f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public void Set(float new_x, float new_y, float new_z) { x = new_x; y = new_y; z = new_z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }

		public static float Magnitude(Vector3 a) { return a.magnitude; }
		public static float SqrMagnitude(Vector3 a) { return a.sqrMagnitude; }

		public static Vector3 Normalize(Vector3 value)
		{
			float m = value.magnitude;
			return m > kEpsilon ? value / m : zero;
		}

		public void Normalize() { this = Normalize(this); }

		public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		}

		public static Vector3 Slerp(Vector3 from, Vector3 to, float t)
		{
			t = Mathf.Clamp01(t);
			float fm = from.magnitude, tm = to.magnitude;
			if (fm < kEpsilon || tm < kEpsilon) return Lerp(from, to, t);
			Vector3 a = from / fm, b = to / tm;
			float angle = (float)Math.Acos(Mathf.Clamp(Dot(a, b), -1f, 1f));
			Vector3 dir;
			if (angle < 1E-06f) dir = a;
			else
			{
				Vector3 axis = Cross(a, b);
				if (axis.sqrMagnitude < 1E-12f) axis = OrthoAxis(a);
				dir = Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, axis) * a;
			}
			return dir * (fm + (tm - fm) * t);
		}

		internal static Vector3 OrthoAxis(Vector3 v)
		{
			Vector3 axis = Cross(v, right);
			if (axis.sqrMagnitude < 1E-06f) axis = Cross(v, up);
			return axis.normalized;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d / m * maxDistanceDelta;
		}

		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float cm = current.magnitude, tm = target.magnitude;
			if (cm < kEpsilon || tm < kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
			float angle = (float)Math.Acos(Mathf.Clamp(Dot(current / cm, target / tm), -1f, 1f));
			float m = Mathf.MoveTowards(cm, tm, maxMagnitudeDelta);
			Vector3 dir;
			if (angle <= maxRadiansDelta) dir = target / tm;
			else
			{
				Vector3 axis = Cross(current, target);
				if (axis.sqrMagnitude < 1E-12f) axis = OrthoAxis(current);
				dir = Quaternion.AngleAxis(maxRadiansDelta * Mathf.Rad2Deg, axis) * (current / cm);
			}
			return dir * m;
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			float vx = currentVelocity.x, vy = currentVelocity.y, vz = currentVelocity.z;
			Vector3 r = new Vector3(
				Mathf.SmoothDamp(current.x, target.x, ref vx, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.y, target.y, ref vy, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.z, target.z, ref vz, smoothTime, maxSpeed, deltaTime));
			currentVelocity = new Vector3(vx, vy, vz);
			return r;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public void Scale(Vector3 scale) { x *= scale.x; y *= scale.y; z *= scale.z; }

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal) { return -2f * Dot(inNormal, inDirection) * inNormal + inDirection; }

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sq = Dot(onNormal, onNormal);
			if (sq < float.Epsilon) return zero;
			return onNormal * Dot(vector, onNormal) / sq;
		}

		public static Vector3 Exclude(Vector3 excludeThis, Vector3 fromThat) { return fromThat - Project(fromThat, excludeThis); }

		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
		{
			normal = Normalize(normal);
			tangent = Normalize(tangent - Project(tangent, normal));
			if (tangent.sqrMagnitude < 0.5f) tangent = OrthoAxis(normal);
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			if (vector.sqrMagnitude > maxLength * maxLength) return vector.normalized * maxLength;
			return vector;
		}

		public static Vector3 Min(Vector3 lhs, Vector3 rhs) { return new Vector3(Math.Min(lhs.x, rhs.x), Math.Min(lhs.y, rhs.y), Math.Min(lhs.z, rhs.z)); }
		public static Vector3 Max(Vector3 lhs, Vector3 rhs) { return new Vector3(Math.Max(lhs.x, rhs.x), Math.Max(lhs.y, rhs.y), Math.Max(lhs.z, rhs.z)); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
		public string ToString(string format)
		{
			return string.Format("({0}, {1}, {2})", x.ToString(format, CultureInfo.InvariantCulture), y.ToString(format, CultureInfo.InvariantCulture), z.ToString(format, CultureInfo.InvariantCulture));
		}
	}
}
