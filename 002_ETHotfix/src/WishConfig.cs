using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A wish of a wish theme (Id and No: its number): its loop variant, condition and bonus, and
	/// whether it stays locked until the role selects it (HasLock). Each wish theme has its own
	/// row class and table.
	/// </summary>
	public abstract class WishConfig : ThemeConfig
	{
		protected int m_Loops;
		public override int Loops { get { Initialize(); return m_Loops; } protected set { m_Loops = value; } }
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_Cond;
		public override int Cond { get { Initialize(); return m_Cond; } protected set { m_Cond = value; } }
		protected bool m_HasLock;
		public bool HasLock { get { Initialize(); return m_HasLock; } protected set { m_HasLock = value; } }

		protected WishConfig()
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

	public class IceSnowWishConfig : WishConfig
	{
	}

	public class HalloweenWishConfig : WishConfig
	{
	}

	public class SpringOutingWishConfig : WishConfig
	{
	}

	[Config(AppType.Server)]
	public class IceSnowWishConfigCategory : ThemeConfigCategory
	{
		public override Type ConfigType => typeof(IceSnowWishConfig);
		public override string ConfigFile => "Theme/IceSnowWishConfig";
	}

	[Config(AppType.Server)]
	public class HalloweenWishConfigCategory : ThemeConfigCategory
	{
		public override Type ConfigType => typeof(HalloweenWishConfig);
		public override string ConfigFile => "Theme/HalloweenWishConfig";
	}

	[Config(AppType.Server)]
	public class SpringOutingWishConfigCategory : ThemeConfigCategory
	{
		public override Type ConfigType => typeof(SpringOutingWishConfig);
		public override string ConfigFile => "Theme/SpringOutingWishConfig";
	}
}
