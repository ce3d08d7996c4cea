namespace ETModel
{
	/// <summary>
	/// A component of which one lives at a time, reached through Instance.
	/// </summary>
	public abstract class SingleComponent<T> : Component where T : SingleComponent<T>
	{
		public static T Instance { get; private set; }

		protected SingleComponent()
		{
			Instance = (T)this;
		}

		protected override void OnDisposed()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnDisposed();
		}
	}
}
