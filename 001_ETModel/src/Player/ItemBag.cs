namespace ETModel
{
	/// <summary>
	/// The role's items: the count of each item class, under its id.
	/// </summary>
	public class ItemBag : IRoleObject
	{
		public override string DataKey => "bag";

		public int GetNum(int classId)
		{
			return GetInt(classId.ToString(), 0);
		}

		public void Add(int classId, int amount)
		{
			SetInt(classId.ToString(), GetNum(classId) + amount);
		}

		public ItemBag(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
