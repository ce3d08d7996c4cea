/*
 * Groups throne level rows by Quality, keeping iteration order within each group. It answers
 * one-based level lookups by quality, or by throne id through ThroneConfigCategory, and reports
 * the number of rows in a quality as its maximum level. EndInit publishes the static Instance.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class ThroneLevelConfigCategory : ACategory<ThroneLevelConfig>
	{
		// 等级配置
		private Dictionary<int, List<ThroneLevelConfig>> m_LevelCfgs;
		
		public static ThroneLevelConfigCategory Instance;
		
		protected override void OnInitialized()
		{
			base.OnInitialized();
			
			// 初始化
			m_LevelCfgs = new Dictionary<int, List<ThroneLevelConfig>>();
			// A row's position in its list is set by this iteration order, and lookups depend on
			// that position.
			dict.Foreach(key =>
				         {
					         var cfg = dict[key];
					         if (!m_LevelCfgs.ContainsKey(cfg.Quality))
					         {
						         m_LevelCfgs.Add(cfg.Quality, new List<ThroneLevelConfig>());
					         }
					         m_LevelCfgs[cfg.Quality].Add(cfg);
				         });
		}
		
		/// <summary>
		/// 获取等级配置
		/// </summary>
		/// <param name="quality"></param>
		/// <param name="level"></param>
		/// <returns></returns>
		public ThroneLevelConfig GetConfig(int quality, int level)
		{
			if (m_LevelCfgs.TryGetValue(quality, out var levelCfgs))
			{
				// Levels are one-based. With 5 rows, level 5 gives index 4 and level 6 gives null.
				// Level 0 or a negative level reaches index -1 and throws.
				if (levelCfgs.Count < level)
					return null;
				return levelCfgs[level - 1];
			}
			return null;
		}

		public ThroneLevelConfig GetConfigByThrone(int throne, int level)
		{
			var tCfg = ThroneConfigCategory.Instance.Get(throne);
			// This uses the throne's Quality column and then follows the same one-based rules as
			// GetConfig.
			if (m_LevelCfgs.TryGetValue(tCfg.Quality, out var levelCfgs))
			{
				if (levelCfgs.Count < level)
					return null;
				return levelCfgs[level - 1];
			}
			return null;
		}

		public int GetMaxLevel(int quality)
		{
			if (m_LevelCfgs.TryGetValue(quality, out var levelCfgs))
			{
				// An unknown quality gives 0.
				return levelCfgs.Count;
			}
			return 0;
		}

		public override Type ConfigType => typeof(ThroneLevelConfig);
		public override string ConfigFile => "Throne/ThroneLevelConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
