using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Gives the role items by their kind: an engram forge item becomes instances (the first with
	/// the seed as its id), an emblem goes to its stack (EmblemEnsExtension.AddEmblem), equipment
	/// becomes pieces (EquipEnsExtension.AddEquip), any other
	/// item is counted in the bag. The grant is logged.
	/// </summary>
	public static class BonusSystem
	{
		public static void GiveBonus(this Role role, int classId, int amount, string from, int magicType = 0, long seed = 0)
		{
			if (EngramForgeItemConfigCategory.Instance?.Get(classId) != null)
			{
				role.AddEngramForge(seed, classId, amount, from, magicType);
				return;
			}
			if (EmblemConfigCategory.Instance?.Get(classId) != null)
			{
				role.AddEmblem(seed, classId, amount);
			}
			else if (ItemConfigCategory.Instance?.Get(classId)?.ItemType == ItemType.Equip)
			{
				role.AddEquip(seed, classId, amount);
			}
			else
			{
				role.Bag.Add(classId, amount);
			}
			if (magicType != 1)
			{
				role.Rewards.Add(0, classId, amount, magicType);
			}
			LogUtil.LogItem(role, classId, 1, amount, from);
		}

		public static void GiveBonus(this Role role, List<BonusInfo> infos, string from, int magicType = 0)
		{
			infos.ForEach(info => role.GiveBonus(info.ClassId, info.Amount, from, magicType));
		}

		public static void GiveBonus(this Player player, ItemType type, int classId, int amount, string from)
		{
			player.Role.GiveBonus(classId, amount, from);
		}

		public static void GiveBonus(this Player player, int classId, int amount, string from, int magicType = 0, long seed = 0)
		{
			player.Role.GiveBonus(classId, amount, from, magicType, seed);
		}
	}
}
