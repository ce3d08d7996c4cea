namespace ETModel
{
	/// <summary>
	/// A player's saved role: its document and the records built on it.
	/// </summary>
	public class Role : DDomain
	{
		public Role(DData db) : base(db)
		{
		}
	}
}
