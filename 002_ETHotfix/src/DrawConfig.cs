using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The quality odds of a recruit kind (DrawType) from Times draws since its last orange on:
	/// Weights by green, blue, purple, orange, then orange SS, SSS, dimming and special (3 +
	/// ExDrawType); CommonProps weighs the orange kind a guard gives (by ExDrawType).
	/// </summary>
	public class DrawPropConfig : IConfig
	{
		public int DrawType { get; private set; }
		public int Times { get; private set; }
		public int[] Weights { get; private set; }
		public int[] CommonProps { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			DrawType = QueryInt("DrawType");
			Times = QueryInt("Times");
			Weights = QueryIntArrayS("Weights");
			CommonProps = QueryIntArrayS("CommonProps");
			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class DrawPropConfigCategory : ACategory<DrawPropConfig>
	{
		public static DrawPropConfigCategory Instance;

		public override Type ConfigType => typeof(DrawPropConfig);
		public override string ConfigFile => "Draw/DrawPropConfig";

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			Instance = this;
		}

		/// <summary>The odds of the kind's last stage reached after times draws.</summary>
		public int[] GetWeights(int drawType, int times)
		{
			return Values.Where(c => c.DrawType == drawType && c.Times <= times).OrderBy(c => c.Times).Last().Weights;
		}

		public int[] GetCommonProps(int drawType)
		{
			return Values.Where(c => c.DrawType == drawType).OrderBy(c => c.Times).First().CommonProps;
		}
	}

	/// <summary>
	/// The weight of a hero (UnitId) in a recruit kind's orange pool from Count draws on; an
	/// Exclude hero is never drawn.
	/// </summary>
	public class DrawUnitPropConfig : IConfig
	{
		public int UnitId { get; private set; }
		public int DrawType { get; private set; }
		public int Count { get; private set; }
		public int Weight { get; private set; }
		public bool Exclude { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			UnitId = QueryInt("UnitId");
			DrawType = QueryInt("DrawType");
			Count = QueryInt("Count");
			Weight = QueryInt("Weight");
			Exclude = QueryBoolean("Exclude");
			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class DrawUnitPropConfigCategory : ACategory<DrawUnitPropConfig>
	{
		public static DrawUnitPropConfigCategory Instance;

		public override Type ConfigType => typeof(DrawUnitPropConfig);
		public override string ConfigFile => "Draw/DrawUnitPropConfig";

		/// <summary>The last stage of any hero's weights.</summary>
		public int MaxDrawCount { get; private set; }

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			MaxDrawCount = Values.Select(c => c.Count).DefaultIfEmpty().Max();
			Instance = this;
		}

		/// <summary>Hero -> weight for the heroes of the quality, at their last stage reached after total draws.</summary>
		public Dictionary<int, int> GetDrawWeights(int total, int quality, DrawType drawType)
		{
			Dictionary<int, int> weights = new Dictionary<int, int>();
			foreach (DrawUnitPropConfig config in Values.Where(c => c.DrawType == (int)drawType && c.Count <= total).OrderBy(c => c.Count))
			{
				if (UnitConfigCategory.Instance.TryGet(config.UnitId)?.Quality == quality)
				{
					weights[config.UnitId] = config.Weight;
				}
			}
			return weights;
		}

		public HashSet<int> GetExclude()
		{
			return Values.Where(c => c.Exclude).Select(c => c.UnitId).ToHashSet();
		}
	}

	/// <summary>
	/// The race recruit's odds (row 1 the four races, 2 the dimming ones): its guard, the bands
	/// of one roll out of their total, and how many chips a chip band gives.
	/// </summary>
	public class DrawRacePropConfig : IConfig
	{
		public int GuardTimes { get; private set; }
		public int[] GuardProp { get; private set; }
		public int DynamicTimes { get; private set; }
		public int DimmingProp { get; private set; }
		public int SSSOrangeHeroProp { get; private set; }
		public int SSOrangeHeroProp { get; private set; }
		public int OrangeHeroProp { get; private set; }
		public int QualityItemProp { get; private set; }
		public int OrangeChipProp { get; private set; }
		public int OrangeChipCount { get; private set; }
		public int PurpleHeroProp { get; private set; }
		public int PurpleChipProp { get; private set; }
		public int PurpleChipCount { get; private set; }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			GuardTimes = QueryInt("GuardTimes");
			GuardProp = QueryIntArrayS("GuardProp");
			DynamicTimes = QueryInt("DynamicTimes");
			DimmingProp = QueryInt("DimmingProp");
			SSSOrangeHeroProp = QueryInt("SSSOrangeHeroProp");
			SSOrangeHeroProp = QueryInt("SSOrangeHeroProp");
			OrangeHeroProp = QueryInt("OrangeHeroProp");
			QualityItemProp = QueryInt("QualityItemProp");
			OrangeChipProp = QueryInt("OrangeChipProp");
			OrangeChipCount = QueryInt("OrangeChipCount");
			PurpleHeroProp = QueryInt("PurpleHeroProp");
			PurpleChipProp = QueryInt("PurpleChipProp");
			PurpleChipCount = QueryInt("PurpleChipCount");
			return base.Initialize();
		}

		public int GetTotalProp()
		{
			return DimmingProp + SSSOrangeHeroProp + SSOrangeHeroProp + OrangeHeroProp + QualityItemProp + OrangeChipProp +
				PurpleHeroProp + PurpleChipProp;
		}
	}

	[Config(AppType.Server)]
	public class DrawRacePropConfigCategory : ACategory<DrawRacePropConfig>
	{
		public static DrawRacePropConfigCategory Instance;

		public override Type ConfigType => typeof(DrawRacePropConfig);
		public override string ConfigFile => "Draw/DrawRacePropConfig";

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			Instance = this;
		}
	}

	/// <summary>
	/// A hero spirit recruit box (Id: 1319 + the activity): the weights of its boxes 1-4
	/// (BoxProp) and each box's items (Items1 to Items4).
	/// </summary>
	public class HeroSpiritDrawConfig : IConfig
	{
	}

	[Config(AppType.Server)]
	public class HeroSpiritDrawConfigCategory : ACategory<HeroSpiritDrawConfig>
	{
		public static HeroSpiritDrawConfigCategory Instance;

		public override Type ConfigType => typeof(HeroSpiritDrawConfig);
		public override string ConfigFile => "Draw/HeroSpiritDrawConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		public int[] GetBoxProp(int key)
		{
			return Get(key).QueryIntArrayS("BoxProp");
		}

		public List<int> GetItemList(int activityId, int box)
		{
			return Get(activityId + 1319).QueryIntArrayS("Items" + box).ToList();
		}
	}

	/// <summary>
	/// A prize of the castle training camp's low or high draw: its weight, whether it is the
	/// grand prize, and what it gives (BonusId1 x BonusNum1).
	/// </summary>
	public class CastleTrainCampDrawConfig : IConfig
	{
		public bool IsLow { get; private set; }
		public bool IsGrandPrize { get; private set; }
		public int Weight { get; private set; }
		public int BonusId1 { get; private set; }
		public int BonusNum1 { get; private set; }

		public CastleTrainCampDrawConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			IsLow = QueryBoolean("IsLow");
			IsGrandPrize = QueryBoolean("IsGrandPrize");
			Weight = QueryInt("Weight");
			BonusId1 = QueryInt("BonusId1");
			BonusNum1 = QueryInt("BonusNum1");
			return base.Initialize();
		}

		/// <summary>The prize's first bonus, or null.</summary>
		public BonusInfo GetFirstBonus()
		{
			return GetBonusInfos().FirstOrDefault();
		}
	}

	[Config(AppType.Server)]
	public class CastleTrainCampDrawConfigCategory : ACategory<CastleTrainCampDrawConfig>
	{
		public static CastleTrainCampDrawConfigCategory Instance;

		private List<CastleTrainCampDrawConfig> m_Low;
		private List<CastleTrainCampDrawConfig> m_High;

		public override Type ConfigType => typeof(CastleTrainCampDrawConfig);
		public override string ConfigFile => "Draw/CastleTrainCampDrawConfig";

		public int LowTotalWeight { get; private set; }
		public int HighTotalWeight { get; private set; }

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			m_Low = Values.Where(c => c.IsLow).OrderBy(c => c.Id).ToList();
			m_High = Values.Where(c => !c.IsLow).OrderBy(c => c.Id).ToList();
			LowTotalWeight = m_Low.Sum(c => c.Weight);
			HighTotalWeight = m_High.Sum(c => c.Weight);
			Instance = this;
		}

		public List<CastleTrainCampDrawConfig> GetConfig(bool isLow)
		{
			return isLow ? m_Low : m_High;
		}
	}

	/// <summary>
	/// A box: how many items one opening gives (Count) and its Items, each {Id, ClassId, Amount,
	/// Weight, RandomLimit, RandomRecordId}; a limited item stops dropping once its record holds
	/// its limit.
	/// </summary>
	public class BoxConfig : IConfig
	{
		public int Count { get; private set; }
		private List<BoxItem> m_Items;

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			Count = QueryInt("Count");
			m_Items = DB.QueryDataList("Items").ConvertAll(item => new BoxItem
			{
				Id = item.QueryInt("Id"), ClassId = item.QueryInt("ClassId"), Amount = item.QueryInt("Amount"),
				Weight = item.QueryInt("Weight"), RandomLimit = item.QueryInt("RandomLimit"), RandomRecordId = item.QueryInt("RandomRecordId"),
			});
			return base.Initialize();
		}

		public List<BoxItem> GetItems()
		{
			return m_Items;
		}
	}

	public class BoxItem
	{
		public int Id;
		public int ClassId;
		public int Amount;
		public int Weight;
		public int RandomLimit;
		public int RandomRecordId;
	}

	[Config(AppType.Server)]
	public class BoxConfigCategory : ACategory<BoxConfig>
	{
		public static BoxConfigCategory Instance;

		public override Type ConfigType => typeof(BoxConfig);
		public override string ConfigFile => "Item/BoxConfig";

		public override void EndInit()
		{
			base.EndInit();
			foreach (IConfig config in Values)
			{
				config.Initialize();
			}
			Instance = this;
		}

		public BoxConfig GetConfig(int id)
		{
			return Get(id);
		}
	}
}
