using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A product a role can pay for: its local id, its ids in the other stores' catalogues (KO, QQ2),
	/// its price in cents and currency, and what it gives (the bonus columns).
	/// </summary>
	public class ChargeConfig : IConfig
	{
		protected string m_ProductId;
		public string ProductId { get { Initialize(); return m_ProductId; } protected set { m_ProductId = value; } }

		protected string m_KO;
		public string KO { get { Initialize(); return m_KO; } protected set { m_KO = value; } }

		protected string m_QQ2;
		public string QQ2 { get { Initialize(); return m_QQ2; } protected set { m_QQ2 = value; } }

		protected int m_Price;
		public int Price { get { Initialize(); return m_Price; } protected set { m_Price = value; } }

		protected string m_Currency;
		public string Currency { get { Initialize(); return m_Currency; } protected set { m_Currency = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			ProductId = QueryString("ProductId");
			KO = QueryString("KO");
			QQ2 = QueryString("QQ2");
			Price = QueryInt("Price");
			Currency = QueryString("Currency");

			return base.Initialize();
		}

		public ChargeConfig()
		{
			m_HasBonus = true;
		}

		/// <summary>The id a platform knows a local product by: the same id.</summary>
		public static string ToRemoteProduct(string product)
		{
			return product;
		}

		/// <summary>The local product of a platform's id: the same id.</summary>
		public static string ToLocalProduct(string remoteProduct)
		{
			return remoteProduct;
		}

		/// <summary>The text of the mail that pays a daily charge tier reached: the tier's charge in cents.</summary>
		public static string GetYMDailyMailContent(int cond)
		{
			return Mail.Localize("Mail_YMDailyCharge", cond);
		}

		/// <summary>The text of the mail that pays a total charge tier reached: the tier's charge in cents.</summary>
		public static string GetYMTotalMailContent(int cond)
		{
			return Mail.Localize("Mail_YMTotalCharge", cond);
		}
	}

	[Config(AppType.Charge | AppType.GameServer)]
	public class ChargeConfigCategory : ACategory<ChargeConfig>
	{
		public static ChargeConfigCategory Instance;

		public override Type ConfigType => typeof(ChargeConfig);
		public override string ConfigFile => "ChargeConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		public ChargeConfig GetProduct(string productId)
		{
			return Values.FirstOrDefault(c => c.ProductId == productId);
		}

		/// <summary>
		/// The product that another store's catalogue (KO or QQ2) names so.
		/// </summary>
		public ChargeConfig GetOtherProduct(string otherId)
		{
			return Values.FirstOrDefault(c => c.KO == otherId || c.QQ2 == otherId);
		}
	}
}
