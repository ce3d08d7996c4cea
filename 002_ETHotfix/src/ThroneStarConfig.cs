/*
 * Gives typed, lazily loaded access to one throne star row. It holds the quality, the star step,
 * the slot the row unlocks, the shard cost, the skill level and flat stats, with damage reduction
 * read as a Fix64. The star category adds these rows to per-quality groups and tracks the largest
 * slot, star and skill level in each.
 */
using ETModel;

namespace ETHotfix
{
	public class ThroneStarConfig : IConfig
	{
		// 品质
		protected int m_Quality;
		public int Quality { get {Initialize(); return m_Quality;} protected set { m_Quality = value; } }
		
		// 星阶
		protected int m_Star;
		public int Star { get {Initialize(); return m_Star;} protected set { m_Star = value; } }
		
		// 槽位
		protected int m_Slot;
		/// <summary>
		/// The category adds 1 to this value to count slots, and records the first Star it sees for
		/// each slot as that slot's unlock star.
		/// </summary>
		public int Slot { get {Initialize(); return m_Slot;} protected set { m_Slot = value; } }
		
		// 升星消耗碎片
		protected int m_Chip;
		/// <summary>
		/// The category uses the Chip of a quality's first row as the compose cost.
		/// </summary>
		public int Chip { get {Initialize(); return m_Chip;} protected set { m_Chip = value; } }
		
		// 技能等级
		protected int m_SkillLv;
		public int SkillLv { get {Initialize(); return m_SkillLv;} protected set { m_SkillLv = value; } }
		
		// 生命值
		protected int m_Hp;
		public int Hp { get {Initialize(); return m_Hp;} protected set { m_Hp = value; } }
		
		// 攻击力
		protected int m_Atk;
		public int Atk { get {Initialize(); return m_Atk;} protected set { m_Atk = value; } }
		
		// 防御力
		protected int m_Defend;
		public int Defend { get {Initialize(); return m_Defend;} protected set { m_Defend = value; } }
		
		// 伤害减免
		protected Fix64 m_DamageReduce;
		public Fix64 DamageReduce { get {Initialize(); return m_DamageReduce;} protected set { m_DamageReduce = value; } }
		
	
		public ThroneStarConfig()
		{
			m_HasBonus = false;
		}
	
		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
		
			Quality = QueryInt("Quality");
			Star = QueryInt("Star");
			Slot = QueryInt("Slot");
			Chip = QueryInt("Chip");
			SkillLv = QueryInt("SkillLv");
			Hp = QueryInt("Hp");
			Atk = QueryInt("Atk");
			Defend = QueryInt("Defend");
			// DamageReduce is read as a Fix64, unlike the int stats above.
			DamageReduce = QueryFix64("DamageReduce");
			
			return base.Initialize();
		}
	}
}
