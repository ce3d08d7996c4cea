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

		/// <summary>min to max, both included.</summary>
		public int Select(int min, int max)
		{
			return min + Next(max - min + 1);
		}

		/// <summary>A key picked with the values as weights; 0 when no weight is positive.</summary>
		public int Select(Dictionary<int, int> weights)
		{
			List<int> keys = new List<int>(weights.Keys);
			int index = Select(keys.ConvertAll(key => weights[key]));
			return index < 0 ? 0 : keys[index];
		}

		/// <summary>An item picked by the weight of each (given the item and its index); default when none weighs.</summary>
		public T Select<T>(IList<T> items, Func<T, int, int> weight)
		{
			int[] weights = new int[items.Count];
			for (int i = 0; i < items.Count; i++)
			{
				weights[i] = weight(items[i], i);
			}
			int index = Select(weights);
			return index < 0 ? default : items[index];
		}

		public T Select<T>(IList<T> items, Func<T, int> weight)
		{
			return Select(items, (item, i) => weight(item));
		}

		public T SelectItem<T>(IList<T> items)
		{
			return items[Next(items.Count)];
		}

		/// <summary>n different items (all when there are fewer), in picked order.</summary>
		public IEnumerable<T> SelectItems<T>(IList<T> items, int n)
		{
			List<T> left = new List<T>(items);
			for (int i = 0; i < n && left.Count > 0; i++)
			{
				int index = Next(left.Count);
				yield return left[index];
				left.RemoveAt(index);
			}
		}

		/// <summary>Adds n different items (all when there are fewer) to dst, in picked order.</summary>
		public void SelectItems<T>(IList<T> items, int n, List<T> dst)
		{
			dst.AddRange(SelectItems(items, n));
		}

		/// <summary>n different numbers of 0 to m - 1, in picked order.</summary>
		public int[] SelectNFromM(int n, int m)
		{
			int[] all = new int[m];
			for (int i = 0; i < m; i++)
			{
				all[i] = i;
			}
			return new List<int>(SelectItems(all, n)).ToArray();
		}

		/// <summary>Puts the list in a random order.</summary>
		public void Disorder<T>(List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = Next(i + 1);
				(list[i], list[j]) = (list[j], list[i]);
			}
		}

		/// <summary>n picks with the weights (index -> times picked); null when no weight is positive.</summary>
		public Dictionary<int, int> SelectMulti(IList<int> weights, int n)
		{
			Dictionary<int, int> picked = new Dictionary<int, int>();
			for (int i = 0; i < n; i++)
			{
				int index = Select(weights);
				if (index < 0)
				{
					return null;
				}
				picked.AddValue(index, 1);
			}
			return picked;
		}
	}
}
