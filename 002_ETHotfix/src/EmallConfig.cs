/*
 * Reads each store's mall products from its own Emall file; the three store categories share
 * EmallConfigCategory, which maps rows to EmallConfig and finds a product by its id. EmallConfig
 * fills its fields lazily: reading any property first calls Initialize, which queries the row's
 * values. Each store category sets its static Instance only after base EndInit has loaded the
 * rows, so Instance stays null until loading finishes.
 */
using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A product of a store's mall: the ChargeConfig product, its name, its price there in cents and
	/// whether the mall shows it.
	/// </summary>
	public class EmallConfig : IConfig
	{
		protected string m_ProductId;
		/// <summary>
		/// The getter calls Initialize, which returns early once m_Initialized is set; the
		/// protected setter writes the field directly, so Initialize assigning through it does not
		/// loop back.
		/// </summary>
		public string ProductId { get { Initialize(); return m_ProductId; } protected set { m_ProductId = value; } }

		protected string m_Name;
		public string Name { get { Initialize(); return m_Name; } protected set { m_Name = value; } }

		protected int m_PriceCents;
		public int PriceCents { get { Initialize(); return m_PriceCents; } protected set { m_PriceCents = value; } }

		protected bool m_Visible;
		public bool Visible { get { Initialize(); return m_Visible; } protected set { m_Visible = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ProductId = QueryString("ProductId");
			Name = QueryString("Name");
			PriceCents = QueryInt("PriceCents");
			Visible = QueryBoolean("Visible");

			return base.Initialize();
		}

		public bool IsVisible(Role role)
		{
			return Visible;
		}
	}

	/// <summary>
	/// A store's mall.
	/// </summary>
	public abstract class EmallConfigCategory : ACategory<EmallConfig>
	{
		public override Type ConfigType => typeof(EmallConfig);

		public EmallConfig GetProduct(string productId)
		{
			// Goes through Values in order and returns the first product with that id, so if ids
			// repeat the earlier row wins; an unknown id gives null.
			return Values.FirstOrDefault(c => c.ProductId == productId);
		}
	}

	[Config(AppType.Charge | AppType.GameServer)]
	public class EmallQQConfigCategory : EmallConfigCategory
	{
		public static EmallQQConfigCategory Instance;

		public override string ConfigFile => "Emall/EmallQQConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	[Config(AppType.Charge | AppType.GameServer)]
	public class EmallZKConfigCategory : EmallConfigCategory
	{
		public static EmallZKConfigCategory Instance;

		public override string ConfigFile => "Emall/EmallZKConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}

	[Config(AppType.Charge | AppType.GameServer)]
	public class EmallKRConfigCategory : EmallConfigCategory
	{
		public static EmallKRConfigCategory Instance;

		public override string ConfigFile => "Emall/EmallKRConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
