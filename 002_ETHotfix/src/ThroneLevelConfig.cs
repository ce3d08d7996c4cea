/*
 * Gives typed, lazily loaded access to one throne upgrade row. It holds the quality it belongs to,
 * its level, the shard and gold costs, and the flat Hp, Atk and Defend values. Damage reduction is
 * read as a Fix64. Every getter calls Initialize first.
 */
using ETModel;

namespace ETHotfix
{
	public class ThroneLevelConfig : IConfig
	{
		// 品质
		protected int m_Quality;
		public int Quality { get {Initialize(); return m_Quality;} protected set { m_Quality = value; } }
		
		// 等级
		protected int m_Level;
		/// <summary>
		/// The category ignores this column for lookups. It finds a level by list position within
		/// the quality instead.
		/// </summary>
		public int Level { get {Initialize(); return m_Level;} protected set { m_Level = value; } }
		
		// 碎片消耗
		protected int m_CostStone;
		public int CostStone { get {Initialize(); return m_CostStone;} protected set { m_CostStone = value; } }
		
		// 金币消耗
		protected int m_CostGold;
		public int CostGold { get {Initialize(); return m_CostGold;} protected set { m_CostGold = value; } }
		
		// 生命值
		protected int m_Hp;
		public int Hp { get {Initialize(); return m_Hp;} protected set { m_Hp = value; } }
		
		// 攻击力
		protected int m_Atk;
		public int Atk { get {Initialize(); return m_Atk;} protected set { m_Atk = value; } }
		
		// 防御力
		protected int m_Defend;
		public int Defend { get {Initialize(); return m_Defend;} protected set { m_Defend = value; } }
		
		// 减伤
		protected Fix64 m_DamageReduce;
		/// <summary>
		/// DamageReduce is read as a Fix64, unlike the int stats above.
		/// </summary>
		public Fix64 DamageReduce { get {Initialize(); return m_DamageReduce;} protected set { m_DamageReduce = value; } }
		
	
		public ThroneLevelConfig()
		{
			// The bonus flag is cleared because upgrade rows carry no bonus data.
			m_HasBonus = false;
		}
	
		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}
		
			Quality = QueryInt("Quality");
			Level = QueryInt("Level");
			CostStone = QueryInt("CostStone");
			CostGold = QueryInt("CostGold");
			Hp = QueryInt("Hp");
			Atk = QueryInt("Atk");
			Defend = QueryInt("Defend");
			DamageReduce = QueryFix64("DamageReduce");
			
			return base.Initialize();
		}
	}
}
