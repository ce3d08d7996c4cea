using System;
using System.Numerics;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// An equipment group (a suit): its item of each slot (Equips, in slot order).
	/// </summary>
	public class EquipGroupSkillConfig : IConfig
	{
		protected int[] m_Equips;
		public int[] Equips { get { Initialize(); return m_Equips; } protected set { m_Equips = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Equips = QueryIntArrayS("Equips");

			return base.Initialize();
		}

		/// <summary>
		/// The group's item of the slot.
		/// </summary>
		public int GetEquip(EquipType type)
		{
			return Equips[BitOperations.Log2((uint)type)];
		}
	}

	[Config(AppType.Server)]
	public class EquipGroupSkillConfigCategory : ACategory<EquipGroupSkillConfig>
	{
		public static EquipGroupSkillConfigCategory Instance;

		public override Type ConfigType => typeof(EquipGroupSkillConfig);
		public override string ConfigFile => "Equip/EquipGroupSkillConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
