using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A prize of a wish draw pool: the pool is its Group (the theme) and wish Hero (0: any wish),
	/// from Times draws since the wish was last won on; Index 0 is the wish itself, the others
	/// give ItemId x Num. A Threshold prize ramps its weight up over that many draws since it was
	/// won; HeroThreshold holds the wish back; a ten guard comes once in every ten draws.
	/// </summary>
	public class WishDrawPropConfig : IConfig
	{
		public int Group { get; private set; }
		public int Hero { get; private set; }
		public int Times { get; private set; }
		public int Index { get; private set; }
		public int ItemId { get; private set; }
		public int Num { get; private set; }
		public int Weight { get; private set; }
		public float Prop { get; private set; }
		public int Threshold { get; private set; }
		public int HeroThreshold { get; private set; }
		public bool IsBroadcast { get; private set; }
		public bool IsTenGuard { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			Group = QueryInt("Group");
			Hero = QueryInt("Hero");
			Times = QueryInt("Times");
			Index = QueryInt("Index");
			ItemId = QueryInt("ItemId");
			Num = QueryInt("Num");
			Weight = QueryInt("Weight");
			Prop = QueryFloat("Prop");
			Threshold = QueryInt("Threshold");
			HeroThreshold = QueryInt("HeroThreshold");
			IsBroadcast = QueryBoolean("IsBroadcast");
			IsTenGuard = QueryBoolean("IsTenGuard");
			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class WishDrawPropConfigCategory : ACategory<WishDrawPropConfig>
	{
		public static WishDrawPropConfigCategory Instance;

		/// <summary>(group, hero) -> the stages by Times, each pool by Index.</summary>
		private Dictionary<(int, int), SortedList<int, List<WishDrawPropConfig>>> m_Pools;

		public override Type ConfigType => typeof(WishDrawPropConfig);
		public override string ConfigFile => "Theme/WishDrawPropConfig";

		public override void EndInit()
		{
			base.EndInit();
			m_Pools = new Dictionary<(int, int), SortedList<int, List<WishDrawPropConfig>>>();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			foreach (WishDrawPropConfig config in Values.OrderBy(c => c.Index))
			{
				if (!m_Pools.TryGetValue((config.Group, config.Hero), out var stages))
				{
					m_Pools[(config.Group, config.Hero)] = stages = new SortedList<int, List<WishDrawPropConfig>>();
				}
				if (!stages.TryGetValue(config.Times, out var pool))
				{
					stages[config.Times] = pool = new List<WishDrawPropConfig>();
				}
				pool.Add(config);
			}
			Instance = this;
		}

		/// <summary>The first pool of the group for the wish, or null.</summary>
		public List<WishDrawPropConfig> GetPool(int group, int hero)
		{
			return GetPool(group, hero, 0);
		}

		/// <summary>The pool of the last stage reached after heroTimes draws, or null.</summary>
		public List<WishDrawPropConfig> GetPool(int group, int hero, int heroTimes)
		{
			if (!m_Pools.TryGetValue((group, hero), out var stages) && !m_Pools.TryGetValue((group, 0), out stages))
			{
				return null;
			}
			List<WishDrawPropConfig> pool = stages.Values[0];
			foreach (var stage in stages)
			{
				if (stage.Key <= heroTimes)
				{
					pool = stage.Value;
				}
			}
			return pool;
		}
	}

	/// <summary>
	/// A wish of a wish draw (Group: the theme): the hero, and the draw that brings it for sure.
	/// </summary>
	public class WishDrawHeroConfig : IConfig
	{
		public int Group { get; private set; }
		public int Hero { get; private set; }
		public int GuradTimes { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			Group = QueryInt("Group");
			Hero = QueryInt("Hero");
			GuradTimes = QueryInt("GuradTimes");
			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class WishDrawHeroConfigCategory : ACategory<WishDrawHeroConfig>
	{
		public static WishDrawHeroConfigCategory Instance;

		public override Type ConfigType => typeof(WishDrawHeroConfig);
		public override string ConfigFile => "Theme/WishDrawHeroConfig";

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			Instance = this;
		}

		public WishDrawHeroConfig GetConfig(int group, int hero)
		{
			return Values.FirstOrDefault(c => c.Group == group && c.Hero == hero);
		}

		/// <summary>The group's first wish, or null.</summary>
		public WishDrawHeroConfig GetFirst(int group)
		{
			return Values.Where(c => c.Group == group).OrderBy(c => c.Id).FirstOrDefault();
		}

		public bool Exists(int group, int hero)
		{
			return GetConfig(group, hero) != null;
		}
	}

	/// <summary>
	/// A reward of a wish-draw theme (Group: the theme) for reaching so many draws (Times).
	/// </summary>
	public class WishDrawTimesConfig : IConfig
	{
		protected int m_Group;
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }
		protected int m_Times;
		public int Times { get { Initialize(); return m_Times; } protected set { m_Times = value; } }

		public WishDrawTimesConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			Group = QueryInt("Group");
			Times = QueryInt("Times");
			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class WishDrawTimesConfigCategory : ACategory<WishDrawTimesConfig>
	{
		public static WishDrawTimesConfigCategory Instance;

		public override Type ConfigType => typeof(WishDrawTimesConfig);
		public override string ConfigFile => "Theme/WishDrawTimesConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		public bool Exists(int group, int times)
		{
			return Values.Any(c => c.Group == group && c.Times == times);
		}
	}
}
