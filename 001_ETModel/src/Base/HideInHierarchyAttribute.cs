using System;

namespace ETModel
{
	/// <summary>
	/// An editor hint; the server ignores it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HideInHierarchyAttribute : Attribute
	{
	}
}
