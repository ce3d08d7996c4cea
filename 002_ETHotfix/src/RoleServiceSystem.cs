using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The role's services that need the tables or the hotfix: items given, rewards checked,
	/// teams by type and the god fall's expiry.
	/// </summary>
	public static class RoleServiceSystem
	{
		/// <summary>Gives so many of an item (BonusSystem.GiveBonus).</summary>
		public static void AddItem(this Role role, int classId, int amount, string from, int magicType = 0)
		{
			role.GiveBonus(classId, amount, from, magicType);
		}

		/// <summary>
		/// Null when the role can take the rewards, else the error key: Unit_HeroBagFull when
		/// their heroes do not fit in the hero bag.
		/// </summary>
		public static string CheckBonus(this Role role, List<BonusInfo> bonus)
		{
			int heroes = 0;
			foreach (BonusInfo info in bonus)
			{
				if (UnitConfigCategory.Instance.TryGet(info.ClassId)?.IsHero == true)
				{
					heroes += info.Amount;
				}
			}
			if (heroes > 0 && role.UnitContainer.GetHerosCount() + heroes > role.GetHeroBagLimit())
			{
				return "Unit_HeroBagFull";
			}
			return null;
		}

		/// <summary>The role's team of a type (its number from RoleTeamConfig), or null.</summary>
		public static TeamEns GetTeam(this Role role, TeamType type)
		{
			RoleTeamConfig config = RoleTeamConfigCategory.Instance.GetConfig(type);
			return config == null ? null : role.Teams.Get(config.Id);
		}

		/// <summary>
		/// The god fall run is over: the role leaves it, and the rewards it had not taken are
		/// mailed to it.
		/// </summary>
		public static void TryDoExpireBonus(this GodFallInfo self)
		{
			List<BonusInfo> bonus = self.Expire();
			if (bonus.Count > 0)
			{
				MailComponentSystem.Post(Mail.Personal.Create("Mail_GodFallTitle", "Mail_GodFallExpired").SetAttach(bonus, "GodFall"), self.Domain.Guid);
			}
		}
	}
}
