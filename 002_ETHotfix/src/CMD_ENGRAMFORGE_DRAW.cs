/*
 * Spends one ticket per draw for exactly 1, 10 or 50 draws. Before spending, it checks that every
 * draw's forge level has a config. It then draws one at a time and returns the first result, all
 * results and the bonus export.
 */
using ETModel;

namespace ETHotfix
{
	public class CMD_ENGRAMFORGE_DRAW : RoleCommand
	{
		public override ushort GetMsgID() => 9700;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			if (!player.IsUnlock(UnlockType.Sys164)) return ResponseUtil.CommonError("Unlock_Function");

			int num = args.QueryInt("n", 0);
			if (num != 1 && num != 10 && num != 50) return ResponseUtil.CommonError("Data_Error");
			if (!CanDrawEngramForge(player.Role, num)) return ResponseUtil.CommonError("Data_Error");
			if (!player.Role.CheckCost(ItemId.EngramForgeTicket, num)) return ResponseUtil.CommonError("NotEnough_Item");

			player.CostItem(ItemId.EngramForgeTicket, num, "EngramForgeDraw", true);

			DData[] draws = new DData[num];
			for (int i = 0; i < num; i++)
			{
				DData drawn = player.Role.DrawEngramForgeOnce("EngramForgeDraw");
				if (drawn == null) return ResponseUtil.CommonError("Data_Error");
				draws[i] = drawn;
			}

			DData draw = draws[0];
			return new DData("draw", draw, "draws", draws, "bonus", player.Role.ExportBonus());
		}

		/// <summary>
		/// Simulates the draws on local copies of level and exp, adding 1 exp per draw and carrying
		/// over level-ups; role state is not changed. For example, with Exp 10 and 8 exp in hand,
		/// the second draw crosses a level and the rest start from 0 exp. A level with Exp of 0 or
		/// less gains no exp. The check fails if any draw lands on a level without a config.
		/// </summary>
		private static bool CanDrawEngramForge(Role role, int num)
		{
			int forgeLevel = role.EngramForgeInfo.ForgeLevel;
			int exp = role.EngramForgeInfo.ForgeExp;
			for (int i = 0; i < num; i++)
			{
				EngramForgeLevelConfig drawLevelConfig = EngramForgeInfoExtension.GetDrawLevelConfig(forgeLevel);
				if (drawLevelConfig == null) return false;
				if (drawLevelConfig.Exp <= 0) continue;

				exp++;
				// A loop rather than a single check, so one draw can cross several levels when the
				// next configs need less exp than remains.
				while (drawLevelConfig != null && drawLevelConfig.Exp > 0 && exp >= drawLevelConfig.Exp)
				{
					exp -= drawLevelConfig.Exp;
					forgeLevel++;
					drawLevelConfig = EngramForgeInfoExtension.GetDrawLevelConfig(forgeLevel);
				}
			}

			return true;
		}
	}
}
