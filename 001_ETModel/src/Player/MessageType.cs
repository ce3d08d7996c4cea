namespace ETModel
{
	/// <summary>The pushes AddExtraMessage sends, by type.</summary>
	public static class MessageType
	{
		/// <summary>An attribute group was worked out again; the value is its number.</summary>
		public const int CalBasePropMessage = 11;
	}

	public static class Extra2Client
	{
		public const int AttrCultivate = MessageType.CalBasePropMessage;
	}

	/// <summary>The attribute groups a CalBasePropMessage names.</summary>
	public enum MessageCalBaseProp
	{
		ENGRAM_FORGE_BATTLE = 50,
		ENGRAM_FORGE_ITEM_BASIC = 51,
		ENGRAM_FORGE_CUSTOM = 52,
	}

	public enum AttrCultivate
	{
		EngramForgeItemAttr = MessageCalBaseProp.ENGRAM_FORGE_ITEM_BASIC,
		EngramForgeCustomAttr = MessageCalBaseProp.ENGRAM_FORGE_CUSTOM,
	}

	/// <summary>Pushes by their kind (Role.AddExtraMessage).</summary>
	public enum ExtraMessageCode
	{
		/// <summary>The progress of a charge level reward's condition changed; the value is its ChargeLevelCondition.</summary>
		ChargeLevelReward = 560,
	}

	/// <summary>What a charge level reward's condition counts.</summary>
	public enum ChargeLevelCondition
	{
		/// <summary>The achieve of the hero spirits.</summary>
		HeroSpirit = 1,
	}

	/// <summary>The functions a role unlocks, by their number (UnlockConfig).</summary>
	public enum UnlockType
	{
		/// <summary>The engram forge.</summary>
		Sys164 = 164,
	}

	public static class UnlockConstants
	{
		public enum UnlockType
		{
			EngramForgeEquip = global::ETModel.UnlockType.Sys164,
		}
	}

	/// <summary>Item classes the code names.</summary>
	public static class ItemId
	{
		public const int EngramForgeTicket = 1464;
		public const int EngramForgeCoin = 1465;
		public const int EngramForgeCustomCoin = 1467;
	}
}
