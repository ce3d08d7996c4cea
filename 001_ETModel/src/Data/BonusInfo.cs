using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// One reward: so many of an item.
	/// </summary>
	public class BonusInfo
	{
		public ItemType Type { get; set; }

		public int ClassId { get; set; }

		public int Amount { get; set; }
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
				m_Infos.Add(new BonusInfo { Type = info.Type, ClassId = info.ClassId, Amount = info.Amount });
			}
		}

		public void Add(List<BonusInfo> infos)
		{
			infos?.ForEach(Add);
		}

		public List<BonusInfo> Export()
		{
			return new List<BonusInfo>(m_Infos);
		}
	}
}
