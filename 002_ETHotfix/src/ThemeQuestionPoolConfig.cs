using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A question of a quiz theme (Id: the question; ThemeId: the theme that asks it) and its right
	/// answer (Answer, 1-4: which of the four options).
	/// </summary>
	public class ThemeQuestionPoolConfig : IConfig
	{
		protected int m_ThemeId;
		public int ThemeId { get { Initialize(); return m_ThemeId; } protected set { m_ThemeId = value; } }
		protected int m_Answer;
		public int Answer { get { Initialize(); return m_Answer; } protected set { m_Answer = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ThemeId = QueryInt("ThemeId");
			Answer = QueryInt("Answer");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ThemeQuestionPoolConfigCategory : ACategory<ThemeQuestionPoolConfig>
	{
		public static ThemeQuestionPoolConfigCategory Instance;

		private Dictionary<int, List<int>> m_Themes = new Dictionary<int, List<int>>();

		public override Type ConfigType => typeof(ThemeQuestionPoolConfig);
		public override string ConfigFile => "Theme/ThemeQuestionPoolConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		protected override void OnInitialized()
		{
			m_Themes = Values.GroupBy(c => c.ThemeId).ToDictionary(g => g.Key, g => g.Select(c => c.Id).ToList());
		}

		/// <summary>How many questions the theme asks, the slots a run's questions fill.</summary>
		public int GetMaxIndex(int themeId)
		{
			return m_Themes.GetValueOrDefault(themeId)?.Count ?? 0;
		}

		/// <summary>The theme's question of the id, or null.</summary>
		public ThemeQuestionPoolConfig GetConfig(int themeId, int id)
		{
			ThemeQuestionPoolConfig config = Get(id);
			return config?.ThemeId == themeId ? config : null;
		}

		/// <summary>The theme's questions, a new list the caller may reorder.</summary>
		public List<int> GetGroupKeys(int themeId)
		{
			return new List<int>(m_Themes.GetValueOrDefault(themeId) ?? new List<int>());
		}
	}
}
