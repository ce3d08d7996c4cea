namespace ETModel
{
	/// <summary>
	/// Something a role owns, which knows its role.
	/// </summary>
	public interface IRoleEntity
	{
		Role Domain { get; }
	}
}
