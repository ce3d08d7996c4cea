using System;

namespace ETModel
{
	/// <summary>
	/// Runs when the systems are loaded again (a hot reload).
	/// </summary>
	public abstract class LoadSystem<T> : ILoadSystem
	{
		public Type Type() => typeof(T);

		public void Run(object self) => Load((T)self);

		public abstract void Load(T self);
	}
}
