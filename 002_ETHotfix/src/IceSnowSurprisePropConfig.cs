using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A prize of the ice and snow surprise (Loops: its prop group; No: its number in the group, from
	/// 0): Num of ItemId a hit, drawn by Weight.
	/// </summary>
	public class IceSnowSurprisePropConfig : ThemeConfig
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

	[Config(-1073741568)]
	public class IceSnowSurprisePropConfigCategory : ThemeConfigCategory
	{
		public static IceSnowSurprisePropConfigCategory Instance;

		public override Type ConfigType => typeof(IceSnowSurprisePropConfig);
		public override string ConfigFile => "Theme/IceSnowSurprisePropConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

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
				weights[config.No] = ((IceSnowSurprisePropConfig)config).Weight;
			}
			return weights;
		}
	}
}
