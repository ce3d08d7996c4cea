/*
 * Records a role's draw history in the "draw" record. It holds dozens of int counters for
 * guarantees and totals across draw pools, a wish table keyed by race, a random-box record, and
 * two packed bit sets for shape and remnant reward boxes. Every counter reads 0 when its key has
 * never been set. The keys skip p2, p4 and p37, so a new property needs a key that no other
 * property uses.
 */
namespace ETModel
{
	public class DrawInfo : IRoleObject
	{
		private static readonly BitFlagValue32 s_ShapeActive = new BitFlagValue32("0a", 1);
		private static readonly BitFlagValue32 s_RemnantActive = new BitFlagValue32("0b", 1);

		public override string DataKey
		{
			get { return "draw"; }
		}

		public DrawInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		public int DrawWishPurpleProp
		{
			get { return GetInt("p1", 0); }
			set { SetInt("p1", value); }
		}

		public int AccuScore
		{
			get { return GetInt("p3", 0); }
			set { SetInt("p3", value); }
		}

		/// <summary>
		/// Read with GetData but written with the general Set; GetRaceWishs reads its entries by
		/// race key.
		/// </summary>
		public DData DrawWishs
		{
			get { return GetData("p5"); }
			set { Set("p5", value); }
		}

		public int AccuRace
		{
			get { return GetInt("p6", 0); }
			set { SetInt("p6", value); }
		}

		/// <summary>
		/// Looks the race up in DrawWishs by its decimal string, so race 4 reads key "4", and
		/// returns that entry as an int array. When DrawWishs is null or lacks the key the result
		/// is null, so callers must handle a null return.
		/// </summary>
		public int[] GetRaceWishs(int race)
		{
			var wishs = this.DrawWishs;
			if (wishs != null)
			{
				var key = race.ToString();
				if (wishs.ContainsKey(key))
				{
					return wishs.QueryIntArray(key, false);
				}
			}
			return null;
		}

		public int GuardFriendTimes
		{
			get { return GetInt("p7", 0); }
			set { SetInt("p7", value); }
		}

		public int GuardRaceTimes
		{
			get { return GetInt("p8", 0); }
			set { SetInt("p8", value); }
		}

		public int GuardNormalTimes
		{
			get { return GetInt("p9", 0); }
			set { SetInt("p9", value); }
		}

		public int OrangeSSSNormalTimes
		{
			get { return GetInt("p10", 0); }
			set { SetInt("p10", value); }
		}

		public int DimmingNormalTimes
		{
			get { return GetInt("p11", 0); }
			set { SetInt("p11", value); }
		}

		public int GuardWishTimes
		{
			get { return GetInt("p12", 0); }
			set { SetInt("p12", value); }
		}

		public int TotalFriendTimes
		{
			get { return GetInt("p13", 0); }
			set { SetInt("p13", value); }
		}

		public int TotalNormalDrawTimes
		{
			get { return GetInt("p14", 0); }
			set { SetInt("p14", value); }
		}

		public int TotalRaceTimes
		{
			get { return GetInt("p15", 0); }
			set { SetInt("p15", value); }
		}

		public int TotalNormalTimes
		{
			get { return GetInt("p16", 0); }
			set { SetInt("p16", value); }
		}

		public int TotalNormalTokenTimes
		{
			get { return GetInt("p17", 0); }
			set { SetInt("p17", value); }
		}

		public int TotalNormalDiamondTimes
		{
			get { return GetInt("p18", 0); }
			set { SetInt("p18", value); }
		}

		public int ShapeScore
		{
			get { return GetInt("p19", 0); }
			set { SetInt("p19", value); }
		}

		/// <summary>
		/// Shape box bits are set only to true, through SetShapeBoxFlag; there is no per-id clear,
		/// and the whole set is reset at once by ClearShapeBoxFlag.
		/// </summary>
		public bool CheckShapeBoxFlag(int id)
		{
			return s_ShapeActive.Check(this, id);
		}

