namespace ETHotfix
{
	/// <summary>
	/// A draw of a present theme's draw table (its Config3): the item and amount the draw costs.
	/// </summary>
	public interface IThemePresentDrawConfig
	{
		int DrawItem { get; }

		int DrawNum { get; }
	}
}
