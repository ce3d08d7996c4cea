/*
 * Indexes every week card row, once loading is done, by its BonusId1. This lets an item class id
 * lead straight to the card config for that item. ContainsItem and GetConfig both read that index.
 * EndInit publishes the category as the static Instance, so callers must wait until EndInit has
 * run before using it.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class ThemeWeekCardConfigCategory : ACategory<ThemeWeekCardConfig>
	{
		// 初始化的字典
		private Dictionary<int, ThemeWeekCardConfig> m_Cards;

		public static ThemeWeekCardConfigCategory Instance;
		
		protected override void OnInitialized()
		{
			base.OnInitialized();

			// 初始化
			m_Cards = new Dictionary<int, ThemeWeekCardConfig>();
			foreach (var config in dict.Values)
			{
				// Dictionary.Add throws an ArgumentException when two rows share a BonusId1, so
				// that value must be unique across the whole table.
				m_Cards.Add(config.BonusId1, config);
			}
		}
		
		/// <summary>
		/// 是否有道具
		/// </summary>
		/// <param name="classId"></param>
		/// <returns></returns>
		public bool ContainsItem(int classId)
		{
			// This returns false for any class id that is not some row's BonusId1.
			return m_Cards.ContainsKey(classId);
		}
		
		/// <summary>
		/// 通过道具配置直接获取周卡配置
		/// </summary>
		/// <returns></returns>
		public ThemeWeekCardConfig GetConfig(int classId)
		{
			return CollectionHelper.GetValue(m_Cards, classId);
		}
	
		public override Type ConfigType => typeof(ThemeWeekCardConfig);
		public override string ConfigFile => "Theme/ThemeWeekCardConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
