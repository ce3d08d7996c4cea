namespace ETModel
{
	/// <summary>
	/// One attribute and its value.
	/// </summary>
	public class AttrInfo
	{
		public string Attr { get; private set; }

		public Fix64 Value { get; private set; }

		public static AttrInfo New(string attr, Fix64 value)
		{
			return new AttrInfo { Attr = attr, Value = value };
		}
	}
}
