using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An emblem (Id: its class, EmblemEnsExtension.BuildKey of the star tier's item and the sub
	/// key): its quality, the attributes a unit wearing it gets, how many skills a reset rolls, and
	/// what returning a copy costs in diamonds and gives back (Item x ItemNum).
	/// </summary>
	public class EmblemConfig : IConfig
	{
		protected int m_Quality;
		public int Quality { get { Initialize(); return m_Quality; } protected set { m_Quality = value; } }
		protected string m_Attr1;
		public string Attr1 { get { Initialize(); return m_Attr1; } protected set { m_Attr1 = value; } }
		protected Fix64 m_AttrValue1;
		public Fix64 AttrValue1 { get { Initialize(); return m_AttrValue1; } protected set { m_AttrValue1 = value; } }
		protected string m_Attr2;
		public string Attr2 { get { Initialize(); return m_Attr2; } protected set { m_Attr2 = value; } }
		protected Fix64 m_AttrValue2;
		public Fix64 AttrValue2 { get { Initialize(); return m_AttrValue2; } protected set { m_AttrValue2 = value; } }
		protected string m_Attr3;
		public string Attr3 { get { Initialize(); return m_Attr3; } protected set { m_Attr3 = value; } }
		protected Fix64 m_AttrValue3;
		public Fix64 AttrValue3 { get { Initialize(); return m_AttrValue3; } protected set { m_AttrValue3 = value; } }
		protected int m_SkillNum;
		public int SkillNum { get { Initialize(); return m_SkillNum; } protected set { m_SkillNum = value; } }
		protected int m_Diamond;
		public int Diamond { get { Initialize(); return m_Diamond; } protected set { m_Diamond = value; } }
		protected int m_Item;
		public int Item { get { Initialize(); return m_Item; } protected set { m_Item = value; } }
		protected int m_ItemNum;
		public int ItemNum { get { Initialize(); return m_ItemNum; } protected set { m_ItemNum = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Quality = QueryInt("Quality");
			Attr1 = QueryString("Attr1");
			AttrValue1 = QueryFix64("AttrValue1");
			Attr2 = QueryString("Attr2");
			AttrValue2 = QueryFix64("AttrValue2");
			Attr3 = QueryString("Attr3");
			AttrValue3 = QueryFix64("AttrValue3");
			SkillNum = QueryInt("SkillNum");
			Diamond = QueryInt("Diamond");
			Item = QueryInt("Item");
			ItemNum = QueryInt("ItemNum");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class EmblemConfigCategory : ACategory<EmblemConfig>
	{
		public static EmblemConfigCategory Instance;

		public override Type ConfigType => typeof(EmblemConfig);
		public override string ConfigFile => "Emblem/EmblemConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	/// <summary>
	/// An emblem cost: raising a star of the tier Key costs ItemNum1 copies of the tier ItemId1
	/// (same sub key) and ItemId2 x ItemNum2; a row with Num 5 is merging five of the tier into
	/// one of the next, for ItemNum1 gold.
	/// </summary>
	public class EmblemCostConfig : IConfig
	{
		protected int m_Key;
		public int Key { get { Initialize(); return m_Key; } protected set { m_Key = value; } }
		protected int m_Num;
		public int Num { get { Initialize(); return m_Num; } protected set { m_Num = value; } }
		protected int m_ItemId1;
		public int ItemId1 { get { Initialize(); return m_ItemId1; } protected set { m_ItemId1 = value; } }
		protected int m_ItemNum1;
		public int ItemNum1 { get { Initialize(); return m_ItemNum1; } protected set { m_ItemNum1 = value; } }
		protected int m_ItemId2;
		public int ItemId2 { get { Initialize(); return m_ItemId2; } protected set { m_ItemId2 = value; } }
		protected int m_ItemNum2;
		public int ItemNum2 { get { Initialize(); return m_ItemNum2; } protected set { m_ItemNum2 = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Key = QueryInt("Key");
			Num = QueryInt("Num");
			ItemId1 = QueryInt("ItemId1");
			ItemNum1 = QueryInt("ItemNum1");
			ItemId2 = QueryInt("ItemId2");
			ItemNum2 = QueryInt("ItemNum2");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class EmblemCostConfigCategory : ACategory<EmblemCostConfig>
	{
		public static EmblemCostConfigCategory Instance;

		public override Type ConfigType => typeof(EmblemCostConfig);
		public override string ConfigFile => "Emblem/EmblemCostConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// The cost row of a tier: the star-up row, or with num 5 the merge row; null when none.
		/// </summary>
		public EmblemCostConfig GetCostConfig(int key, int num = 0)
		{
			foreach (EmblemCostConfig config in Values)
			{
				if (config.Key == key && config.Num == num)
				{
					return config;
				}
			}
			return null;
		}
	}

	[Config(AppType.Server)]
	public class EmblemRefineConfigCategory : ACategory<EmblemRefineConfig>
	{
		public static EmblemRefineConfigCategory Instance;

		public override Type ConfigType => typeof(EmblemRefineConfig);
		public override string ConfigFile => "Emblem/EmblemRefineConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	[Config(AppType.Server)]
	public class EmblemSkillConfigCategory : ACategory<EmblemSkillConfig>
	{
		public static EmblemSkillConfigCategory Instance;

		public override Type ConfigType => typeof(EmblemSkillConfig);
		public override string ConfigFile => "Emblem/EmblemSkillConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
