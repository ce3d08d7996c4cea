using System;

namespace ETModel
{
	/// <summary>
	/// A part of the server; its systems ([ObjectSystem]) run on it while it lives.
	/// </summary>
	public abstract class Component : IDisposable
	{
		public long InstanceId { get; private set; }

		public Component Parent { get; set; }

		public bool IsDisposed => InstanceId == 0;

		protected Component()
		{
			InstanceId = IdGenerater.GenerateId();
		}

		public virtual void Dispose()
		{
			if (IsDisposed)
			{
				return;
			}
			Game.EventSystem.Remove(this);
			InstanceId = 0;
			OnDisposed();
		}

		protected virtual void OnDisposed()
		{
		}
	}
}
