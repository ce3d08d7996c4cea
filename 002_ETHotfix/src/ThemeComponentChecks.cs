using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The checks of the theme commands (null when the command may go on, else the error key), and
	/// the forms of the void clash settlement and rank insert the commands call.
	/// </summary>
	public static partial class ThemeComponentSystem
	{
		/// <summary>A wheel draws once or ten times, for as many of the theme's item, once a reward is selected.</summary>
		public static string CheckThemeWheelDraw(this ThemeComponent self, Role role, ThemeWheel theme, int times)
		{
			if (theme == null || !theme.IsOpening())
			{
				return "Activity_Over";
			}
			if ((times != 1 && times != 10) || theme.GetSelectedRewardConfig() == null)
			{
				return "Data_Error";
			}
			return role.CheckCostX(theme.GetConfig().GetItem(), times);
		}

		/// <summary>A quiz starts while the role has plays left and the theme takes joins (until 3 hours before its end).</summary>
		public static string CheckValentineQuestionStart(this ThemeComponent self, Role role, ValentineQuestion theme)
		{
			if (theme == null || !theme.IsOpening() || (theme.EndTime > 0 && DateMgr.Game.Now > theme.GetJoinLimitTime()))
			{
				return "Activity_Over";
			}
			return theme.JoinTimes >= theme.GetMaxTimes() ? "Activity_NoTimes" : null;
		}

		/// <summary>A question is answered once, in a quiz going on and in time.</summary>
		public static string CheckValentineQuestionVerify(this ThemeComponent self, Role role, ValentineQuestion theme, int index)
		{
			if (theme == null || !theme.IsOpening())
			{
				return "Activity_Over";
			}
			if (theme.IsBalanced || index > ThemeQuestionPoolConfigCategory.Instance.GetMaxIndex(theme.ID) || theme.IsQuestionFinish(index))
			{
				return "Data_Error";
			}
			return theme.IsTimeout() ? "Activity_Timeout" : null;
		}

		public static string CheckValentineQuestionBalance(this ThemeComponent self, Role role, ValentineQuestion theme)
		{
			if (theme == null || !theme.IsOpening())
			{
				return "Activity_Over";
			}
			return theme.IsBalanced ? "Data_Error" : null;
		}

		/// <summary>Plays are bought at 50 diamonds each.</summary>
		public static string CheckValentineQuestionBuy(this ThemeComponent self, Role role, ValentineQuestion theme, int num)
		{
			if (theme == null || !theme.IsOpening())
			{
				return "Activity_Over";
			}
			if (num <= 0)
			{
				return "Data_Error";
			}
			return role.CheckDiamond(num * 50) ? null : "NotEnough_Diamond";
		}

		/// <summary>
		/// Bets (a stake of 1-15 on each round, by round from 1) keep those of the rounds begun, and
		/// take no more rounds than the role has coins for (today's bets and the coins left).
		/// </summary>
		public static string CheckRallyRushEasy(this ThemeComponent self, Role role, RallyRush theme, ChainTimer timer, int[] bets)
		{
			if (theme == null || !theme.IsOpening())
			{
				return "Activity_Over";
			}
			if (bets == null || bets.Length > Theme_RallyRush.Rounds || bets.Any(b => b < 0 || b > 15))
			{
				return "Data_Error";
			}
			for (int round = 1; round <= timer.State && round <= bets.Length; round++)
			{
				if (bets[round - 1] != theme.GetBetting(round))
				{
					return "RallyRush_RoundBegun";
				}
			}
			return bets.Count(b => b != 0) > theme.DailyTimes + theme.GetTotalBetCoin() ? "NotEnough_Item" : null;
		}

		/// <summary>Settles a void clash battle (SettleVoidClash): the new score, level, last wave and whether the auto level was used up.</summary>
		public static ETTask<(int, int, int, bool)> VoidClashBattleOver(this ThemeComponent self, bool isWin, Role role, VoidClashBattle theme, int index,
			long rankDate, int id, DData db, int bossIndex, int noLimitLevel = 0)
		{
			return SettleVoidClash(theme, index, bossIndex, noLimitLevel, isWin, self, role, rankDate, id, db);
		}

		/// <summary>Puts the role's score in the theme's rank list of the date when it beats the one there.</summary>
		public static ETTask TryInsertRankAsync(this ThemeComponent self, Role role, Theme theme, int score, long rankDate)
		{
			return RankList.TryInsertAsync(0, theme.ID, rankDate, role.Guid, score);
		}
	}
}
