/*
 * Reads the collectibles from Collection/CollectionConfig. Each CollectionConfig copies its
 * quality, disable flag and two attribute id arrays into fields on its first property read. The
 * category becomes reachable through Instance once base.EndInit has finished.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A collectible: whether it is disabled, its quality, and the CollectionAttrConfig ids of its base and fixed attributes.
	/// </summary>
	public class CollectionConfig : IConfig
	{
		protected int m_Quality;
		public int Quality { get { Initialize(); return m_Quality; } protected set { m_Quality = value; } }

		protected bool m_Disable;
		public bool Disable { get { Initialize(); return m_Disable; } protected set { m_Disable = value; } }

		protected int[] m_BaseAttr;
		public int[] BaseAttr { get { Initialize(); return m_BaseAttr; } protected set { m_BaseAttr = value; } }

		protected int[] m_FixedAttr;
		public int[] FixedAttr { get { Initialize(); return m_FixedAttr; } protected set { m_FixedAttr = value; } }

		public override bool Initialize()
		{
			// A second call returns false and leaves the fields as they were.
			if (m_Initialized)
			{
				return false;
			}

			Quality = QueryInt("Quality");
			Disable = QueryBoolean("Disable");
			BaseAttr = QueryIntArrayS("BaseAttr");
			FixedAttr = QueryIntArrayS("FixedAttr");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class CollectionConfigCategory : ACategory<CollectionConfig>
	{
		public static CollectionConfigCategory Instance;

		public override Type ConfigType => typeof(CollectionConfig);
		public override string ConfigFile => "Collection/CollectionConfig";

		public override void EndInit()
		{
			base.EndInit();
			// Instance is set only after base.EndInit returns, so readers see the category after
			// its base setup has run.
			Instance = this;
		}
	}
}
