/*
 * Gives typed, lazily loaded access to one throne row, built on DecomposeConfig. Initialize reads
 * the name, quality, SS flag, skill, decompose item and amount, job and disable flag. The job is
 * read as a UnitJob enum and the two flags as booleans. IsDisable reports a throne as disabled
 * when its own Disable column is set or when ItemOpenConfigCategory does not report its Id as
 * enabled.
 */
using ETModel;

namespace ETHotfix
{
	public class ThroneConfig : DecomposeConfig
	{
		// 禁用
		public bool IsDisable() => Disable || !ItemOpenConfigCategory.Instance.IsEnable(Id);

		// 名称
		protected string m_Name;
		public string Name { get {Initialize(); return m_Name;} protected set { m_Name = value; } }
		
		// 品质
		protected int m_Quality;
		public int Quality { get {Initialize(); return m_Quality;} protected set { m_Quality = value; } }

		// 是否有SS词条
		protected bool m_SS;
		public bool SS { get {Initialize(); return m_SS;} protected set { m_SS = value; } }

		// 技能
		protected int m_Skill;
		public int Skill { get {Initialize(); return m_Skill;} protected set { m_Skill = value; } }

		// 分解道具
		protected int m_DItem;
		/// <summary>
		/// This overrides DecomposeConfig's DItem, so the decompose item comes from this row's
		/// DItem column.
		/// </summary>
		public override int DItem { get {Initialize(); return m_DItem;} protected set { m_DItem = value; } }
		
		// 分解道具数量
		protected int m_DItemNum;
		/// <summary>
		/// This overrides DecomposeConfig's DItemNum in the same way, reading the amount from this
		/// row's DItemNum column.
		/// </summary>
		public override int DItemNum { get {Initialize(); return m_DItemNum;} protected set { m_DItemNum = value; } }
		
		// 职业
		protected UnitJob m_Job;
		public UnitJob Job { get {Initialize(); return m_Job;} protected set { m_Job = value; } }

		// 禁用
		protected bool m_Disable;
		public bool Disable { get {Initialize(); return m_Disable;} protected set { m_Disable = value; } }
	
		public ThroneConfig()
		{
			// The bonus flag is cleared because a throne row carries no bonus data.
			m_HasBonus = false;
		}
	
		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
		
			Name     = QueryString("Name");
			Quality  = QueryInt("Quality");
			SS       = QueryBoolean("SS");
			Skill    = QueryInt("Skill");
			DItem    = QueryInt("DItem");
			DItemNum = QueryInt("DItemNum");
			// The Job column is parsed straight into the UnitJob enum.
			Job      = QueryEnum<UnitJob>("Job");
			Disable  = QueryBoolean("Disable");
			
			return base.Initialize();
		}
	}
}
