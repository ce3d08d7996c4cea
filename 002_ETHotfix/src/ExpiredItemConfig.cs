using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// What a theme's event item is worth when the theme ends (Id: the item): ItemNum of ItemId
	/// for each one left.
	/// </summary>
	public class ExpiredItemConfig : IConfig
	{
		protected int m_ItemId;
		public int ItemId { get { Initialize(); return m_ItemId; } protected set { m_ItemId = value; } }
		protected int m_ItemNum;
		public int ItemNum { get { Initialize(); return m_ItemNum; } protected set { m_ItemNum = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ItemId = QueryInt("ItemId");
			ItemNum = QueryInt("ItemNum");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ExpiredItemConfigCategory : ACategory<ExpiredItemConfig>
	{
		public static ExpiredItemConfigCategory Instance;

		public override Type ConfigType => typeof(ExpiredItemConfig);
		public override string ConfigFile => "Item/ExpiredItemConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
