using System;
using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// One row of a config table. The row keeps its cells (DB) and reads its fields on first use:
	/// each getter calls Initialize, which a row overrides to run its Query calls once. A row
	/// with m_HasBonus also reads the columns BonusType1/BonusId1/BonusNum1, 2, ... as rewards.
	/// </summary>
	public abstract class IConfig
	{
		protected bool m_Initialized;

		protected bool m_HasBonus;

		private List<BonusInfo> m_BonusInfos;

		public int Id { get; private set; }

		public DData DB { get; private set; }

		internal void Init(DData db)
		{
			DB = db;
			Id = db.QueryInt("Id");
		}

		public virtual bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
			m_Initialized = true;
			if (m_HasBonus)
			{
				m_BonusInfos = new List<BonusInfo>();
				for (int i = 1; DB.ContainsKey("BonusId" + i); i++)
				{
					int classId = QueryInt("BonusId" + i);
					if (classId <= 0)
					{
						continue;
					}
					ItemType type = DB.ContainsKey("BonusType" + i) ? QueryEnum<ItemType>("BonusType" + i) : ItemType.Material;
					m_BonusInfos.Add(new BonusInfo { Type = type, ClassId = classId, Amount = QueryInt("BonusNum" + i) });
				}
			}
			return true;
		}

		/// <summary>
		/// The rewards of the bonus columns; empty for a row without them.
		/// </summary>
		public List<BonusInfo> GetBonusInfos()
		{
			Initialize();
			return m_BonusInfos ?? new List<BonusInfo>();
		}

		public int QueryInt(string key) => DB.QueryInt(key);

		public string QueryString(string key) => DB.QueryString(key, "");

		public bool QueryBoolean(string key) => DB.QueryBoolean(key);

		public float QueryFloat(string key) => DB.QueryFloat(key);

		public Fix64 QueryFix64(string key) => DB.QueryFix64(key);

		/// <summary>
		/// A cell that names a member of the enum, or holds its number.
		/// </summary>
		public T QueryEnum<T>(string key) where T : struct, Enum
		{
			string text = DB.QueryString(key);
			return Enum.TryParse(text, true, out T value) ? value : default;
		}

		/// <summary>
		/// The values of one cell that joins them with commas; empty for an empty cell.
		/// </summary>
		public string[] QueryStringArrayS(string key)
		{
			return DB.QueryString(key, "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		}

		public int[] QueryIntArrayS(string key)
		{
			return QueryStringArrayS(key).Select(int.Parse).ToArray();
		}

		public Fix64[] QueryFix64ArrayS(string key)
		{
			return QueryStringArrayS(key).Select(s => Fix64.New(double.Parse(s, System.Globalization.CultureInfo.InvariantCulture))).ToArray();
		}
	}
}
