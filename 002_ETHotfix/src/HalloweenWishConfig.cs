using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A wish of the Halloween wish theme (Id and No: its number): its loop variant, condition and
	/// bonus, and whether it stays locked until the role selects it (HasLock).
	/// </summary>
	public class HalloweenWishConfig : ThemeConfig
	{
		protected int m_Loops;
		public override int Loops { get { Initialize(); return m_Loops; } protected set { m_Loops = value; } }
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_Cond;
		public override int Cond { get { Initialize(); return m_Cond; } protected set { m_Cond = value; } }
		protected bool m_HasLock;
		public bool HasLock { get { Initialize(); return m_HasLock; } protected set { m_HasLock = value; } }

		public HalloweenWishConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Loops = QueryInt("Loops");
			No = QueryInt("No");
			Cond = QueryInt("Cond");
			HasLock = QueryBoolean("HasLock");

			return base.Initialize();
		}
	}

	[Config(-1073741568)]
	public class HalloweenWishConfigCategory : ThemeConfigCategory
	{
		public static HalloweenWishConfigCategory Instance;

		public override Type ConfigType => typeof(HalloweenWishConfig);
		public override string ConfigFile => "Theme/HalloweenWishConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
