using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A team of the role (Id: its number): its TeamType, and whether it wears an engram forge set
	/// of its own.
	/// </summary>
	public class RoleTeamConfig : IConfig
	{
		protected TeamType m_TeamType;
		public TeamType TeamType { get { Initialize(); return m_TeamType; } protected set { m_TeamType = value; } }
		protected bool m_EngramMutex;
		public bool EngramMutex { get { Initialize(); return m_EngramMutex; } protected set { m_EngramMutex = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			TeamType = (TeamType)QueryInt("TeamType");
			EngramMutex = QueryBoolean("EngramMutex");

			return base.Initialize();
		}
	}

	[Config(-1073741568)]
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
	}
}
