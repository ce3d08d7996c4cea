namespace ETModel
{
	public enum ItemType
	{
		None = 0,
		Material = 1,
		Emblem = 2,
		GachaTicket = 3,
		Equip = 4,
	}
}
