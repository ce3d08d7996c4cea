/*
 * Reads the collectibles' attributes from Collection/CollectionAttrConfig, and the category
 * publishes itself as Instance after base.EndInit. Each CollectionAttrConfig fills its fields
 * lazily on the first property read. It then works out an attribute's value for a given level and
 * star, and the count limit for a star.
 */
using System;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class CollectionAttrConfigCategory : BaseAttrConfigCategory
	{
		public static CollectionAttrConfigCategory Instance;

		public override Type ConfigType => typeof(CollectionAttrConfig);
		public override string ConfigFile => "Collection/CollectionAttrConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	/// <summary>
	/// A collectible's attribute: Value at level 1 and star 0, LevelValue more a level above 1 and
	/// StarValue a star. A Condition attribute counts once for each Require of the condition Cond met,
	/// at most Limit (by star) times.
	/// </summary>
	public class CollectionAttrConfig : BaseAttrConfig
	{
		protected string m_Attr;
		public override string Attr { get { Initialize(); return m_Attr; } protected set { m_Attr = value; } }

		protected Fix64 m_Value;
		public override Fix64 Value { get { Initialize(); return m_Value; } protected set { m_Value = value; } }

		protected Fix64 m_LevelValue;
		public Fix64 LevelValue { get { Initialize(); return m_LevelValue; } protected set { m_LevelValue = value; } }

		protected Fix64 m_StarValue;
		public Fix64 StarValue { get { Initialize(); return m_StarValue; } protected set { m_StarValue = value; } }

		protected ArtifactAttrType m_Type;
		public ArtifactAttrType Type { get { Initialize(); return m_Type; } protected set { m_Type = value; } }

		protected int m_Cond;
		public int Cond { get { Initialize(); return m_Cond; } protected set { m_Cond = value; } }

		protected int m_Require;
		public int Require { get { Initialize(); return m_Require; } protected set { m_Require = value; } }

		protected int[] m_Limit;
		public int[] Limit { get { Initialize(); return m_Limit; } protected set { m_Limit = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Attr = QueryString("Attr");
			Value = QueryFix64("Value");
			LevelValue = QueryFix64("LevelValue");
			StarValue = QueryFix64("StarValue");
			Type = QueryEnum<ArtifactAttrType>("Type");
			Cond = QueryInt("Cond");
			Require = QueryInt("Require");
			Limit = QueryIntArrayS("Limit");

			return base.Initialize();
		}

		/// <summary>
		/// Levels 1 and below add no LevelValue. For example, Value 10, LevelValue 2 and StarValue
		/// 5 at level 4, star 1 give 10 + 2*3 + 5 = 21. Star is not clamped, so star 0 adds
		/// nothing.
		/// </summary>
		public Fix64 GetValue(int level, int star)
		{
			return Value + LevelValue * Math.Max(level - 1, 0) + StarValue * star;
		}

		/// <summary>
		/// Star is clamped into the array's range, so a star past the last entry reuses the last
		/// limit and a negative star uses the first. For example, Limit [1,2,3] at star 5 gives 3.
		/// An empty Limit gives 0.
		/// </summary>
		public int GetLimit(int star)
		{
			return Limit.Length == 0 ? 0 : Limit[Math.Clamp(star, 0, Limit.Length - 1)];
		}
	}
}
