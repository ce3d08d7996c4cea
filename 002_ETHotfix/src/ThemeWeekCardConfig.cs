/*
 * Gives typed, lazily loaded access to one theme week card row. Every property getter calls
 * Initialize before returning its backing field, so the first read of any property fills all of
 * them from the row's columns. Initialize returns false at once when m_Initialized is set.
 * Otherwise it reads the sixteen columns through the protected setters and returns whatever
 * base.Initialize returns. The constructor marks the row as one that carries bonus data.
 */
using ETModel;

namespace ETHotfix
{
	public class ThemeWeekCardConfig : IConfig
	{
		// 名称
		protected string m_Name;
		/// <summary>
		/// Reading any property is enough to load the row, so callers need no explicit load step.
		/// The setter is protected and does not call Initialize, so Initialize can write through it
		/// without re-entering itself.
		/// </summary>
		public string Name { get {Initialize(); return m_Name;} protected set { m_Name = value; } }
		
		// 产品
		protected string m_Product;
		public string Product { get {Initialize(); return m_Product;} protected set { m_Product = value; } }
		
		// 价值
		protected int m_Worth;
		public int Worth { get {Initialize(); return m_Worth;} protected set { m_Worth = value; } }
		
		// 时效
		protected string m_DeadLine;
		public string DeadLine { get {Initialize(); return m_DeadLine;} protected set { m_DeadLine = value; } }
		
		// 平衡与长期性
		protected string m_Balance;
		public string Balance { get {Initialize(); return m_Balance;} protected set { m_Balance = value; } }
		
		// 购买价格
		protected int m_Item;
		public int Item { get {Initialize(); return m_Item;} protected set { m_Item = value; } }
		
		// 首日奖励
		protected int m_FirstDay;
		public int FirstDay { get {Initialize(); return m_FirstDay;} protected set { m_FirstDay = value; } }
		
		// 之后每日奖励
		protected int m_Daily;
		public int Daily { get {Initialize(); return m_Daily;} protected set { m_Daily = value; } }
		
		// 奖励内容 1 或 （1、2和3）
		protected int m_BonusId1;
		public int BonusId1 { get {Initialize(); return m_BonusId1;} protected set { m_BonusId1 = value; } }
		
		/// <summary>
		/// This is filled from the BonusNum1 column and shares the index 1 with BonusId1. Pairs 2
		/// to 4 follow the same pattern.
		/// </summary>
		protected int m_BonusNum1;
		public int BonusNum1 { get {Initialize(); return m_BonusNum1;} protected set { m_BonusNum1 = value; } }
		
		protected int m_BonusId2;
		public int BonusId2 { get {Initialize(); return m_BonusId2;} protected set { m_BonusId2 = value; } }
		
		protected int m_BonusNum2;
		public int BonusNum2 { get {Initialize(); return m_BonusNum2;} protected set { m_BonusNum2 = value; } }
		
		protected int m_BonusId3;
		public int BonusId3 { get {Initialize(); return m_BonusId3;} protected set { m_BonusId3 = value; } }
		
		protected int m_BonusNum3;
		public int BonusNum3 { get {Initialize(); return m_BonusNum3;} protected set { m_BonusNum3 = value; } }
		
		protected int m_BonusId4;
		public int BonusId4 { get {Initialize(); return m_BonusId4;} protected set { m_BonusId4 = value; } }
		
		protected int m_BonusNum4;
		public int BonusNum4 { get {Initialize(); return m_BonusNum4;} protected set { m_BonusNum4 = value; } }
		
	
		public ThemeWeekCardConfig()
		{
			// The row's BonusId/BonusNum columns are its rewards.
			m_HasBonus = true;
		}
	
		public override bool Initialize()
		{
			// When the flag is already set, this returns false and leaves every cached field
			// untouched.
			if (m_Initialized)
			{
				return false;
			}
		
			// Each assignment uses the setter rather than the getter. Using the getter here would
			// call Initialize again while this call is still running.
			Name = QueryString("Name");
			Product = QueryString("Product");
			Worth = QueryInt("Worth");
			DeadLine = QueryString("DeadLine");
			Balance = QueryString("Balance");
			Item = QueryInt("Item");
			FirstDay = QueryInt("FirstDay");
			Daily = QueryInt("Daily");
			BonusId1 = QueryInt("BonusId1");
			BonusNum1 = QueryInt("BonusNum1");
			BonusId2 = QueryInt("BonusId2");
			BonusNum2 = QueryInt("BonusNum2");
			BonusId3 = QueryInt("BonusId3");
			BonusNum3 = QueryInt("BonusNum3");
			BonusId4 = QueryInt("BonusId4");
			BonusNum4 = QueryInt("BonusNum4");
			
			// The true/false result comes from the base class, not from any of the reads above.
			return base.Initialize();
		}
	}
}
