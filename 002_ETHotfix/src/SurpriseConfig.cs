using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A surprise of a surprise theme: playing the game of a function (UnlockKind) hits it with Rate
	/// percent each time, and a hit draws a prize of the prop group No (the theme's Config2 table).
	/// </summary>
	public class SurpriseConfig : ThemeConfig
	{
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_UnlockKind;
		public int UnlockKind { get { Initialize(); return m_UnlockKind; } protected set { m_UnlockKind = value; } }
		protected int m_Rate;
		public int Rate { get { Initialize(); return m_Rate; } protected set { m_Rate = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			No = QueryInt("No");
			UnlockKind = QueryInt("UnlockKind");
			Rate = QueryInt("Rate");

			return base.Initialize();
		}
	}

	/// <summary>A surprise theme's table of surprises.</summary>
	public abstract class SurpriseConfigCategory : ThemeConfigCategory
	{
		public override Type ConfigType => typeof(SurpriseConfig);

		/// <summary>The surprise of a function's game, or null.</summary>
		public SurpriseConfig GetGameConfig(int unlockKind)
		{
			return Values.Cast<SurpriseConfig>().FirstOrDefault(c => c.UnlockKind == unlockKind);
		}
	}

	[Config(AppType.Server)]
	public class IceSnowSurpriseConfigCategory : SurpriseConfigCategory
	{
		public override string ConfigFile => "Theme/IceSnowSurpriseConfig";
	}

	[Config(AppType.Server)]
	public class SpringOutingSurpriseConfigCategory : SurpriseConfigCategory
	{
		public override string ConfigFile => "Theme/SpringOutingSurpriseConfig";
	}

	/// <summary>
	/// A prize of a surprise theme (Loops: its prop group; No: its number in the group, from 0):
	/// Num of ItemId a hit, drawn by Weight.
	/// </summary>
	public class SurprisePropConfig : ThemeConfig
	{
		protected int m_Loops;
		public override int Loops { get { Initialize(); return m_Loops; } protected set { m_Loops = value; } }
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_Weight;
		public int Weight { get { Initialize(); return m_Weight; } protected set { m_Weight = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Loops = QueryInt("Loops");
			No = QueryInt("No");
			Weight = QueryInt("Weight");

			return base.Initialize();
		}
	}

	/// <summary>A surprise theme's table of prizes.</summary>
	public abstract class SurprisePropConfigCategory : ThemeConfigCategory
	{
		public override Type ConfigType => typeof(SurprisePropConfig);

		/// <summary>
		/// The weights of a group's prizes, index i the prize numbered i (GetConfigs(no) key), 0
		/// for a missing number.
		/// </summary>
		public List<int> GetWeights(int no)
		{
			Dictionary<int, ThemeConfig> configs = GetConfigs(no);
			List<int> weights = Enumerable.Repeat(0, configs.Count == 0 ? 0 : configs.Keys.Max() + 1).ToList();
			foreach (ThemeConfig config in configs.Values)
			{
				weights[config.No] = ((SurprisePropConfig)config).Weight;
			}
			return weights;
		}
	}

	[Config(AppType.Server)]
	public class IceSnowSurprisePropConfigCategory : SurprisePropConfigCategory
	{
		public override string ConfigFile => "Theme/IceSnowSurprisePropConfig";
	}

	[Config(AppType.Server)]
	public class SpringOutingSurprisePropConfigCategory : SurprisePropConfigCategory
	{
		public override string ConfigFile => "Theme/SpringOutingSurprisePropConfig";
	}
}
