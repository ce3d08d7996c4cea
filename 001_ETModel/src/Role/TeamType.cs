namespace ETModel
{
	/// <summary>
	/// A role's teams. The numbers are saved as keys (EngramForgeInfo), so they must not change.
	/// </summary>
	public enum TeamType
	{
		None = 0,
		Main = 1,
		/// <summary>The team a client means when it names none.</summary>
		CURRENTTEAM = Main,
	}
}
