using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A VIP level: its battle attributes in the numbered columns Attr1/AttrValue1, ...
	/// </summary>
	public class AdventureConfig : IConfig
	{

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}



			return base.Initialize();
		}

		/// <summary>Every attribute of the level: its battle attributes.</summary>
		public List<AttrInfo> GetAttrs() => GetBattleAttrs();

		public List<AttrInfo> GetBattleAttrs()
		{
			return EquipHelper.BuildMulti(this, "Attr", "AttrValue").Select(p => AttrInfo.New(p.Key, p.Value)).ToList();
		}
	}

	[Config(AppType.Server)]
	public class AdventureConfigCategory : ACategory<AdventureConfig>
	{
		public static AdventureConfigCategory Instance;

		public override Type ConfigType => typeof(AdventureConfig);
		public override string ConfigFile => "AdventureConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
