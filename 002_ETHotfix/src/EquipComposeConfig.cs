/*
 * Declares the server table of equipment compose rows, each holding an Item and a Gold integer.
 * The category names the Equip/EquipComposeConfig data and sets Instance after base.EndInit. Both
 * fields load together on the first getter call.
 */
using System;
namespace ETHotfix
{
	[ETModel.Config(AppType.Server)]
	public class EquipComposeConfigCategory: ETModel.ACategory<EquipComposeConfig>
	{
		public static EquipComposeConfigCategory Instance;
		public override Type ConfigType { get { return typeof (EquipComposeConfig);}}
		public override string ConfigFile { get { return "Equip/EquipComposeConfig";}}		

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	public class EquipComposeConfig: ETModel.IConfig 
	{
		protected int m_Item;

		public int Item
		{
			get
			{
				Initialize();
				return m_Item;
			}
			protected set
			{
				m_Item = value;
			}
		}

		protected int m_Gold;

		public int Gold
		{
			get
			{
				Initialize();
				return m_Gold;
			}
			protected set
			{
				m_Gold = value;
			}
		}

		public EquipComposeConfig()
		{
			this.m_HasBonus = false;
		}

		/// <summary>
		/// Returns false for an already initialized row; otherwise it reads Item and then Gold and
		/// hands back base.Initialize's result.
		/// </summary>
		public override bool Initialize()
		{
			if (this.m_Initialized)
			{
                return false;
            }
			Item = QueryInt("Item");
			Gold = QueryInt("Gold");
			return base.Initialize();
		}
	}
}
