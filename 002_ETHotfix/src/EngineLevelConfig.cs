using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An engine level (Id): the item 1052 it costs to reach, the heroes' attributes at it, and the
	/// engine crystals (item 1013) it rewards once reached (0: none).
	/// </summary>
	public class EngineLevelConfig : IConfig
	{
		protected int m_Cost;
		public int Cost { get { Initialize(); return m_Cost; } protected set { m_Cost = value; } }

		protected int m_Hp;
		public int Hp { get { Initialize(); return m_Hp; } protected set { m_Hp = value; } }

		protected int m_Atn;
		public int Atn { get { Initialize(); return m_Atn; } protected set { m_Atn = value; } }

		protected int m_Int;
		public int Int { get { Initialize(); return m_Int; } protected set { m_Int = value; } }

		protected int m_Def;
		public int Def { get { Initialize(); return m_Def; } protected set { m_Def = value; } }

		protected int m_Res;
		public int Res { get { Initialize(); return m_Res; } protected set { m_Res = value; } }

		protected int m_Crystal;
		public int Crystal { get { Initialize(); return m_Crystal; } protected set { m_Crystal = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Cost = QueryInt("Cost");
			Hp = QueryInt("Hp");
			Atn = QueryInt("Atn");
			Int = QueryInt("Int");
			Def = QueryInt("Def");
			Res = QueryInt("Res");
			Crystal = QueryInt("Crystal");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class EngineLevelConfigCategory : ACategory<EngineLevelConfig>
	{
		public static EngineLevelConfigCategory Instance;

		public override Type ConfigType => typeof(EngineLevelConfig);
		public override string ConfigFile => "EngineLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>The crystal reward of each level that has one.</summary>
		public Dictionary<int, int> CrystalReward { get; private set; } = new Dictionary<int, int>();

		protected override void OnInitialized()
		{
			CrystalReward = Values.Where(c => c.Crystal > 0).ToDictionary(c => c.Id, c => c.Crystal);
		}

		/// <summary>
		/// The level above level, with its cost; null at the highest level.
		/// </summary>
		public EngineLevelConfig GetUpConfig(int level)
		{
			return Get(level + 1);
		}

		/// <summary>
		/// The heroes' Hp, Atn, Int, Def and Res at a level; zeros for a level the table lacks.
		/// </summary>
		public (int, int, int, int, int) GetAddition(int level)
		{
			EngineLevelConfig config = Get(level);
			return config == null ? default : (config.Hp, config.Atn, config.Int, config.Def, config.Res);
		}
	}
}
