using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// What a part at a level adds to the heroes' Hp, Atk and Def, in hundredths of the base.
	/// </summary>
	public class UnitPowerConfig : IConfig
	{
		protected int m_Part;
		public int Part { get { Initialize(); return m_Part; } protected set { m_Part = value; } }

		protected int m_Level;
		public int Level { get { Initialize(); return m_Level; } protected set { m_Level = value; } }

		protected Fix64 m_Hp;
		public Fix64 Hp { get { Initialize(); return m_Hp; } protected set { m_Hp = value; } }

		protected Fix64 m_Atk;
		public Fix64 Atk { get { Initialize(); return m_Atk; } protected set { m_Atk = value; } }

		protected Fix64 m_Def;
		public Fix64 Def { get { Initialize(); return m_Def; } protected set { m_Def = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Part = QueryInt("Part");
			Level = QueryInt("Level");
			Hp = QueryFix64("Hp");
			Atk = QueryFix64("Atk");
			Def = QueryFix64("Def");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class UnitPowerConfigCategory : ACategory<UnitPowerConfig>
	{
		public static UnitPowerConfigCategory Instance;

		public override Type ConfigType => typeof(UnitPowerConfig);
		public override string ConfigFile => "UnitPowerConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		private Dictionary<(int, int), UnitPowerConfig> m_Configs = new Dictionary<(int, int), UnitPowerConfig>();

		protected override void OnInitialized()
		{
			m_Configs = Values.ToDictionary(c => (c.Part, c.Level));
		}

		/// <summary>
		/// What a part at a level adds to an attribute; 0 for a part or level the table lacks.
		/// </summary>
		public Fix64 GetAddition(int part, int level, UnitAttribute attribute)
		{
			if (!m_Configs.TryGetValue((part, level), out UnitPowerConfig config))
			{
				return 0;
			}
			switch (attribute)
			{
				case UnitAttribute.Hp: return config.Hp;
				case UnitAttribute.Atk: return config.Atk;
				default: return config.Def;
			}
		}
	}
}
