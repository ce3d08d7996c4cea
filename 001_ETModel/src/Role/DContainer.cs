using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// A record of instances (items that each have their own fields), each kept under its key
	/// (RadixHelper.UID of its instance id, or its number for numbered records such as teams and
	/// themes). An instance's changes mark the role dirty like the record's own.
	/// </summary>
	public abstract class DContainer : IRoleObject
	{
		private Dictionary<string, IRoleObject> m_Items;

		protected DContainer(DDomain domain, DData db) : base(domain, db, true, true) { }

		protected override void OnCreated()
		{
			m_Items = new Dictionary<string, IRoleObject>();
			foreach (KeyValuePair<string, object> kv in DB)
			{
				if (kv.Value is DData data)
				{
					m_Items.Add(kv.Key, Create(kv.Key, data));
				}
			}
		}

		/// <summary>
		/// The instance over its fields.
		/// </summary>
		protected abstract IRoleObject Create(string uid, DData data);

		public IEnumerable<IRoleObject> Items => m_Items.Values;

		public bool Contains(string uid)
		{
			return m_Items.ContainsKey(uid);
		}

		/// <summary>
		/// Adds an instance with these fields under uid; answers it.
		/// </summary>
		public object New(string uid, DData data)
		{
			IRoleObject item = Create(uid, data);
			m_Items[uid] = item;
			Set(uid, data);
			return item;
		}

		protected IRoleObject GetItem(string uid)
		{
			return m_Items.GetValueOrDefault(uid);
		}

		public object Query(string uid)
		{
			return GetItem(uid);
		}

		public int Count => m_Items.Count;

		public void Clear()
		{
			m_Items.Keys.ToList().ForEach(Remove);
		}

		public void Remove(string uid)
		{
			if (m_Items.Remove(uid))
			{
				DB.Remove(uid);
				Changed();
			}
		}
	}
}
