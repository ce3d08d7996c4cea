using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An entry of a spring appointment theme: its loop variant, number (the group of its tasks),
	/// condition and bonus, and the progress its tasks start with when the run opens on each day
	/// after the start (AddProg, index 0 the first day).
	/// </summary>
	public class SpringAppointmentConfig : ThemeConfig
	{
		protected int m_Loops;
		public override int Loops { get { Initialize(); return m_Loops; } protected set { m_Loops = value; } }
		protected int m_No;
		public override int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected int m_Cond;
		public override int Cond { get { Initialize(); return m_Cond; } protected set { m_Cond = value; } }
		protected int[] m_AddProg;
		public int[] AddProg { get { Initialize(); return m_AddProg; } protected set { m_AddProg = value; } }

		public SpringAppointmentConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Loops = QueryInt("Loops");
			No = QueryInt("No");
			Cond = QueryInt("Cond");
			AddProg = QueryIntArrayS("AddProg");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class SpringAppointmentConfigCategory : ThemeConfigCategory
	{
		public static SpringAppointmentConfigCategory Instance;

		public override Type ConfigType => typeof(SpringAppointmentConfig);
		public override string ConfigFile => "Theme/SpringAppointmentConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
