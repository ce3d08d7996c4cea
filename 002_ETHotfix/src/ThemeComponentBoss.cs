using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The shared boss's fight and claim, and the void clash points page: the theme commands that
	/// reach the zone.
	/// </summary>
	public static partial class ThemeComponentSystem
	{
		/// <summary>
		/// Fights the shared boss (its battle checked on the battle server) and adds the damage done
		/// to the zone's (12011); answers the damage and the zone's damage after it.
		/// </summary>
		public static async ETTask<DData> CMD_THEME_BOSS_BATTLE(this ThemeComponent self, Role role, DData args)
		{
			int id = args.QueryInt("id");
			ThemeBoss theme = role.GetTheme<ThemeBoss>(id);
			Theme_ThemeBoss handler = self.GetHandler<Theme_ThemeBoss>(id);
			string error = handler == null ? "Activity_Expired" : handler.CheckChallenge(theme, false);
			if (error != null)
			{
				return ResponseUtil.CommonError(error);
			}
			DData log = await BattleHelper.QueryBattle(BattleType.ThemeBoss, role.Player, new DData("seed", IdGenerater.GenerateId()));
			if (!ErrType.IsSuccess(log))
			{
				return log;
			}
			long damage = log.QueryData("checkData").QueryLong("damage");
			DData result = await handler.AddDamageAsync(role, damage);
			if (!ErrType.IsSuccess(result))
			{
				return result;
			}
			theme.BattleUse += 1;
			theme.BossDamage += damage;
			self.TryInsertRank(role, theme, theme.BossDamage);
			return new DData("iswin", log.QueryBoolean("iswin"), "damage", damage, "sd", theme.ServerDamage);
		}

		/// <summary>Claims the shared boss's share tiers reached (isFill: those of the stages balanced before the run opened); answers the items.</summary>
		public static async ETTask<DData> CMD_THEME_BOSS_RECEIVE(this ThemeComponent self, Role role, DData args)
		{
			await ETTask.CompletedTask;
			int id = args.QueryInt("id");
			ThemeBoss theme = role.GetTheme<ThemeBoss>(id);
			Theme_ThemeBoss handler = self.GetHandler<Theme_ThemeBoss>(id);
			string error = handler == null || theme == null ? "Activity_Expired" : handler.ReceiveAllReward(role, theme, args.QueryBoolean("isFill"));
			return error != null ? ResponseUtil.CommonError(error) : role.ExportBonus();
		}

		/// <summary>A page of the zone's void clash points (12021): `from` (0 the first), `count`, the role's own as "mine".</summary>
		public static async ETTask<DData> CMD_VOIDCLASH_RANK(this ThemeComponent self, Role role, DData args)
		{
			int id = args.QueryInt("id");
			VoidClashBattle theme = role.GetTheme<VoidClashBattle>(id);
			if (theme == null || !theme.IsOpening())
				return ResponseUtil.CommonError("Activity_Over");
			return await Api.Zone.SendZone(theme.StartTime, ZoneThemeCommands.Z_VOIDCLASH_RANK,
				new DData("id", id, "from", args.QueryInt("from"), "count", args.QueryInt("count"), "me", role.Guid));
		}
	}
}
