using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The shared settings of Config/CommonConfig.json; a list is one string of comma-joined
	/// values. The engram forge item entries: by quality 0-5, the attribute pool, the weight of
	/// each pool attribute and the weight of each entry level. The emblem slots: by slot, the unit
	/// quality and the player level it opens at. The gold of each equipment strength level. The
	/// heroes a role may hold; the range of a wish draw's next guard; the crystal-core recruit's
	/// outcome weights (index 1 an item, the others an orange hero) for the four and the dimming
	/// races, and the crystal cores a race recruit adds a draw; the castle training camp's low and
	/// high draw tickets. The themes: the carnival card game's cards and seconds by level 1-3
	/// (index 0 unused) and its card-type weights below level 3 and at it; the rally match's
	/// challenge costs and weaken-card costs by times used (the last repeats); the rift's start
	/// level by day step; the Tohno tower's sweep costs in diamonds by sweeps done (10); the
	/// limited pass shop's experience of each level; the shared boss's share tiers, each the percent
	/// of its stage's target damage the zone's damage must reach.
	/// </summary>
	public static class CommonConfig
	{
		private static DData s_Settings;

		private static string[] Strings(string key)
		{
			s_Settings ??= ConfigComponent.ReadSetting("CommonConfig");
			return s_Settings.QueryString(key, "").Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);
		}

		private static int[] Ints(string key)
		{
			return System.Array.ConvertAll(Strings(key), int.Parse);
		}

		public static string[] EngramForgeItemAttrPool0 => Strings("EngramForgeItemAttrPool0");
		public static string[] EngramForgeItemAttrPool1 => Strings("EngramForgeItemAttrPool1");
		public static string[] EngramForgeItemAttrPool2 => Strings("EngramForgeItemAttrPool2");
		public static string[] EngramForgeItemAttrPool3 => Strings("EngramForgeItemAttrPool3");
		public static string[] EngramForgeItemAttrPool4 => Strings("EngramForgeItemAttrPool4");
		public static string[] EngramForgeItemAttrPool5 => Strings("EngramForgeItemAttrPool5");
		public static int[] EngramForgeItemAttrWeight0 => Ints("EngramForgeItemAttrWeight0");
		public static int[] EngramForgeItemAttrWeight1 => Ints("EngramForgeItemAttrWeight1");
		public static int[] EngramForgeItemAttrWeight2 => Ints("EngramForgeItemAttrWeight2");
		public static int[] EngramForgeItemAttrWeight3 => Ints("EngramForgeItemAttrWeight3");
		public static int[] EngramForgeItemAttrWeight4 => Ints("EngramForgeItemAttrWeight4");
		public static int[] EngramForgeItemAttrWeight5 => Ints("EngramForgeItemAttrWeight5");
		public static int[] EngramForgeItemAttrLevel0 => Ints("EngramForgeItemAttrLevel0");
		public static int[] EngramForgeItemAttrLevel1 => Ints("EngramForgeItemAttrLevel1");
		public static int[] EngramForgeItemAttrLevel2 => Ints("EngramForgeItemAttrLevel2");
		public static int[] EngramForgeItemAttrLevel3 => Ints("EngramForgeItemAttrLevel3");
		public static int[] EngramForgeItemAttrLevel4 => Ints("EngramForgeItemAttrLevel4");
		public static int[] EngramForgeItemAttrLevel5 => Ints("EngramForgeItemAttrLevel5");
		public static int[] EmblemSlotQuality => Ints("EmblemSlotQuality");
		public static int[] EmblemSlotLevel => Ints("EmblemSlotLevel");
		public static int[] EquipStrengthGold => Ints("EquipStrengthGold");
		public static int HeroBagLimit => Ints("HeroBagLimit")[0];
		public static int[] ThemeDrawNextGuard => Ints("ThemeDrawNextGuard");
		public static int[] RaceDrawAccuProp => Ints("RaceDrawAccuProp");
		public static int[] RaceDrawAccuDimmingProp => Ints("RaceDrawAccuDimmingProp");
		public static int RaceDrawAccuPoint => Ints("RaceDrawAccuPoint")[0];
		public static int[] CastleTrainCampDrawItem => Ints("CastleTrainCampDrawItem");
		public static int[] CarnivalCardLevelNum => Ints("CarnivalCardLevelNum");
		public static int[] CarnivalCardPlayTime => Ints("CarnivalCardPlayTime");
		public static int[] CarnivalCardNormalProp => Ints("CarnivalCardNormalProp");
		public static int[] CarnivalCardFinalProp => Ints("CarnivalCardFinalProp");
		public static int[] RallyMatchCost => Ints("RallyMatchCost");
		public static int[] RallyMatchCard => Ints("RallyMatchCard");
		public static int[] RiftStartLevel => Ints("RiftStartLevel");
		public static int[] ThemeTohnoTowerCost => Ints("ThemeTohnoTowerCost");
		public static int[] LimitedPassShopExp => Ints("LimitedPassShopExp");
		public static int[] ThemeBossFills => Ints("ThemeBossFills");
	}
}
