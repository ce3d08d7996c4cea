namespace ETModel
{
	/// <summary>
	/// The display name of a zone (dist); kept in the Admin database.
	/// </summary>
	public class DistAlias
	{
		public int Id { get; set; }

		public string Name { get; set; }
	}
}
