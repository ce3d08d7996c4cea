namespace ETModel
{
	/// <summary>
	/// The monitor's side of the admin operations (AdminServerSystem sends them to the servers).
	/// </summary>
	public class AdminServerComponent : SingleComponent<AdminServerComponent>
	{
	}
}
