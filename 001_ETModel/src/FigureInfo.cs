namespace ETModel
{
	/// <summary>
	/// The role's presence, under "figure": when it last went offline ("lot", unix seconds; 0
	/// before its first logout), and the head frame it shows.
	/// </summary>
	public class FigureInfo : IRoleObject
	{
		public override string DataKey => "figure";

		public FigureInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		public long LastOfflineTime
		{
			get { return GetLong("lot", 0); }
			set { SetLong("lot", value); }
		}

		/// <summary>The head frame the role shows: its profile's "frame", which others see (FigureComponent).</summary>
		public int Frame
		{
			get { return Domain.Profile.GetInt("frame", 0); }
			set { Domain.Profile.SetInt("frame", value); }
		}
	}
}
