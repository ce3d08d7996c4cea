namespace ETModel
{
	/// <summary>
	/// The role's items that are instances, under "items": each has fields of its own (a week
	/// card its start), beside the counted items of the bag.
	/// </summary>
	public class ItemContainer : DContainer
	{
		public override string DataKey => "items";

		public ItemContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new ItemInfo(Domain, data, uid.UID());
		}

		/// <summary>A new item under the id, with the fields ("ClassId", "num", ...).</summary>
		public ItemInfo Add(long iid, DData data)
		{
			return (ItemInfo)New(iid.UID(), data);
		}
	}

	/// <summary>
	/// An item instance: its class ("ClassId"), its number ("num") and, for a week card, the day
	/// it starts ("wst", DailyData.Day).
	/// </summary>
	public class ItemInfo : IRoleObject
	{
		public override string DataKey => IID.UID();

		public long IID { get; }

		public ItemInfo(DDomain domain, DData db, long iid) : base(domain, db, false, true)
		{
			IID = iid;
		}

		public void SetWeekCardStartTime(int day)
		{
			SetInt("wst", day);
		}
	}
}
