using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An entry of the carnival dungeon theme: its loop variant, number, condition and bonus, and
	/// the move of the difficulty degree (Degree, may be negative) when a day's best damage reaches
	/// its Damage.
	/// </summary>
	public class CarnivalDungeonConfig : ThemeConfig
	{
		protected int m_Loops;
		public override int Loops { get { Initialize(); return m_Loops; } protected set { m_Loops = value; } }
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_Cond;
		public override int Cond { get { Initialize(); return m_Cond; } protected set { m_Cond = value; } }
		protected int m_Damage;
		public int Damage { get { Initialize(); return m_Damage; } protected set { m_Damage = value; } }
		protected int m_Degree;
		public int Degree { get { Initialize(); return m_Degree; } protected set { m_Degree = value; } }

		public CarnivalDungeonConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Loops = QueryInt("Loops");
			No = QueryInt("No");
			Cond = QueryInt("Cond");
			Damage = QueryInt("Damage");
			Degree = QueryInt("Degree");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class CarnivalDungeonConfigCategory : ThemeConfigCategory
	{
		public static CarnivalDungeonConfigCategory Instance;

		public override Type ConfigType => typeof(CarnivalDungeonConfig);
		public override string ConfigFile => "Theme/CarnivalDungeonConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// How far the degree moves after a day whose best damage is maxDamage: the Degree of the
		/// entry with the highest Damage reached; 0 when none is reached.
		/// </summary>
		public int GetNextDegree(long maxDamage)
		{
			return Values.Cast<CarnivalDungeonConfig>().Where(c => c.Damage <= maxDamage).OrderBy(c => c.Damage)
				.LastOrDefault()?.Degree ?? 0;
		}
	}
}
