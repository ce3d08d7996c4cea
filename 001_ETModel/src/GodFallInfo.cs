using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The role in the area god fall, under "godfall": whether it joined the run ("j") and the
	/// rewards the run gave it that it has not taken ("b", item id -> amount).
	/// </summary>
	public class GodFallInfo : IRoleObject
	{
		public override string DataKey => "godfall";

		public GodFallInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		public bool IsJoin()
		{
			return GetBoolean("j", false);
		}

		public void Join()
		{
			SetBoolean("j", true);
		}

		/// <summary>
		/// The run is over: the role leaves it; answers the rewards not taken, which are cleared.
		/// </summary>
		public List<BonusInfo> Expire()
		{
			DData rewards = GetData("b") ?? new DData();
			List<BonusInfo> bonus = new List<BonusInfo>();
			foreach (string key in rewards.Keys)
			{
				bonus.Add(BonusInfo.Build(int.Parse(key), rewards.QueryInt(key)));
			}
			DB.Remove("b");
			SetBoolean("j", false);
			return bonus;
		}
	}
}
