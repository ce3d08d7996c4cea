using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A card of the carnival card game (Id: the card): its type, the index of its weight in
	/// CommonConfig.CarnivalCardNormalProp/FinalProp, and whether it is a timing card, which an
	/// automatic clear does not count.
	/// </summary>
	public class CarnivalCardPoolConfig : IConfig
	{
		protected int m_Type;
		public int Type { get { Initialize(); return m_Type; } protected set { m_Type = value; } }
		protected bool m_IsTiming;
		public bool IsTiming { get { Initialize(); return m_IsTiming; } protected set { m_IsTiming = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Type = QueryInt("Type");
			IsTiming = QueryBoolean("IsTiming");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class CarnivalCardPoolConfigCategory : ACategory<CarnivalCardPoolConfig>
	{
		public static CarnivalCardPoolConfigCategory Instance;

		private Dictionary<int, List<int>> m_Types = new Dictionary<int, List<int>>();

		public override Type ConfigType => typeof(CarnivalCardPoolConfig);
		public override string ConfigFile => "Theme/CarnivalCardPoolConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		protected override void OnInitialized()
		{
			m_Types = Values.GroupBy(c => c.Type).ToDictionary(g => g.Key, g => g.Select(c => c.Id).ToList());
		}

		/// <summary>The cards of a type; empty for none.</summary>
		public List<int> GetConfigs(int type)
		{
			return m_Types.GetValueOrDefault(type) ?? new List<int>();
		}
	}
}
