/*
 * Loads the shape fetter table and publishes it as Instance after EndInit; each row's Shapes array
 * is read on first access.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A shape fetter (an atlas entry): the ShapesConfig ids it binds.
	/// </summary>
	public class ShapeFetterConfig : IConfig
	{
		protected int[] m_Shapes;
		public int[] Shapes { get { Initialize(); return m_Shapes; } protected set { m_Shapes = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			// The getter calls Initialize, whose m_Initialized check makes later reads skip
			// parsing this column.
			Shapes = QueryIntArrayS("Shapes");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class ShapeFetterConfigCategory : ACategory<ShapeFetterConfig>
	{
		public static ShapeFetterConfigCategory Instance;

		public override Type ConfigType => typeof(ShapeFetterConfig);
		public override string ConfigFile => "Shape/ShapeFetterConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
