/*
 * Maps each holy resonance breakthrough level to the overlord weapon slots it opens. The rows are
 * read from HolyItem/HolyItemResonanceLvConfig and reached through the static Instance.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A breakthrough level of the holy resonance: the overlord weapon slots it opens.
	/// </summary>
	public class HolyItemResonanceLvConfig : IConfig
	{
		protected int m_Slot;
		/// <summary>
		/// Reading Slot calls Initialize first, so its first use fills the value from the row's
		/// Slot column.
		/// </summary>
		public int Slot { get { Initialize(); return m_Slot; } protected set { m_Slot = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Slot = QueryInt("Slot");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class HolyItemResonanceLvConfigCategory : ACategory<HolyItemResonanceLvConfig>
	{
		public static HolyItemResonanceLvConfigCategory Instance;

		public override Type ConfigType => typeof(HolyItemResonanceLvConfig);
		public override string ConfigFile => "HolyItem/HolyItemResonanceLvConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
