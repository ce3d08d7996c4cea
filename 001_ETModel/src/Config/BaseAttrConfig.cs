namespace ETModel
{
	/// <summary>
	/// A row that grants one attribute, so attribute tables can be read through one type.
	/// </summary>
	public abstract class BaseAttrConfig : IConfig
	{
		public virtual string Attr { get; protected set; }

		public virtual Fix64 Value { get; protected set; }
	}
}
