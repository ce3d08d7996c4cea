namespace ETModel
{
	/// <summary>
	/// An entity of which one lives at a time, reached through Instance (null while there is none).
	/// </summary>
	public abstract class SingleEntity<T> : Component where T : SingleEntity<T>
	{
		public static T Instance { get; private set; }

		protected SingleEntity()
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
