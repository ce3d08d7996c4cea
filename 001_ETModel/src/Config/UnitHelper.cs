namespace ETModel
{
	/// <summary>
	/// Unit names for logs: the top name is the unit's name, the full name adds its id.
	/// </summary>
	public class UnitHelper : SingleComponent<UnitHelper>
	{
		public string GetUnitTopName(int unitId)
		{
			return UnitConfigCategory.Instance?.TryGet(unitId)?.Name ?? unitId.ToString();
		}

		public string GetUnitFullName(int unitId)
		{
			return $"{GetUnitTopName(unitId)}[{unitId}]";
		}
	}
}
