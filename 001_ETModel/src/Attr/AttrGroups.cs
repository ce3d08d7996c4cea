using System;
using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// Attributes by source: one group a source, under its attribute type (13 VIP, 27 the engine,
	/// 40 the engine talents, 50-52 the engram forge, ...).
	/// </summary>
	public class AttrGroups
	{
		public Dictionary<long, AttrGroup> Groups { get; } = new Dictionary<long, AttrGroup>();

		public AttrGroup GetGroup(long type, bool create)
		{
			if (!Groups.TryGetValue(type, out AttrGroup group) && create)
			{
				Groups.Add(type, group = new AttrGroup());
			}
			return group;
		}

		public void Clear(long type)
		{
			Groups.Remove(type);
		}

		/// <summary>
		/// Writes the group of a type anew.
		/// </summary>
		public void Refresh(long type, Action<AttrGroup> refresh)
		{
			Clear(type);
			refresh(GetGroup(type, true));
		}

		public void RefreshGroup(string key, Fix64 value, long type)
		{
			GetGroup(type, true).SetAttr(key, value);
		}
	}

	/// <summary>
	/// The attributes one source grants, by key (an attribute name prefixed with what it applies
	/// to: "HeroHp" to every hero, "WarriorHp" to the warriors).
	/// </summary>
	public class AttrGroup
	{
		public Dictionary<string, Fix64> Attrs { get; } = new Dictionary<string, Fix64>();

		private readonly Dictionary<(string, long), Fix64> m_Parts = new Dictionary<(string, long), Fix64>();

		public Fix64 Get(string key)
		{
			return Attrs.TryGetValue(key, out Fix64 value) ? value : 0;
		}

		public void SetAttr(string key, Fix64 value)
		{
			Attrs[key] = value;
		}

		public void SetAttr(string key, int value)
		{
			SetAttr(key, Fix64.New(value));
		}

		public void SetAttr(string key, float value)
		{
			SetAttr(key, Fix64.New(value));
		}

		public void AddAttr(string key, Fix64 value)
		{
			Attrs[key] = Get(key) + value;
		}

		public void AddAttr(string key, int value)
		{
			AddAttr(key, Fix64.New(value));
		}

		public void AddAttr(string key, float value)
		{
			AddAttr(key, Fix64.New(value));
		}

		/// <summary>
		/// Adds the part of a sub key to the attribute: a part given again replaces the one before.
		/// </summary>
		public void SetPart(string key, long subKey, Fix64 value)
		{
			m_Parts.TryGetValue((key, subKey), out Fix64 old);
			m_Parts[(key, subKey)] = value;
			AddAttr(key, value - old);
		}
	}
}
