using System;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A hero's resonance equipment (Id: the unit class): the equipment group it takes when none
	/// is chosen.
	/// </summary>
	public class EquipResonanceConfig : IConfig
	{
		protected int m_Group;
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryInt("Group");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class EquipResonanceConfigCategory : ACategory<EquipResonanceConfig>
	{
		public static EquipResonanceConfigCategory Instance;

		public override Type ConfigType => typeof(EquipResonanceConfig);
		public override string ConfigFile => "Equip/EquipResonanceConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>
		/// The unit's EquipGroupSkillConfig id, or 0.
		/// </summary>
		public int GetEquipResonanceGroup(int unitId)
		{
			return TryGet(unitId)?.Group ?? 0;
		}
	}
}
