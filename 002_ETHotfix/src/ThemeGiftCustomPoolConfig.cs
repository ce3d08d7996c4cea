using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A reward a role may pick for a custom gift's slot (Id: the pool entry): the slot type it
	/// fits (Type, a gift entry's Custom value), the player level and function it needs
	/// (LevelLimit, UnlockKind; 0: none) and its bonus.
	/// </summary>
	public class ThemeGiftCustomPoolConfig : IConfig
	{
		protected int m_Type;
		public int Type { get { Initialize(); return m_Type; } protected set { m_Type = value; } }
		protected int m_LevelLimit;
		public int LevelLimit { get { Initialize(); return m_LevelLimit; } protected set { m_LevelLimit = value; } }
		protected int m_UnlockKind;
		public int UnlockKind { get { Initialize(); return m_UnlockKind; } protected set { m_UnlockKind = value; } }

		public ThemeGiftCustomPoolConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Type = QueryInt("Type");
			LevelLimit = QueryInt("LevelLimit");
			UnlockKind = QueryInt("UnlockKind");

			return base.Initialize();
		}

		/// <summary>The entry's reward, or null.</summary>
		public BonusInfo GetFirstBonus()
		{
			return GetBonusInfos().FirstOrDefault();
		}
	}

	[Config(AppType.Server)]
	public class ThemeGiftCustomPoolConfigCategory : ACategory<ThemeGiftCustomPoolConfig>
	{
		public static ThemeGiftCustomPoolConfigCategory Instance;

		public override Type ConfigType => typeof(ThemeGiftCustomPoolConfig);
		public override string ConfigFile => "Theme/ThemeGiftCustomPoolConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
