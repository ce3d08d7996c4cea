/*
 * Holds the castle peak god levels read from the CastlePeakGodConfig file. Each property getter
 * calls Initialize, which copies the four columns into their fields only on first use. The
 * category publishes itself as Instance once base.EndInit has run.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A castle peak god level: the heroes' Atk and Hp, and their percent bonuses (fractions).
	/// </summary>
	public class CastlePeakGodConfig : IConfig
	{
		protected int m_Atk;
		public int Atk { get { Initialize(); return m_Atk; } protected set { m_Atk = value; } }

		protected Fix64 m_AtkP;
		public Fix64 AtkP { get { Initialize(); return m_AtkP; } protected set { m_AtkP = value; } }

		protected int m_Hp;
		public int Hp { get { Initialize(); return m_Hp; } protected set { m_Hp = value; } }

		protected Fix64 m_HpP;
		public Fix64 HpP { get { Initialize(); return m_HpP; } protected set { m_HpP = value; } }

		public override bool Initialize()
		{
			// Later calls return false without reading the columns again, so each config copies
			// them once.
			if (m_Initialized)
			{
				return false;
			}

			Atk = QueryInt("Atk");
			AtkP = QueryFix64("AtkP");
			Hp = QueryInt("Hp");
			HpP = QueryFix64("HpP");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class CastlePeakGodConfigCategory : ACategory<CastlePeakGodConfig>
	{
		public static CastlePeakGodConfigCategory Instance;

		public override Type ConfigType => typeof(CastlePeakGodConfig);
		public override string ConfigFile => "CastlePeakGodConfig";

		public override void EndInit()
		{
			base.EndInit();
			// Instance is assigned only after base.EndInit returns, so readers of Instance get a
			// category whose base setup has finished.
			Instance = this;
		}
	}
}
