using System;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class ItemOpenConfigCategory : ACategory<ItemOpenConfig>
	{
		public static ItemOpenConfigCategory Instance;

		/// <summary>
		/// An item without a row is open; a row closes it unless its Open is set.
		/// </summary>
		public bool IsEnable(int id)
		{
			return Get(id)?.Open ?? true;
		}

		public override Type ConfigType => typeof(ItemOpenConfig);
		public override string ConfigFile => "Item/ItemOpenConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
