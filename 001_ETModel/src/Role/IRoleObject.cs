using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// One record of a role's saved document: its fields live in DB, which the owner keeps
	/// under DataKey, and a change marks the owner dirty so the document is saved again.
	/// </summary>
	public abstract class IRoleObject
	{
		private readonly DDomain m_Domain;
		private readonly bool m_Track;

		/// <summary>
		/// The record's own fields; the packers keep their words here as well.
		/// </summary>
		public DData DB { get; private set; }

		/// <summary>
		/// The key of this record in the owner's document.
		/// </summary>
		public abstract string DataKey { get; }

		/// <summary>
		/// The owning role; null for a detached record.
		/// </summary>
		public Role Domain
		{
			get { return m_Domain as Role; }
		}

		/// <summary>
		/// attach: store db in the domain's document under DataKey, so it is saved with it.
		/// track: every Set* call marks the domain dirty.
		/// </summary>
		protected IRoleObject(DDomain domain, DData db, bool attach, bool track)
		{
			m_Domain = domain;
			m_Track = track;
			DB = db ?? new DData();
			if (attach && domain != null)
			{
				domain.DB.SetData(DataKey, DB);
			}
			OnCreated();
		}

		/// <summary>
		/// Runs once at the end of the constructor, when DB is in place.
		/// </summary>
		protected virtual void OnCreated()
		{
		}

		protected void Changed()
		{
			if (m_Track && m_Domain != null)
			{
				m_Domain.SetDirty();
			}
		}

		public int GetInt(string key, int def = 0)
		{
			return DB.QueryInt(key, def);
		}

		public void SetInt(string key, int value)
		{
			DB.SetInt(key, value);
			Changed();
		}

		public long GetLong(string key, long def)
		{
			return DB.QueryLong(key, def);
		}

		public void SetLong(string key, long value)
		{
			DB.SetLong(key, value);
			Changed();
		}

		public bool GetBoolean(string key, bool def = false)
		{
			return DB.QueryBoolean(key, def);
		}

		public void SetBoolean(string key, bool value)
		{
			DB.SetBoolean(key, value);
			Changed();
		}

		public string GetString(string key, string def)
		{
			return DB.QueryString(key, def);
		}

		public void SetString(string key, string value)
		{
			DB.SetString(key, value);
			Changed();
		}

		/// <summary>
		/// The stored bag itself, or null when absent; after changing it in place, SetData it
		/// again so the change is saved.
		/// </summary>
		public DData GetData(string key)
		{
			return DB.QueryData(key);
		}

		public void SetData(string key, DData value)
		{
			DB.SetData(key, value);
			Changed();
		}

		/// <summary>
		/// A fresh copy each time, or null when absent; write changes back with Set.
		/// </summary>
		public List<string> GetStringList(string key)
		{
			List<string> list = DB.QueryList<string>(key);
			return list == null ? null : new List<string>(list);
		}

		/// <summary>
		/// A fresh copy each time, or null when absent; write changes back with Set.
		/// </summary>
		public List<int> GetIntList(string key)
		{
			return DB.QueryIntList(key);
		}

		public void Set(string key, object value)
		{
			DB.Set(key, value);
			Changed();
		}
	}
}
