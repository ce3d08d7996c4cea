using System;

namespace ETModel
{
	/// <summary>
	/// One attribute entry on its way into a group: the group's type, the key, the value, and a sub
	/// key (0: none) naming the part of the attribute the entry sets.
	/// </summary>
	public class AttribCfg : IDisposable
	{
		public long AttribType { get; set; }

		/// <summary>Whether the change is one the role is told of.</summary>
		public bool IsEvent { get; set; }

		public long SubKey { get; set; }

		public Fix64 Value { get; set; }

		public string KeyStr { get; set; }

		public static AttribCfg Create()
		{
			return new AttribCfg();
		}

		public void Dispose()
		{
		}
	}
}
