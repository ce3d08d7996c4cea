namespace ETModel
{
	/// <summary>
	/// A drone: its level ("lv"), breakthrough level ("bl") and star ("st").
	/// </summary>
	public class DroneEns : IRoleObject
	{
		private readonly string m_Key;

		public override string DataKey => m_Key;

		public int Level => GetInt("lv", 0);

		public int BreakLevel => GetInt("bl", 0);

		public int StarLevel => GetInt("st", 0);

		public DroneEns(DDomain domain, DData db, string key) : base(domain, db, false, true)
		{
			m_Key = key;
		}

		/// <summary>
		/// The drone over its fields, kept under its id.
		/// </summary>
		public static DroneEns Create(DDomain domain, string key, DData data)
		{
			return new DroneEns(domain, data, key);
		}
	}
}