		public void SetShapeBoxFlag(int id)
		{
			s_ShapeActive.Set(this, id, true);
		}

		/// <summary>
		/// Calls the helper's Reset with 1, the same call that ClearRemnantBoxFlag makes on the
		/// remnant bits.
		/// </summary>
		public void ClearShapeBoxFlag()
		{
			s_ShapeActive.Reset(this, 1);
		}

		public int RemnantScore
		{
			get { return GetInt("p20", 0); }
			set { SetInt("p20", value); }
		}

		/// <summary>
		/// Mirrors the shape box calls on the s_RemnantActive bits, so the two box sets are tracked
		/// independently.
		/// </summary>
		public bool CheckRemnantBoxFlag(int id)
		{
			return s_RemnantActive.Check(this, id);
		}

		public void SetRemnantBoxFlag(int id)
		{
			s_RemnantActive.Set(this, id, true);
		}

		public void ClearRemnantBoxFlag()
		{
			s_RemnantActive.Reset(this, 1);
		}

		public int GuardDimmingRaceTimes
		{
			get { return GetInt("p21", 0); }
			set { SetInt("p21", value); }
		}

		public bool GuardDimmingRaceMat
		{
			get { return GetBoolean("p22", false); }
			set { SetBoolean("p22", value); }
		}

		public int GuardDimmingStoneTimes
		{
			get { return GetInt("p23", 0); }
			set { SetInt("p23", value); }
		}

		public int GuardScoreSSTimes
		{
			get { return GetInt("p24", 0); }
			set { SetInt("p24", value); }
		}

		public int GuardScoreSSSTimes
		{
			get { return GetInt("p25", 0); }
			set { SetInt("p25", value); }
		}

		/// <summary>
		/// These two counters, like the low and high castle train camp triples below, are plain
		/// stored ints; any link between them is kept by the callers, not here.
		/// </summary>
		public int TenDrawFourOrangeRandomTimes
		{
			get { return GetInt("p26", 0); }
			set { SetInt("p26", value); }
		}

		public int TenDrawFourOrangeTotalTimes
		{
			get { return GetInt("p27", 0); }
			set { SetInt("p27", value); }
		}

		public int CastleTrainCampLowTotal
		{
			get { return GetInt("p28", 0); }
			set { SetInt("p28", value); }
		}

		public int CastleTrainCampLowPrizeNum
		{
			get { return GetInt("p29", 0); }
			set { SetInt("p29", value); }
		}

		public int CastleTrainCampLowTurnDraw
		{
			get { return GetInt("p30", 0); }
			set { SetInt("p30", value); }
		}

		public int CastleTrainCampHighTotal
		{
			get { return GetInt("p31", 0); }
			set { SetInt("p31", value); }
		}

		public int CastleTrainCampHighPrizeNum
		{
			get { return GetInt("p32", 0); }
			set { SetInt("p32", value); }
		}

		public int CastleTrainCampHighTurnDraw
		{
			get { return GetInt("p33", 0); }
			set { SetInt("p33", value); }
		}

		public DData BoxRandomRecord
		{
			get { return GetData("p34"); }
			set { SetData("p34", value); }
		}

		public int RewardBoardRedLimit
		{
			get { return GetInt("p35", 0); }
			set { SetInt("p35", value); }
		}

		public int RewardBoardRedDiamondLimit
		{
			get { return GetInt("p36", 0); }
			set { SetInt("p36", value); }
		}

		/// <summary>
		/// Three diamond draw counters stored under p38 to p40; as elsewhere, unset keys read as 0.
		/// </summary>
		public int DiamondTotalTimes
		{
			get { return GetInt("p38", 0); }
			set { SetInt("p38", value); }
		}

		public int DiamondNextGuardTimes
		{
			get { return GetInt("p39", 0); }
			set { SetInt("p39", value); }
		}

		public int DiamondDrawTimes
		{
			get { return GetInt("p40", 0); }
			set { SetInt("p40", value); }
		}
	}
}
