namespace ETModel
{
	/// <summary>
	/// A row of something that decomposes into so many of an item.
	/// </summary>
	public abstract class DecomposeConfig : IConfig
	{
		public virtual int DItem { get; protected set; }

		public virtual int DItemNum { get; protected set; }
	}
}
