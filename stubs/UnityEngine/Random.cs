// Part of the stand-in for the Unity engine: global pseudo-random number generator.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Static pseudo-random number generator using Unity's xorshift128 algorithm and seeding.
	/// Float ranges are inclusive; int ranges exclude the maximum.
	/// </summary>
	public static class Random
	{
		#region Fields

		private static uint m_S0;
		private static uint m_S1;
		private static uint m_S2;
		private static uint m_S3;

		#endregion

		#region Seeding

		/// <summary>Seeds the generator from the clock, as Unity does at startup.</summary>
		static Random()
		{
			InitState(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
		}

		/// <summary>Initializes the random number generator state with <paramref name="seed"/>.</summary>
		private static void InitState(int seed)
		{
			m_S0 = (uint)seed;
			m_S1 = m_S0 * 1812433253U + 1U;
			m_S2 = m_S1 * 1812433253U + 1U;
			m_S3 = m_S2 * 1812433253U + 1U;
		}

		#endregion

		#region Generation

		/// <summary>Advances the xorshift128 state and returns the next 32 random bits.</summary>
		private static uint NextUInt()
		{
			uint t = m_S0 ^ (m_S0 << 11);
			m_S0 = m_S1;
			m_S1 = m_S2;
			m_S2 = m_S3;
			m_S3 = m_S3 ^ (m_S3 >> 19) ^ t ^ (t >> 8);
			return m_S3;
		}

		/// <summary>Returns a random float in [0, 1] (both inclusive).</summary>
		private static float NextFloat01()
		{
			return (NextUInt() & 0x007FFFFFU) * (1.0F / 8388607.0F);
		}

		/// <summary>Returns a random float in [min, max] (both inclusive).</summary>
		private static float RangedFloat(float min, float max)
		{
			float t = NextFloat01();
			return t * min + (1.0F - t) * max;
		}

		/// <summary>Returns a random float within [0.0, 1.0] (range is inclusive).</summary>
		public static float value { get { return NextFloat01(); } }

		/// <summary>Returns a random float within [minInclusive, maxInclusive] (range is inclusive).</summary>
		public static float Range(float minInclusive, float maxInclusive)
		{
			return RangedFloat(minInclusive, maxInclusive);
		}

		/// <summary>
		/// Returns a random integer within [minInclusive, maxExclusive). If the bounds are equal, returns minInclusive;
		/// if max is lower than min, returns a value in (maxExclusive, minInclusive].
		/// </summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
			{
				uint dif = (uint)(maxExclusive - minInclusive);
				return (int)(NextUInt() % dif) + minInclusive;
			}
			if (minInclusive > maxExclusive)
			{
				uint dif = (uint)(minInclusive - maxExclusive);
				return minInclusive - (int)(NextUInt() % dif);
			}
			return minInclusive;
		}

		#endregion
	}
}
