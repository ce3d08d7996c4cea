using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A chapter of one idle exploration output (Group): its kind (Type: 1 gold, 2 exp, 3 unit
	/// exp), the battle chapter (Chapter) and the output a minute at each of its battle levels
	/// (Products, index 0 level 1). A group whose rows are all Disable is off.
	/// </summary>
	public class ExploreConfig : IConfig
	{
		protected int m_Group;
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }
		protected int m_Type;
		public int Type { get { Initialize(); return m_Type; } protected set { m_Type = value; } }
		protected int m_Chapter;
		public int Chapter { get { Initialize(); return m_Chapter; } protected set { m_Chapter = value; } }
		protected int[] m_Products;
		public int[] Products { get { Initialize(); return m_Products; } protected set { m_Products = value; } }
		protected bool m_Disable;
		public bool Disable { get { Initialize(); return m_Disable; } protected set { m_Disable = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryInt("Group");
			Type = QueryInt("Type");
			Chapter = QueryInt("Chapter");
			Products = QueryIntArrayS("Products");
			Disable = QueryBoolean("Disable");

			return base.Initialize();
		}

		/// <summary>The output a minute at a battle chapter and level; 0 outside the row.</summary>
		public int GetProduct(int chapter, int level)
		{
			return chapter == Chapter && level >= 1 && level <= Products.Length ? Products[level - 1] : 0;
		}
	}

	/// <summary>
	/// One idle exploration output: its rows, one a battle chapter.
	/// </summary>
	public class ExploreGroup
	{
		public bool Disable { get; }

		private readonly List<ExploreConfig> m_Configs;

		public ExploreGroup(List<ExploreConfig> configs)
		{
			m_Configs = configs;
			Disable = configs.All(c => c.Disable);
		}

		/// <summary>The row of the battle chapter that holds the level, or null.</summary>
		public ExploreConfig GetConfig(int chapter, int level)
		{
			return m_Configs.FirstOrDefault(c => c.Chapter == chapter && level >= 1 && level <= c.Products.Length);
		}
	}

	[Config(AppType.Server)]
	public class ExploreConfigCategory : ACategory<ExploreConfig>
	{
		public static ExploreConfigCategory Instance;

		private List<ExploreGroup> m_Groups = new List<ExploreGroup>();

		public override Type ConfigType => typeof(ExploreConfig);
		public override string ConfigFile => "Explore/ExploreConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		protected override void OnInitialized()
		{
			m_Groups = Values.GroupBy(c => c.Group).OrderBy(g => g.Key).Select(g => new ExploreGroup(g.ToList())).ToList();
		}

		/// <summary>The outputs, by group ascending.</summary>
		public IEnumerable<ExploreGroup> GetGroups()
		{
			return m_Groups;
		}
	}
}
