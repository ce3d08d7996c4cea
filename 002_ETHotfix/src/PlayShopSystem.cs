using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public static class PlayShopSystem
	{
		/// <summary>
		/// Puts new goods on sale: from each group (Group) of the shop's table one row drawn by its
		/// Weight, in the table's Sort order; what the role bought starts again from none.
		/// </summary>
		public static void RefreshShopGood(this PlayShop self)
		{
			if (!(ConfigComponent.Instance.GetCategory(self.ConfigFile) is PlayShopConfigCategory category))
			{
				return;
			}
			List<PlayShopConfig> goods = category.Values.GroupBy(c => c.QueryInt("Group"))
				.Select(g => RandomX.I.Select(g.ToList(), c => c.QueryInt("Weight"))).OrderBy(c => c.Sort).ToList();
			self.Goods = goods.ConvertAll(c => c.Id);
			self.Bought = new DData();
		}
	}
}
