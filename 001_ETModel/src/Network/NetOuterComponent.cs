namespace ETModel
{
	/// <summary>
	/// The clients' network, on the outer address of StartConfig.
	/// </summary>
	public class NetOuterComponent : NetworkComponent
	{
	}
}
