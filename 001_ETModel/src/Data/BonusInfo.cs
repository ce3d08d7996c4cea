namespace ETModel
{
	/// <summary>
	/// One reward: so many of an item.
	/// </summary>
	public class BonusInfo
	{
		public ItemType Type { get; set; }

		public int ClassId { get; set; }

		public int Amount { get; set; }
	}
}
