namespace ETModel
{
	/// <summary>
	/// Rewards a record holds, rebuilt from the items it saved.
	/// </summary>
	public class RewardInfos
	{
		private readonly DData m_Items;

		private RewardInfos(DData items)
		{
			m_Items = items ?? new DData();
		}

		/// <summary>
		/// Never null: no saved items give an empty set.
		/// </summary>
		public static RewardInfos Restore(DData items)
		{
			return new RewardInfos(items);
		}
	}
}
