using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// One reward: so many of an item, and the magic type it is given with (see RewardList).
	/// </summary>
	public class BonusInfo
	{
		public ItemType Type { get; set; }

		public int ClassId { get; set; }

		public int Amount { get; set; }

		public int MagicType { get; set; }

		/// <summary>The rewards of pairs of class and amount; each its magic type of magics (null: 0).</summary>
		public static List<BonusInfo> Export(int[] pairs, int[] magics)
		{
			List<BonusInfo> infos = new List<BonusInfo>();
			for (int i = 0; i + 1 < pairs.Length; i += 2)
			{
				infos.Add(Build(pairs[i], pairs[i + 1], magics?[i / 2] ?? 0));
			}
			return infos;
		}

		/// <summary>A reward of a counted item (Material, as the bonus columns default to).</summary>
		public static BonusInfo Build(int classId, int amount, int magic = 0)
		{
			return new BonusInfo { Type = ItemType.Material, ClassId = classId, Amount = amount, MagicType = magic };
		}

		public BonusInfo Clone()
		{
			return new BonusInfo { Type = Type, ClassId = ClassId, Amount = Amount, MagicType = MagicType };
		}
	}

	/// <summary>
	/// Rewards gathered before they are given or mailed: the amounts of one item are added up.
	/// </summary>
	public class BonusInfos
	{
		private readonly List<BonusInfo> m_Infos = new List<BonusInfo>();

		public static BonusInfos Create()
		{
			return new BonusInfos();
		}

		public bool IsEmpty => m_Infos.Count == 0;

		public void Add(BonusInfo info)
		{
			BonusInfo same = m_Infos.Find(i => i.ClassId == info.ClassId && i.Type == info.Type);
			if (same != null)
			{
				same.Amount += info.Amount;
			}
			else
			{
				m_Infos.Add(info.Clone());
			}
		}

		public void Add(List<BonusInfo> infos)
		{
			infos?.ForEach(Add);
		}

		/// <summary>Adds so many of an item of the type.</summary>
		public void Add(ItemType type, int amount, int classId)
		{
			Add(new BonusInfo { Type = type, ClassId = classId, Amount = amount });
		}

		/// <summary>Adds so many of a counted item.</summary>
		public void AddToClass(int classId, int amount)
		{
			Add(BonusInfo.Build(classId, amount));
		}

		public BonusInfo[] ToArray()
		{
			return m_Infos.ToArray();
		}

		public List<BonusInfo> Export()
		{
			return new List<BonusInfo>(m_Infos);
		}
	}
}
