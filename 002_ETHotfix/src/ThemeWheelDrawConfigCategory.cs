/*
 * Indexes wheel-draw rows as group → pool → rows, with each pool sorted by Index. Each pool also
 * gets a weight list whose positions match its rows, and each group gets a list of big reward
 * rows. GetPoolInfo turns a (group, times) pair into a real group and pool. If the group is
 * missing it falls back to group 0, and it then picks the largest pool key not above times.
 * GetPool, GetNormalRewards, GetNormalWeights and GetPoolReward all resolve through it. When
 * nothing resolves, the list getters return shared empty lists.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class ThemeWheelDrawConfigCategory : ACategory<ThemeWheelDrawConfig>
	{
		/// <summary>
		/// The same instance is handed out for every miss. If a caller adds to it, every later miss
		/// returns those entries too.
		/// </summary>
		private static readonly List<ThemeWheelDrawConfig> EmptyConfigs = new List<ThemeWheelDrawConfig>();
		private static readonly List<int> EmptyWeights = new List<int>();
		
		// 转盘组的 池子 索引
		private Dictionary<int, Dictionary<int, List<ThemeWheelDrawConfig>>> m_GroupPools;
		// 转盘组的 池子 权重
		private Dictionary<int, Dictionary<int, List<int>>> m_GroupPoolWeights;
		// 转盘组的 大奖
		private Dictionary<int, List<ThemeWheelDrawConfig>> m_GroupBigRewards;

		public static ThemeWheelDrawConfigCategory Instance;
		
		protected override void OnInitialized()
		{
			base.OnInitialized();

			m_GroupPools       = new Dictionary<int, Dictionary<int, List<ThemeWheelDrawConfig>>>();
			m_GroupPoolWeights = new Dictionary<int, Dictionary<int, List<int>>>();
			m_GroupBigRewards  = new Dictionary<int, List<ThemeWheelDrawConfig>>();
			foreach (var config in dict.Values)
			{
				if (!m_GroupPools.TryGetValue(config.Group, out var groupPools))
				{
					groupPools = new Dictionary<int, List<ThemeWheelDrawConfig>>();
					m_GroupPools.Add(config.Group, groupPools);
				}
				if (!groupPools.TryGetValue(config.Pool, out var pool))
				{
					pool = new List<ThemeWheelDrawConfig>();
					groupPools.Add(config.Pool, pool);
				}
				// Rows land here in dictionary order. Sorting happens in the second pass, before
				// the weights are built.
				pool.Add(config);
			}

			foreach (var item in m_GroupPools)
			{
				foreach (var pool in item.Value)
				{
					// 排序
					pool.Value.Sort((a, b) => a.Index.CompareTo(b.Index));
					// 权重
					var weights = new List<int>();
					foreach (var config in pool.Value)
					{
						// The weights are built after the sort, so weights[i] belongs to row i of
						// the sorted pool. That is the pairing a weighted pick relies on.
						weights.Add(config.Weight);
					}
					if (!m_GroupPoolWeights.TryGetValue(item.Key, out var groupWeights))
					{
						groupWeights = new Dictionary<int, List<int>>();
						m_GroupPoolWeights.Add(item.Key, groupWeights);
					}
					groupWeights.Add(pool.Key, weights);
				}
				// 大奖
				foreach (var config in GetPool(item.Key))
				{
					// Big rewards come only from the pool that GetPool picks for times 0. With
					// pool keys 0 and 5, only pool 0's rows with Index 1 are collected.
					if (config.IsBigReward)
					{
						if (!m_GroupBigRewards.TryGetValue(item.Key, out var bigRewards))
						{
							bigRewards = new List<ThemeWheelDrawConfig>();
							m_GroupBigRewards.Add(item.Key, bigRewards);
						}
						bigRewards.Add(config);
					}
				}
			}
		}
		
		public List<ThemeWheelDrawConfig> GetByGroup(int group)
		{
			return GetPool(group);
		}
		
		/// <summary>
		/// A times of 0 resolves to pool 0 when that pool exists. The returned list is the live
		/// internal list, not a copy.
		/// </summary>
		public List<ThemeWheelDrawConfig> GetPool(int group, int times = 0)
		{
			if (!GetPoolInfo(group, times, out var realGroup, out var pool))
			{
				return EmptyConfigs;
			}
			return m_GroupPools[realGroup][pool];
		}
		
		public List<ThemeWheelDrawConfig> GetBigRewards(int group)
		{
			// A group with no Index 1 row gets the shared empty list instead of null.
			return CollectionHelper.GetValue(m_GroupBigRewards, group) ?? EmptyConfigs;
		}
		
		// 普通的 / 幸运值的 / 物理上限的 奖励
		public List<ThemeWheelDrawConfig> GetNormalRewards(int group, int times = 0)
		{
			return GetPool(group, times);
		}
		
		public List<int> GetNormalWeights(int group, int times = 0)
		{
			if (!GetPoolInfo(group, times, out var realGroup, out var pool))
			{
				return EmptyWeights;
			}
			// This resolves exactly as GetPool does, so the list it returns lines up position by
			// position with GetPool's rows for the same arguments.
			return m_GroupPoolWeights[realGroup][pool];
		}

		public ThemeWheelDrawConfig GetPoolReward(int group, int index, int times = 0)
		{
			// This is a linear scan of the resolved pool. It returns null when no row has the
			// requested Index.
			foreach (var config in GetPool(group, times))
			{
				if (config.Index == index)
				{
					return config;
				}
			}
			return null;
		}

		/// <summary>
		/// Example with pool keys {0, 3, 10}: times 5 gives pool 3, times 12 gives pool 10, and
		/// times -1 finds no key, so it falls back to pool 0.
		/// </summary>
		private bool GetPoolInfo(int group, int times, out int realGroup, out int pool)
		{
			realGroup = group;
			pool      = -1;
			if (!m_GroupPools.TryGetValue(group, out var groupPools))
			{
				// An unknown group is read as group 0, so callers get group 0's pools rather than
				// nothing.
				realGroup = 0;
				if (!m_GroupPools.TryGetValue(realGroup, out groupPools))
				{
					return false;
				}
			}
			foreach (var p in groupPools.Keys)
			{
				// This keeps the largest key that does not exceed times.
				if (p <= times && p > pool)
				{
					pool = p;
				}
			}

			// Only reached for a negative times when pool 0 exists: it falls back to pool 0.
			if (pool < 0 && groupPools.ContainsKey(0))
			{
				pool = 0;
			}
			
			// This is false when no key qualifies and pool 0 is absent. For example, keys {2, 4}
			// with times 1 give false.
			return pool >= 0;
		}

		public override Type ConfigType => typeof(ThemeWheelDrawConfig);
		public override string ConfigFile => "Theme/ThemeWheelDrawConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
