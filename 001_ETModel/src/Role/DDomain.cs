namespace ETModel
{
	/// <summary>
	/// The owner of a saved document: its records (IRoleObject) live in DB under their DataKey,
	/// and a change marks the document dirty until it is saved.
	/// </summary>
	public class DDomain
	{
		public DData DB { get; private set; }

		public bool IsDirty { get; private set; }

		public DDomain(DData db)
		{
			DB = db ?? new DData();
		}

		public void SetDirty()
		{
			IsDirty = true;
		}

		public void ClearDirty()
		{
			IsDirty = false;
		}
	}
}
