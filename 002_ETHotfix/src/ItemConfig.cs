using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An item (Id: its class id), its kind and quality; for equipment, its slot (ChildType).
	/// </summary>
	public class ItemConfig : IConfig
	{
		protected string m_Name;
		public string Name { get { Initialize(); return m_Name; } protected set { m_Name = value; } }
		protected ItemType m_ItemType;
		public ItemType ItemType { get { Initialize(); return m_ItemType; } protected set { m_ItemType = value; } }
		protected int m_Quality;
		public int Quality { get { Initialize(); return m_Quality; } protected set { m_Quality = value; } }
		protected int m_ChildType;
		public int ChildType { get { Initialize(); return m_ChildType; } protected set { m_ChildType = value; } }
		protected DData m_Other;
		public DData Other { get { Initialize(); return m_Other; } protected set { m_Other = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Name = QueryString("Name");
			ItemType = (ItemType)QueryInt("Type");
			Quality = QueryInt("Quality");
			ChildType = QueryInt("ChildType");
			Other = DB.QueryData("Other") ?? new DData();

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ItemConfigCategory : ACategory<ItemConfig>
	{
		public static ItemConfigCategory Instance;

		public override Type ConfigType => typeof(ItemConfig);
		public override string ConfigFile => "Item/ItemConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// The ids of the items of a kind and quality, lowest first.
		/// </summary>
		public List<int> GetItemsByQualityType(ItemType type, Quality quality)
		{
			return Values.Where(c => c.ItemType == type && c.Quality == (int)quality).Select(c => c.Id).OrderBy(id => id).ToList();
		}

		/// <summary>The star-up material of the race and quality, or 0.</summary>
		public int GetUnitQualityItemByRaceAndQuality(UnitRace race, Quality quality)
		{
			return GetRaceItems(ItemType.StarMaterial, quality, r => r == race).FirstOrDefault();
		}

		/// <summary>The hero chips of the race and quality, or 0.</summary>
		public int GetRaceSoulStone(UnitRace race, Quality quality)
		{
			return GetRaceItems(ItemType.HeroChip, quality, r => r == race).FirstOrDefault();
		}

		/// <summary>The orange hero chips of a dimming race, picked at random; 0 when none.</summary>
		public int GetRandomDimmingSoulStone(RandomX random)
		{
			List<int> ids = GetRaceItems(ItemType.HeroChip, Quality.Orange, r => r == UnitRace.Demigod || r == UnitRace.Darkin).ToList();
			return ids.Count > 0 ? random.SelectItem(ids) : 0;
		}

		private IEnumerable<int> GetRaceItems(ItemType type, Quality quality, Func<UnitRace, bool> race)
		{
			return Values.Where(c => c.ItemType == type && c.Quality == (int)quality && race((UnitRace)c.ChildType)).Select(c => c.Id).OrderBy(id => id);
		}

		public Quality GetItemQuality(int classId)
		{
			return (Quality?)TryGet(classId)?.Quality ?? Quality.Invalid;
		}

		/// <summary>
		/// The lowest id of the equipment items of a slot (ChildType) and quality, or 0.
		/// </summary>
		public int GetHeroEquip(int slot, Quality quality)
		{
			return Values.Where(c => c.ItemType == ItemType.Equip && c.ChildType == slot && c.Quality == (int)quality).Select(c => c.Id).DefaultIfEmpty(0).Min();
		}
	}
}
