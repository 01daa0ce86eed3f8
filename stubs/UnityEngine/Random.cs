// Stand-in for the Unity engine (UnityEngine): Random, the engine's global random number generator (Unity 4 API).
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		// [0, 1], both ends inclusive as in Unity.
		public static float value { get { NotInConstructor(); return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min inclusive, max exclusive; with min > max the result lies in (max, min].
		public static int Range(int min, int max)
		{
			NotInConstructor();
			if (min < max) return min + s_Rng.Next(max - min);
			if (min > max) return min - s_Rng.Next(min - max);
			return min;
		}

		static void NotInConstructor()
		{
			if (ScriptableObject.s_Constructing) throw new InvalidOperationException("Random is not allowed to be called from a ScriptableObject constructor");
		}

		// Uniformly distributed rotation (Shoemake).
		public static Quaternion rotation
		{
			get
			{
				double u1 = s_Rng.NextDouble(), u2 = s_Rng.NextDouble() * 2 * Math.PI, u3 = s_Rng.NextDouble() * 2 * Math.PI;
				double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
