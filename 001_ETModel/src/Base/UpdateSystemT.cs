using System;

namespace ETModel
{
	/// <summary>
	/// Runs once a frame of the main loop.
	/// </summary>
	public abstract class UpdateSystem<T> : IUpdateSystem
	{
		public Type Type() => typeof(T);

		public void Run(object self) => Update((T)self);

		public abstract void Update(T self);
	}
}
