using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Recruits heroes (`type`: a DrawType; `num`: 1 or 10, the race recruit 1 or 5; `race`: the
	/// race recruit's race) for their tokens. The ten pre-draws their qualities with the pity
	/// guards kept in DrawInfo: the time recruit's orange at 20, dimming at 400 and SSS at 130
	/// (150 after 500 draws), a purple in every ten; the race recruit's orange at 30. A race
	/// recruit adds RaceDrawAccuPoint a draw to the crystal cores. Answers the heroes (`cards`)
	/// and the items.
	/// </summary>
	public class CMD_DRAW : RoleCommand
	{
		public override ushort GetMsgID() => 1201;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			Role role = player.Role;
			DrawType type = (DrawType)args.QueryInt("type");
			int num = args.QueryInt("num");
			UnitRace race = type == DrawType.Race ? (UnitRace)args.QueryInt("race") : UnitRace.None;
			DrawHelper helper = DrawHelper.Instance;
			Dictionary<int, List<int>> pool = PlayerExtension.GetDrawPool(true, race);
			// A race recruit needs heroes of the race at every quality a slot may give; the theme
			// recruit goes through its theme.
			string error = type < DrawType.None || type > DrawType.Score || pool == null || pool.Count < 4 ? "Data_Error" : helper.CheckDraw(role, num, type);
			if (error != null)
			{
				return ResponseUtil.CommonError(error);
			}
			player.CostItem(helper.GetTokenId(type), helper.GetNeedToken(type, num), "draw", true);

			DrawInfo info = role.DrawInfo;
			DrawParam param = type == DrawType.Race ? new DrawParam(info.GuardRaceTimes, 30) : new DrawParam(0, 0);
			if (type == DrawType.None)
			{
				param = new DrawParam(info.GuardNormalTimes, 20)
				{
					AccuPurple = true,
					DimmingTimes = info.DimmingNormalTimes,
					DimmingGuard = 400,
					OrangeSSSTimes = info.OrangeSSSNormalTimes,
					OrangeSSSGuard = info.TotalNormalTimes <= 500 ? 130 : 150,
				};
			}
			int[] cards = new int[num];
			ExDrawType[] exDrawTypes = new ExDrawType[num];
			helper.PreDraw(ref param, cards, exDrawTypes, type, RandomX.I);

			int total = type == DrawType.Race ? info.TotalRaceTimes : info.TotalNormalTimes;
			Dictionary<int, int> weights = DrawUnitPropConfigCategory.Instance.GetDrawWeights(total, (int)Quality.Orange, type);
			Dictionary<int, int> drawn = new Dictionary<int, int>();
			List<DData> heroes = new List<DData>();
			for (int i = 0; i < num; i++)
			{
				int heroId = helper.Select(player, pool.GetValue(cards[i]) ?? new List<int>(), drawn, weights, exDrawTypes[i], RandomX.I);
				if (heroId == 0)
				{
					// No orange of the rolled kind: the slot gives a purple.
					heroId = helper.Select(player, pool.GetValue((int)Quality.Purple) ?? new List<int>(), drawn, weights, ExDrawType.None, RandomX.I);
				}
				drawn.AddValue(heroId, 1);
				heroes.Add(GiveHero(role, heroId));
			}

			if (type == DrawType.None)
			{
				info.GuardNormalTimes = param.NormalTimes;
				info.DimmingNormalTimes = param.DimmingTimes;
				info.OrangeSSSNormalTimes = param.OrangeSSSTimes;
				info.TotalNormalTimes += num;
			}
			else if (type == DrawType.Race)
			{
				info.GuardRaceTimes = param.NormalTimes;
				info.TotalRaceTimes += num;
				info.AccuRace += num * CommonConfig.RaceDrawAccuPoint;
			}
			DData result = role.ExportBonus();
			result.Set("cards", heroes);
			await ETTask.CompletedTask;
			return result;
		}

		/// <summary>A new unit of the hero; answers {UnitId, IID, Quality}.</summary>
		public static DData GiveHero(Role role, int heroId)
		{
			UnitEns unit = role.UnitContainer.Add(heroId);
			role.AddReward(unit.IID, heroId, 1);
			return new DData("UnitId", heroId, "IID", unit.IID, "Quality", unit.Quality);
		}
	}

	/// <summary>
	/// The crystal-core recruit (`race`): an orange hero of the race for its cost in crystal
	/// cores (DrawInfo.AccuRace; 2000 for a dimming race, else 1000).
	/// </summary>
	public class CMD_DRAW_RACE_ACCU : RoleCommand
	{
		public override ushort GetMsgID() => 1202;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			Role role = player.Role;
			int race = args.QueryInt("race");
			int cost = DrawHelper.Instance.GetRaceDrawAccuCost(race);
			if (role.DrawInfo.AccuRace < cost)
			{
				return ResponseUtil.CommonError("NotEnough_Item");
			}
			if (role.UnitContainer.GetHerosCount() >= role.GetHeroBagLimit())
			{
				return ResponseUtil.CommonError("Unit_HeroBagFull");
			}
			int heroId = DrawHelper.Instance.RaceDrawAccu(player, race, true, RandomX.I);
			if (heroId <= 0)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			role.DrawInfo.AccuRace -= cost;
			List<DData> cards = new List<DData> { CMD_DRAW.GiveHero(role, heroId) };
			DData result = role.ExportBonus();
			result.Set("cards", cards);
			await ETTask.CompletedTask;
			return result;
		}
	}

	/// <summary>
	/// The castle training camp's draw (`low`: the low or the high camp; `num` draws), one
	/// CastleTrainCampDrawItem ticket (low, high) a draw. The grand prize's odds follow the
	/// draws since it was last won (DrawHelper.GetDynamicProp); each draw is written to the
	/// "p14" (low) or "p15" (high) combat-log mailbox (p0 the time, p1 the prize, p2 x p3 its
	/// item). Answers the items.
	/// </summary>
	public class CMD_CASTLE_TRAINCAMP_DRAW : RoleCommand
	{
		public override ushort GetMsgID() => 1203;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			Role role = player.Role;
			bool isLow = args.QueryBoolean("low");
			int num = args.QueryInt("num");
			int ticket = CommonConfig.CastleTrainCampDrawItem[isLow ? 0 : 1];
			if (num < 1 || num > 10)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			if (!role.CheckCost(ticket, num))
			{
				return ResponseUtil.CommonError("NotEnough_Item");
			}
			player.CostItem(ticket, num, "castle train camp draw", true);

			CastleTrainCampDrawConfigCategory category = CastleTrainCampDrawConfigCategory.Instance;
			List<CastleTrainCampDrawConfig> configs = category.GetConfig(isLow);
			int totalWeight = isLow ? category.LowTotalWeight : category.HighTotalWeight;
			DrawInfo info = role.DrawInfo;
			int total = isLow ? info.CastleTrainCampLowTotal : info.CastleTrainCampHighTotal;
			int prizeNum = isLow ? info.CastleTrainCampLowPrizeNum : info.CastleTrainCampHighPrizeNum;
			int turnDraw = isLow ? info.CastleTrainCampLowTurnDraw : info.CastleTrainCampHighTurnDraw;
			ALogRecordHandler log = SingleComponent<LogRecordComponent>.Instance.Get(isLow ? "p14" : "p15");
			List<int> weights = new List<int>();
			for (int i = 0; i < num; i++)
			{
				total++;
				turnDraw++;
				CastleTrainCampDrawConfig config = configs[DrawHelper.GetDynamicCastleTrainCampDrawIndex(configs, weights, totalWeight, total, prizeNum, turnDraw)];
				if (config.IsGrandPrize)
				{
					prizeNum++;
					turnDraw = 0;
				}
				foreach (BonusInfo bonus in config.GetBonusInfos())
				{
					role.GiveBonus(bonus.ClassId, bonus.Amount, "castle train camp draw");
				}
				await log.WriteAsync(player.Guid, new DData(ParamKey.GetParam(0), DateMgr.Game.Now, ParamKey.GetParam(1), config.Id,
					ParamKey.GetParam(2), config.BonusId1, ParamKey.GetParam(3), config.BonusNum1));
			}

			if (isLow)
			{
				(info.CastleTrainCampLowTotal, info.CastleTrainCampLowPrizeNum, info.CastleTrainCampLowTurnDraw) = (total, prizeNum, turnDraw);
			}
			else
			{
				(info.CastleTrainCampHighTotal, info.CastleTrainCampHighPrizeNum, info.CastleTrainCampHighTurnDraw) = (total, prizeNum, turnDraw);
			}
			return role.ExportBonus();
		}
	}

	[ObjectSystem]
	public class DrawHelperAwakeSystem : AwakeSystem<DrawHelper>
	{
		public override void Awake(DrawHelper self)
		{
			self.Awake();
		}
	}

	/// <summary>The pools are built again from the reloaded unit table.</summary>
	[ObjectSystem]
	public class DrawHelperLoadSystem : LoadSystem<DrawHelper>
	{
		public override void Load(DrawHelper self)
		{
			self.Awake();
		}
	}
}
