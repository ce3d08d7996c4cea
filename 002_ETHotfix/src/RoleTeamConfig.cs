using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A team of the role (Id: its TeamType): whether it wears an engram forge set of its own.
	/// </summary>
	public class RoleTeamConfig : IConfig
	{
		protected bool m_EngramMutex;
		public bool EngramMutex { get { Initialize(); return m_EngramMutex; } protected set { m_EngramMutex = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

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
			return Get((int)teamType);
		}
	}
}
