using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A collection skill group (Id: the group): the quality of the skill it grants.
	/// </summary>
	public class CollectionGroupConfig : IConfig
	{
		protected int m_SkillQuality;
		public int SkillQuality { get { Initialize(); return m_SkillQuality; } protected set { m_SkillQuality = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			SkillQuality = QueryInt("SkillQuality");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class CollectionGroupConfigCategory : ACategory<CollectionGroupConfig>
	{
		public static CollectionGroupConfigCategory Instance;

		public override Type ConfigType => typeof(CollectionGroupConfig);
		public override string ConfigFile => "Collection/CollectionGroupConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// The group of a collection skill, or null.
		/// </summary>
		public CollectionGroupConfig GetSkillGroupConfig(int skillGroupId)
		{
			return TryGet(skillGroupId);
		}
	}
}
