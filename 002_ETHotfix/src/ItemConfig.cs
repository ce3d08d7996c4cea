using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An item (Id: its class id).
	/// </summary>
	public class ItemConfig : IConfig
	{
		protected string m_Name;
		public string Name { get { Initialize(); return m_Name; } protected set { m_Name = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Name = QueryString("Name");

			return base.Initialize();
		}
	}

	[Config(-1073741568)]
	public class ItemConfigCategory : ACategory<ItemConfig>
	{
		public static ItemConfigCategory Instance;

		public override Type ConfigType => typeof(ItemConfig);
		public override string ConfigFile => "Item/ItemConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
