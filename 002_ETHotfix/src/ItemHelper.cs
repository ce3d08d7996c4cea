using System.Linq;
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

		/// <summary>The item of the unit's pieces (kind UnitPiece, ChildType the unit), or 0.</summary>
		public int GetUnitPieceID(int unitId)
		{
			return ItemConfigCategory.Instance.Values.FirstOrDefault(c => c.ItemType == ItemType.UnitPiece && c.ChildType == unitId)?.Id ?? 0;
		}
	}
}
