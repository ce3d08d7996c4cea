using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Whether an item (its id) is open to the players.
	/// </summary>
	public class ItemOpenConfig : IConfig
	{
		protected bool m_Open;
		public bool Open { get {Initialize(); return m_Open;} protected set { m_Open = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Open = QueryBoolean("Open");

			return base.Initialize();
		}
	}
}
