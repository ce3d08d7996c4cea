namespace ETModel
{
	/// <summary>The kinds of theme (ThemesConfig ThemeId).</summary>
	public static class ThemeConstants
	{
		public enum Type
		{
			ExerciseType = 60,
		}
	}

	/// <summary>The kinds of theme that draw (ThemesConfig ThemeId).</summary>
	public enum ThemeFuncType
	{
		WheelDraw = 61,
		ShapeDraw2 = 62,
		ThroneDraw = 63,
	}

	/// <summary>
	/// A theme (an event) of a role: its id and the times it runs between (0: unbounded).
	/// </summary>
	public class Theme
	{
		public Role Domain { get; set; }

		public int ID { get; set; }

		public long StartTime { get; set; }

		public long EndTime { get; set; }
	}
}
