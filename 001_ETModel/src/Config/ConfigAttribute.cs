using System;

namespace ETModel
{
	/// <summary>
	/// Marks a config category; the loader loads it in a process whose AppType shares a bit with
	/// the flags.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ConfigAttribute : Attribute
	{
		public int Type { get; }

		public ConfigAttribute(int type)
		{
			Type = type;
		}

		public ConfigAttribute(AppType type) : this((int)type)
		{
		}
	}
}
