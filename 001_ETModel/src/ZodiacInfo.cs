namespace ETModel
{
	/// <summary>
	/// The zodiac record's star counts, by zodiac id (the role keeps no zodiac record).
	/// </summary>
	public static class ZodiacInfo
	{
		public static readonly FragmentValue s_StarValue = new FragmentValue("st", 4);
	}
}
