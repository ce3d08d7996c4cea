namespace ETHotfix
{
	/// <summary>
	/// A row of the wish-draw theme table of edition 1030: the columns of edition 1020.
	/// </summary>
	public class ThemeWishDrawConfig_1030 : ThemeWishDrawConfig_1020
	{
	}
}
