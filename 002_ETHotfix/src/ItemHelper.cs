using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// What the item table tells of items. Created on the game server at its start.
	/// </summary>
	public class ItemHelper : SingleComponent<ItemHelper>
	{
		public string GetItemName(int classId)
		{
			return ItemConfigCategory.Instance?.Get(classId)?.Name ?? classId.ToString();
		}
	}
}
