/*
 * Stores each zodiac slot's kind, read from its Type column, with a server category that publishes
 * itself as Instance after load.
 */
using System;
using ETModel;

namespace ETHotfix
{
	public enum ZodiacType
	{
		Passive = 1,
		SkillStar = 2,
	}

	/// <summary>
	/// A zodiac (Id: its star slot): its kind.
	/// </summary>
	public class ZodiacConfig : IConfig
	{
		protected ZodiacType m_Type;
		public ZodiacType Type { get { Initialize(); return m_Type; } protected set { m_Type = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			// The cast keeps any integer unchanged, so values other than 1 and 2 give an unnamed
			// ZodiacType.
			Type = (ZodiacType)QueryInt("Type");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ZodiacConfigCategory : ACategory<ZodiacConfig>
	{
		public static ZodiacConfigCategory Instance;

		public override Type ConfigType => typeof(ZodiacConfig);
		public override string ConfigFile => "Zodiac/ZodiacConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
