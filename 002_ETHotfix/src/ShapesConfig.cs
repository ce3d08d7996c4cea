/*
 * Loads the ark lab shapes table, each row's Quality read lazily, and publishes the category as
 * Instance once EndInit has run.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A shape of the ark lab: its quality.
	/// </summary>
	public class ShapesConfig : IConfig
	{
		protected int m_Quality;
		public int Quality { get { Initialize(); return m_Quality; } protected set { m_Quality = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Quality = QueryInt("Quality");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ShapesConfigCategory : ACategory<ShapesConfig>
	{
		public static ShapesConfigCategory Instance;

		public override Type ConfigType => typeof(ShapesConfig);
		public override string ConfigFile => "Shape/ShapesConfig";

		public override void EndInit()
		{
			// Instance is set only after base.EndInit, so code reading it earlier sees whatever it
			// held before.
			base.EndInit();
			Instance = this;
		}
	}
}
