namespace ETModel
{
	/// <summary>
	/// The game server's mail: MailComponentSystem.Post keeps each mail in the Role database (RoleMail).
	/// </summary>
	public class MailComponent : SingleComponent<MailComponent>
	{
	}
}
