namespace ETModel
{
	/// <summary>
	/// One attribute and its value.
	/// </summary>
	public class AttrInfo
	{
		public string Attr { get; private set; }

		public Fix64 Value { get; private set; }

		/// <summary>The kind of the value, as the caller tells it (0 when it does not).</summary>
		public int Type { get; private set; }

		public static AttrInfo New(string attr, Fix64 value, int type = 0)
		{
			return new AttrInfo { Attr = attr, Value = value, Type = type };
		}
	}
}
