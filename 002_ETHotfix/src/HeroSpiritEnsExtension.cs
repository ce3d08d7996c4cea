using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// What follows a change of a hero spirit.
	/// </summary>
	public static class HeroSpiritEnsExtension
	{
		/// <summary>
		/// With refreshAttr, when the spirit is of the plan in use, the role's hero spirit
		/// attributes are worked out again and the player (the role's own when null) is told (push
		/// 11 with the group).
		/// </summary>
		public static void AfterEnsRefresh(this HeroSpiritEns self, Player player, bool refreshAttr)
		{
			Role role = self.Domain;
			if (!refreshAttr || self.Plan != role.HeroSpiritInfo.Plan)
			{
				return;
			}
			role.CultivateData.RefreshHeroSpirit();
			(player ?? role.Player)?.AddExtraMessage(MessageType.CalBasePropMessage, CultivateDataSystem.HeroSpiritAttrType);
		}
	}
}
