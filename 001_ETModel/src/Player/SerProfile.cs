namespace ETModel
{
	/// <summary>
	/// The server's own record of a role, under "serprofile": the one-time repairs done on it, by
	/// key ("fx").
	/// </summary>
	public class SerProfile : IRoleObject
	{
		private static readonly BitFlagValue32 s_Fixed = new BitFlagValue32("fx", 1, 0);

		public override string DataKey => "serprofile";

		public SerProfile(DDomain domain, DData db) : base(domain, db, true, true) { }

		/// <summary>Marks the repair of the key done; true only the first time.</summary>
		public bool TrySetFixed(int key)
		{
			if (s_Fixed.Check(this, key))
			{
				return false;
			}
			s_Fixed.Set(this, key, true);
			return true;
		}
	}
}
