using System;
using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// Random picks; I is the process-wide source, and a seeded RandomX repeats its sequence.
	/// </summary>
	public class RandomX
	{
		public static RandomX I { get; } = new RandomX(Environment.TickCount);

		private readonly System.Random m_Random;

		public RandomX(int seed)
		{
			m_Random = new System.Random(seed);
		}

		/// <summary>0 to max - 1.</summary>
		public int Next(int max)
		{
			return m_Random.Next(max);
		}

		/// <summary>
		/// True with the probability, drawn in steps of 1/precision.
		/// </summary>
		public bool True(float probability, int precision)
		{
			return Next(precision) < probability * precision;
		}

		/// <summary>
		/// An index picked with the values as weights; none (-1) when no weight is positive.
		/// </summary>
		public int Select(IList<int> weights, int none = -1)
		{
			int total = 0;
			foreach (int weight in weights)
			{
				total += Math.Max(0, weight);
			}
			if (total <= 0)
			{
				return none;
			}
			int roll = Next(total);
			for (int i = 0; i < weights.Count; i++)
			{
				roll -= Math.Max(0, weights[i]);
				if (roll < 0)
				{
					return i;
				}
			}
			return none;
		}
	}
}
