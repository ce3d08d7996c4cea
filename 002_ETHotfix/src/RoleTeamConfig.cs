using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A team of the role (Id: its number): its TeamType (a member's name or number), whether it
	/// wears an engram forge set of its own, and for a theme's team the theme (ThemeId) and
	/// whether the theme makes it when it opens (Create).
	/// </summary>
	public class RoleTeamConfig : IConfig
	{
		protected TeamType m_TeamType;
		public TeamType TeamType { get { Initialize(); return m_TeamType; } protected set { m_TeamType = value; } }
		protected bool m_EngramMutex;
		public bool EngramMutex { get { Initialize(); return m_EngramMutex; } protected set { m_EngramMutex = value; } }
		protected int m_ThemeId;
		public int ThemeId { get { Initialize(); return m_ThemeId; } protected set { m_ThemeId = value; } }
		protected bool m_Create;
		public bool Create { get { Initialize(); return m_Create; } protected set { m_Create = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			TeamType = QueryEnum<TeamType>("TeamType");
			EngramMutex = QueryBoolean("EngramMutex");
			ThemeId = QueryInt("ThemeId");
			Create = QueryBoolean("Create");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class RoleTeamConfigCategory : ACategory<RoleTeamConfig>
	{
		public static RoleTeamConfigCategory Instance;

		public override Type ConfigType => typeof(RoleTeamConfig);
		public override string ConfigFile => "Team/RoleTeamConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		public RoleTeamConfig GetConfig(TeamType teamType)
		{
			return Values.FirstOrDefault(config => config.TeamType == teamType);
		}

		public RoleTeamConfig GetConfig(int teamNo)
		{
			return Get(teamNo);
		}

		/// <summary>
		/// The teams of a theme; with create, only those it makes when it opens, else every team
		/// of it (dropped when it closes).
		/// </summary>
		public List<RoleTeamConfig> GetConfigsByTheme(int themeId, bool create = true)
		{
			return Values.Where(config => config.ThemeId == themeId && (!create || config.Create)).ToList();
		}
	}

	/// <summary>
	/// Team numbers and their TeamTypes (RoleTeamConfig).
	/// </summary>
	public static class TeamConfig
	{
		/// <summary>The type of a team number; None when there is no such team.</summary>
		public static TeamType GetTeamType(int teamNo)
		{
			return RoleTeamConfigCategory.Instance.GetConfig(teamNo)?.TeamType ?? TeamType.None;
		}

		/// <summary>The number of the team of a type; 0 when there is none.</summary>
		public static int GetTeam(TeamType teamType)
		{
			return RoleTeamConfigCategory.Instance.GetConfig(teamType)?.Id ?? 0;
		}
	}
}
