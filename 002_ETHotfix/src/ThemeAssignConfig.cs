using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A post of an assign theme (Group: the theme), where a role sets a unit or, for a throne post
	/// (Throne), a throne: the post's number from 1 (No) and what it yields a minute while held
	/// (Product).
	/// </summary>
	public class ThemeAssignConfig : IConfig
	{
		protected int m_Group;
		public int Group { get { Initialize(); return m_Group; } protected set { m_Group = value; } }
		protected int m_No;
		public int No { get { Initialize(); return m_No; } protected set { m_No = value; } }
		protected bool m_Throne;
		public bool Throne { get { Initialize(); return m_Throne; } protected set { m_Throne = value; } }
		protected int m_Product;
		public int Product { get { Initialize(); return m_Product; } protected set { m_Product = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Group = QueryInt("Group");
			No = QueryInt("No");
			Throne = QueryBoolean("Throne");
			Product = QueryInt("Product");

			return base.Initialize();
		}

		/// <summary>
		/// What a theme's posts yield a minute: each unit post whose slot in normal (index No - 1)
		/// holds a unit the role has, and each throne post whose slot in thrones holds a throne
		/// (an id above 0), adds its Product.
		/// </summary>
		public static int CalcProduct(Role role, ThemeAssignCategory group, IList<long> normal, IList<int> thrones)
		{
			if (group == null)
			{
				return 0;
			}

			int product = 0;
			foreach (ThemeAssignConfig config in group.Configs)
			{
				int index = config.No - 1;
				bool held = config.Throne
					? index < (thrones?.Count ?? 0) && thrones[index] > 0
					: index < (normal?.Count ?? 0) && role.GetUnit(normal[index]) != null;
				if (held)
				{
					product += config.Product;
				}
			}
			return product;
		}
	}

	/// <summary>
	/// The posts of one assign theme.
	/// </summary>
	public class ThemeAssignCategory
	{
		public List<ThemeAssignConfig> Configs { get; } = new List<ThemeAssignConfig>();
	}

	/// <summary>
	/// A table of assign-theme posts, grouped by theme; each assign theme kind has its own.
	/// </summary>
	public abstract class ThemeAssignConfigCategory : ACategory<ThemeAssignConfig>
	{
		private Dictionary<int, ThemeAssignCategory> m_Groups = new Dictionary<int, ThemeAssignCategory>();

		public override Type ConfigType => typeof(ThemeAssignConfig);

		protected override void OnInitialized()
		{
			m_Groups = new Dictionary<int, ThemeAssignCategory>();
			foreach (ThemeAssignConfig config in Values.OrderBy(c => c.No))
			{
				if (!m_Groups.TryGetValue(config.Group, out ThemeAssignCategory group))
				{
					m_Groups[config.Group] = group = new ThemeAssignCategory();
				}
				group.Configs.Add(config);
			}
		}

		/// <summary>The posts of the theme, or null.</summary>
		public ThemeAssignCategory GetGroup(int themeId)
		{
			return m_Groups.GetValueOrDefault(themeId);
		}
	}
}
