using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public static partial class ThemeComponentSystem
	{
		/// <summary>
		/// Builds the zone handlers again: on a Cross process, one for each theme that is on whose
		/// handler Theme_X has a zone class ZTheme_X. Then a game server's themes hear that their
		/// zone is ready (event 10007, with the dist).
		/// </summary>
		public static void LoadZone(this ThemeComponent self)
		{
			foreach (AZoneThemeHandler handler in self.ZoneHandlers.Values)
			{
				handler.Dispose();
			}
			self.ZoneHandlers.Clear();
			if (AppTypeHelper.Is(App.AppType, AppType.Cross))
			{
				foreach (ThemesConfig config in ThemesConfigCategory.Instance.Values.Where(c => !c.Disable && !string.IsNullOrEmpty(c.Handler)))
				{
					Type type = typeof(ThemeComponent).Assembly.GetType($"{nameof(ETHotfix)}.Z{config.Handler}");
					if (type != null)
					{
						AZoneThemeHandler handler = (AZoneThemeHandler)Activator.CreateInstance(type);
						self.ZoneHandlers.Add(config.Id, handler);
						handler.Init(config);
					}
				}
				Log.Info($"zone themes loaded: {self.ZoneHandlers.Count}");
			}
			if (AppTypeHelper.Is(App.AppType, AppType.GameServer))
			{
				Game.EventSystem.Run(10007, App.DistId);
			}
		}

		/// <summary>The zone handler of the theme whose run began at the start, while it works; else null.</summary>
		public static T GetZoneHandler<T>(this ThemeComponent self, int id, long start) where T : AZoneThemeHandler
		{
			return self.ZoneHandlers.GetValueOrDefault(id) is T handler && handler.IsWorking && handler.StartTime == start ? handler : null;
		}
	}

	/// <summary>
	/// The inner commands of the theme zone: on a Cross process the messages game servers send with
	/// Api.Zone.SendZone (args "id" the theme, "start" its run), answering Activity_Expired when the
	/// zone's run of the theme is not on or began at another time; on a game server the boss data
	/// the zone sends.
	/// </summary>
	public static class ZoneThemeCommands
	{
		/// <summary>12010 {dist}: sends the shared boss to the game server of the dist.</summary>
		public const int Z_BOSS_SYNC = 12010;

		/// <summary>12011 {stage, damage}: adds damage to the shared boss's stage; errors Daily_Boss_Finish (not that stage's battle).</summary>
		public const int Z_BOSS_DAMAGE = 12011;

		/// <summary>12020 {guid, v}: the role's best void clash score of the stage; error Activity_NoOpen (not in battle).</summary>
		public const int Z_VOIDCLASH_SCORE = 12020;

		/// <summary>12021 {from (0 the first), count, me}: a page of the void clash rank, {"list", "mine"} (RankMember).</summary>
		public const int Z_VOIDCLASH_RANK = 12021;

		/// <summary>12022 {guid}: the role's void clash points, {"show"}, or {} for a role not ranked.</summary>
		public const int Z_VOIDCLASH_SHOW = 12022;

		/// <summary>12012 on a game server: the zone's boss data {id, version, damage, stage, serverTime, targetDamage}.</summary>
		public const int G2G_BOSS_DATA = 12012;

		private static T Zone<T>(DData args) where T : AZoneThemeHandler
		{
			return SingleComponent<ThemeComponent>.Instance.GetZoneHandler<T>(args.QueryInt("id"), args.QueryLong("start"));
		}

		private static DData Answer(string error)
		{
			return error == null ? ResponseUtil.Success : ResponseUtil.CommonError(error);
		}

		public static async ETTask<DData> SyncBoss(DData args)
		{
			ZTheme_ThemeBoss zone = Zone<ZTheme_ThemeBoss>(args);
			if (zone == null)
			{
				return ResponseUtil.CommonError("Activity_Expired");
			}
			await zone.PushAsync(args.QueryInt("dist"));
			return ResponseUtil.Success;
		}

		public static async ETTask<DData> AddBossDamage(DData args)
		{
			ZTheme_ThemeBoss zone = Zone<ZTheme_ThemeBoss>(args);
			return Answer(zone == null ? "Activity_Expired" : await zone.AddDamageAsync(args.QueryInt("stage"), args.QueryLong("damage")));
		}

		public static async ETTask<DData> VoidClashScore(DData args)
		{
			await ETTask.CompletedTask;
			ZTheme_VoidClashBattle zone = Zone<ZTheme_VoidClashBattle>(args);
			return Answer(zone == null ? "Activity_Expired" : zone.ChangeScore(args.QueryString("guid"), args.QueryInt("v")));
		}

		public static async ETTask<DData> VoidClashRank(DData args)
		{
			ZTheme_VoidClashBattle zone = Zone<ZTheme_VoidClashBattle>(args);
			return zone == null ? ResponseUtil.CommonError("Activity_Expired") : await zone.GetRank(args);
		}

		public static async ETTask<DData> VoidClashShow(DData args)
		{
			ZTheme_VoidClashBattle zone = Zone<ZTheme_VoidClashBattle>(args);
			return zone == null ? ResponseUtil.CommonError("Activity_Expired") : await zone.GetPlayerScore(args.QueryString("guid"));
		}

		/// <summary>The game server's side of 12012: the theme's handler takes the data (Theme_ThemeBoss.Import).</summary>
		public static async ETTask<DData> ImportBoss(DData args)
		{
			await ETTask.CompletedTask;
			SingleComponent<ThemeComponent>.Instance.GetHandler<Theme_ThemeBoss>(args.QueryInt("id"))?.Import(args);
			return ResponseUtil.Success;
		}
	}
}
