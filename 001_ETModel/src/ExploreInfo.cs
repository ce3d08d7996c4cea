/*
 * Keeps a role's exploration state in the "explore" record: balance and receive times as longs, a
 * balance value, stored items, the last quick-explore counts and chapter, and per-group progress
 * in a packed helper. Rewards is rebuilt from Items when the base class calls OnCreated.
 */
namespace ETModel
{
	public class ExploreInfo : IRoleObject
	{
		private static readonly FragmentValue s_Progress = new FragmentValue("0p", 21);
		public RewardInfos Rewards;

		public override string DataKey
		{
			get { return "explore"; }
		}

		public long BalanceTime
		{
			get { return GetLong("bt", 0); }
			set { SetLong("bt", value); }
		}

		public int BalanceValue
		{
			get { return GetInt("bv", 0); }
			set { SetInt("bv", value); }
		}

		public long ReceiveTime
		{
			get { return GetLong("rt", 0); }
			set { SetLong("rt", value); }
		}


		public DData Items
		{
			get { return GetData("i"); }
			set { SetData("i", value); }
		}

		public int LastQuickTimes
		{
			get { return GetInt("p1", 0); }
			set { SetInt("p1", value); }
		}
		public int LastMaxQuickTimes
		{
			get { return GetInt("p2", 0); }
			set { SetInt("p2", value); }
		}
		public int LastQuickFreeTimes
		{
			get { return GetInt("p3", 0); }
			set { SetInt("p3", value); }
		}
		public int LastMaxQuickFreeTimes
		{
			get { return GetInt("p4", 0); }
			set { SetInt("p4", value); }
		}

		public int LastQuickChapter
		{
			get { return GetInt("p5", 0); }
			set { SetInt("p5", value); }
		}
		public ExploreInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		/// <summary>
		/// Rewards is a plain field restored from the stored Items; nothing in this class copies
		/// changes to Rewards back into Items.
		/// </summary>
		protected override void OnCreated()
		{
			Rewards = RewardInfos.Restore(Items);
		}

		/// <summary>
		/// Progress is indexed by group; AddProgress adds to the stored value, while SetProgress
		/// overwrites it.
		/// </summary>
		public int GetProgress(int group) { return (int)s_Progress.Get(this, group); }
		public void SetProgress(int group, int value) { s_Progress.Set(this, group, value); }
		public void AddProgress(int group, int value) { s_Progress.Add(this, group, value); }
	}
}
