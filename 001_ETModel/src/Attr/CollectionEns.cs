namespace ETModel
{
	/// <summary>
	/// A collectible the role has: its id, whether it is active, its star and its level.
	/// </summary>
	public class CollectionEns
	{
		public int ID { get; set; }

		public bool IsActive { get; set; }

		public int Star { get; set; }

		public int Level { get; set; }
	}
}
