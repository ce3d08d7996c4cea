/*
 * Holds the counted conditions that attributes rely on, read from the collection condition table.
 * Each getter calls Initialize, which reads Type and Param from the row only while m_Initialized
 * is unset. The category looks a condition up by its id.
 */
using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A condition that attributes count: what kind of thing is counted (Type) and of which (Param).
	/// </summary>
	public class GlobalAttrRequire : IConfig
	{
		protected int m_Type;
		public int Type { get { Initialize(); return m_Type; } protected set { m_Type = value; } }

		protected int m_Param;
		public int Param { get { Initialize(); return m_Param; } protected set { m_Param = value; } }

		public override bool Initialize()
		{
			// Answering false on a later call stops the columns from being read again.
			if (m_Initialized)
			{
				return false;
			}

			Type = QueryInt("Type");
			Param = QueryInt("Param");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class CollectionConditionConfigCategory : ACategory<GlobalAttrRequire>
	{
		public static CollectionConditionConfigCategory Instance;

		public override Type ConfigType => typeof(GlobalAttrRequire);
		public override string ConfigFile => "Collection/CollectionConditionConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		public GlobalAttrRequire GetCollectionCondition(int id)
		{
			return Get(id);
		}
	}
}
