/*
 * Gives typed, lazily loaded access to one wheel-draw row. Each getter calls Initialize, which
 * reads the group, pool, index, type, item, amount and weight columns as ints and the Prop and
 * Scale columns as floats. IsBigReward is derived from Index: it is true only when Index equals 1.
 * The row carries no bonus data.
 */
using ETModel;

namespace ETHotfix
{
	public class ThemeWheelDrawConfig : IConfig
	{
		// 大奖 索引 为1
		public bool IsBigReward => Index == 1;
		
		// 转盘组
		protected int m_Group;
		public int Group { get {Initialize(); return m_Group;} protected set { m_Group = value; } }
		
		// 抽奖池
		protected int m_Pool;
		public int Pool { get {Initialize(); return m_Pool;} protected set { m_Pool = value; } }
		
		// 索引
		protected int m_Index;
		/// <summary>
		/// Index does two jobs. The category sorts each pool by it, and a value of 1 marks the row
		/// as the group's big reward.
		/// </summary>
		public int Index { get {Initialize(); return m_Index;} protected set { m_Index = value; } }
		
		// 类型
		protected int m_Type;
		public int Type { get {Initialize(); return m_Type;} protected set { m_Type = value; } }
		
		// 道具ID
		protected int m_ClassId;
		public int ClassId { get {Initialize(); return m_ClassId;} protected set { m_ClassId = value; } }
		
		// 数量
		protected int m_Amount;
		public int Amount { get {Initialize(); return m_Amount;} protected set { m_Amount = value; } }
		
		// 权重
		protected int m_Weight;
		/// <summary>
		/// The category copies this value into a weight list that sits in the same order as the
		/// sorted pool.
		/// </summary>
		public int Weight { get {Initialize(); return m_Weight;} protected set { m_Weight = value; } }
		
		// 中奖率
		protected float m_Prop;
		public float Prop { get {Initialize(); return m_Prop;} protected set { m_Prop = value; } }
		
		// 比例
		protected float m_Scale;
		public float Scale { get {Initialize(); return m_Scale;} protected set { m_Scale = value; } }
		
	
		public ThemeWheelDrawConfig()
		{
			// The constructor clears the bonus flag, unlike the week card rows.
			m_HasBonus = false;
		}
	
		public override bool Initialize()
		{
			// Once initialized, a later call returns false and does not re-read any column.
			if (m_Initialized)
			{
				return false;
			}
		
			Group = QueryInt("Group");
			Pool = QueryInt("Pool");
			Index = QueryInt("Index");
			Type = QueryInt("Type");
			ClassId = QueryInt("ClassId");
			Amount = QueryInt("Amount");
			Weight = QueryInt("Weight");
			Prop = QueryFloat("Prop");
			Scale = QueryFloat("Scale");
			
			return base.Initialize();
		}
	}
}
