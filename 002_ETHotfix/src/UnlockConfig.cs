using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A function (Id: its UnlockType number) and the role level it opens at.
	/// </summary>
	public class UnlockConfig : IConfig
	{
		protected int m_Level;
		public int Level { get { Initialize(); return m_Level; } protected set { m_Level = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Level = QueryInt("Level");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class UnlockConfigCategory : ACategory<UnlockConfig>
	{
		public static UnlockConfigCategory Instance;

		public override Type ConfigType => typeof(UnlockConfig);
		public override string ConfigFile => "Unlock/UnlockConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	/// <summary>
	/// Whether a role has a function open: a function with no UnlockConfig row is always open.
	/// </summary>
	public static class UnlockSystem
	{
		public static bool IsUnlock(this Role role, int function)
		{
			return role.Profile.Level >= (UnlockConfigCategory.Instance?.Get(function)?.Level ?? 0);
		}

		public static bool IsUnlock(this Player player, int function)
		{
			return player.Role.IsUnlock(function);
		}

		public static bool IsUnlock(this Player player, UnlockType function)
		{
			return player.Role.IsUnlock((int)function);
		}

		public static bool IsUnlock(this Player player, UnlockConstants.UnlockType function)
		{
			return player.Role.IsUnlock((int)function);
		}
	}
}
