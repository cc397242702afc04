// Stand-in for UnityEngine (Unity is not rebuilt here): Random, a seedable xorshift128 generator as Unity uses.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;

		// Seeded from the clock at start, as Unity does.
		static Random()
		{
			s0 = (uint)Environment.TickCount;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0..1, both ends included.
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		// min..max, both ends included.
		public static float Range(float minInclusive, float maxInclusive)
		{
			float t = value;
			return minInclusive + (maxInclusive - minInclusive) * t;
		}

		// min..max-1; min when both are the same.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive < maxExclusive)
			{
				long span = (long)maxExclusive - minInclusive;
				return (int)(minInclusive + (long)(Next() % (ulong)span));
			}
			long back = (long)minInclusive - maxExclusive;
			return (int)(minInclusive - (long)(Next() % (ulong)back));
		}
	}
}
