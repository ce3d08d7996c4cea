using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The recruit kinds; the number keys the draw tables. None is the time recruit.
	/// </summary>
	public enum DrawType
	{
		None = 0,
		Normal = 1,
		Race = 2,
		Friend = 3,
		Score = 4,
		Theme = 5,
	}

	/// <summary>The keys of theme command arguments.</summary>
	public enum ThemeProp
	{
		day,
	}

	/// <summary>What a draw announces to the server.</summary>
	public enum HornType
	{
		None = 0,
		DrawPurple = 1,
		ThemeWheelDraw = 2,
	}

	/// <summary>
	/// The pity state of a draw: each counter (draws since its last hit) with its guard (the
	/// draw it forces a hit at; 0: none), the special card (a theme hero id) and the best quality
	/// a slot may give. PreDraw moves the counters; the caller keeps them between draws.
	/// </summary>
	public struct DrawParam
	{
		public int NormalTimes;
		public int NormalGuard;
		public int SpecialTimes;
		public int SpecialGuard;
		public int SpecialCard;
		public int MaxQuality;
		public bool AccuPurple;
		public int DimmingTimes;
		public int DimmingGuard;
		public int OrangeSSSTimes;
		public int OrangeSSSGuard;
		/// <summary>A percent chance of an SSS on each slot until the next SSS.</summary>
		public int OrangeSSSProps;
		public int OrangeSSTimes;
		public int OrangeSSGuard;
		/// <summary>The ten-draw whose slots in TaskSpecialIndexArr are all orange.</summary>
		public bool TaskSpecialTenDraw;
		public int[] TaskSpecialIndexArr;
		public int Race;
		public HornType Horn;
		public bool Broadcast;

		public DrawParam(int normalTimes, int normalGuard, int specialTimes = 0, int specialGuard = 0, int specialCard = 0)
		{
			this = default;
			NormalTimes = normalTimes;
			NormalGuard = normalGuard;
			SpecialTimes = specialTimes;
			SpecialGuard = specialGuard;
			SpecialCard = specialCard;
			MaxQuality = (int)Quality.Orange;
		}

		/// <summary>The race drawn from, and what the draw announces.</summary>
		public void SetExtra(int race, HornType horn, bool broadcast)
		{
			Race = race;
			Horn = horn;
			Broadcast = broadcast;
		}
	}

	/// <summary>
	/// Which slot (1-based; 0: none) each guard filled in a pre-drawn ten.
	/// </summary>
	public struct DrawResult
	{
		public int GuardNormal;
		public int GuardSpecial;
		public int Dimming;
		public int OrangeSSS;
		public int OrangeSS;
	}
}
