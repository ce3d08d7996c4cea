/*
 * Declares the server table of engine piston rows, each carrying two integers, Piston and Diamond.
 * The category names the EnginePistonConfig data file and sets Instance after base.EndInit, while
 * each row loads both columns on its first getter call.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EnginePistonConfigCategory: ETModel.ACategory<EnginePistonConfig>
	{
		public static EnginePistonConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EnginePistonConfig);}}
		public override string ConfigFile { get { return "EnginePistonConfig";}}		

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EnginePistonConfig: ETModel.IConfig 
	{
		protected int m_Piston;

		public int Piston
		{
			get
			{
				Initialize();
				return m_Piston;
			}
			protected set
			{
				m_Piston = value;
			}
		}

		protected int m_Diamond;

		public int Diamond
		{
			get
			{
				Initialize();
				return m_Diamond;
			}
			protected set
			{
				m_Diamond = value;
			}
		}

		public EnginePistonConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Returns false for a row that is already initialized. Otherwise it stores both columns
		/// and returns base.Initialize's result.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			Piston = QueryInt("Piston");
			Diamond = QueryInt("Diamond");
			return base.Initialize();
		}
	}
}
