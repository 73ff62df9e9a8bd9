// Stand-in for the Unity engine's Random: a seeded generator; Range(int) excludes max, Range(float) includes it.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_rng = new System.Random();
		static int s_seed;

		public static int seed
		{
			get { return s_seed; }
			set { s_seed = value; s_rng = new System.Random(value); }
		}

		public static float value { get { return (float)s_rng.NextDouble(); } }

		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return s_rng.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)s_rng.NextDouble();
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow((float)s_rng.NextDouble(), 1f / 3f); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt((float)s_rng.NextDouble());
				return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
			}
		}

		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
