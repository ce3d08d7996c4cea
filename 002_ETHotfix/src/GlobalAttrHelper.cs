using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Writes attribute entries into their groups, and answers the rules the attribute sources
	/// share. Created on the game server at its start.
	/// </summary>
	public class GlobalAttrHelper : SingleComponent<GlobalAttrHelper>
	{
		/// <summary>
		/// Adds the entry's value to its key in the group of its type; an entry with a sub key
		/// replaces the part it set before.
		/// </summary>
		public void Invoke(AttrGroups groups, AttribCfg cfg)
		{
			AttrGroup group = groups.GetGroup(cfg.AttribType, true);
			if (cfg.SubKey == 0)
			{
				group.AddAttr(cfg.KeyStr, cfg.Value);
			}
			else
			{
				group.SetPart(cfg.KeyStr, cfg.SubKey, cfg.Value);
			}
		}

		/// <summary>
		/// The same for a unit in battle: its attribute of the type, the part of the sub key.
		/// </summary>
		public void Invoke(BattleData battleData, string attr, long attribType, Fix64 value, long subKey)
		{
			using (AttribCfg cfg = AttribCfg.Create())
			{
				cfg.AttribType = attribType;
				cfg.KeyStr = attr;
				cfg.Value = value;
				cfg.SubKey = subKey;
				Invoke(battleData.Attrs, cfg);
			}
		}

		/// <summary>
		/// How many times the requirement is met, up to limit. Without a counter nothing is
		/// counted, so the answer is 0.
		/// </summary>
		public int GetMultiply(GlobalAttrRequire cond, int require, int limit)
		{
			return GetMultiply(cond, require, limit, c => 0);
		}

		/// <summary>
		/// How many times require fits into what count answers for the condition, up to limit.
		/// </summary>
		public int GetMultiply(GlobalAttrRequire cond, int require, int limit, Func<GlobalAttrRequire, int> count)
		{
			if (cond == null || require <= 0)
			{
				return 0;
			}
			return Math.Min(count(cond) / require, limit);
		}

		/// <summary>
		/// Whether an attribute holds whole numbers; the percentages (names ending in "Percent")
		/// are kept as fractions.
		/// </summary>
		public bool GetAttrIsInt(string attr)
		{
			return !attr.EndsWith("Percent");
		}
	}
}
