using MongoDB.Bson.Serialization.Attributes;

namespace ETModel
{
	/// <summary>
	/// An order, kept in the Log database: what the role (on the game server of AppId) buys at
	/// which price, and what the platform reported when it was paid.
	/// </summary>
	public class OrderLog
	{
		[BsonId]
		public string BillNo { get; set; }

		public long RoleGuid { get; set; }

		public int AppId { get; set; }

		/// <summary>The local product id (ChargeConfig.ProductId).</summary>
		public string Product { get; set; }

		public string Currency { get; set; }

		/// <summary>The product's price in cents.</summary>
		public int Price { get; set; }

		/// <summary>The price fixed when the order was made (a mall's price); 0 when none was.</summary>
		public int DealPrice { get; set; }

		/// <summary>The store's name, then what the platform reports as the way it was paid.</summary>
		public string PayMode { get; set; }

		public int CreateTime { get; set; }

		public string TransactionId { get; set; }

		public string PaidCurrency { get; set; }

		public int PaidPrice { get; set; }

		/// <summary>A PayState; 0 while unpaid.</summary>
		public int State { get; set; }

		public string MallData { get; set; }

		public int PayTime { get; set; }

		/// <summary>Whether the product has been given to the role.</summary>
		public bool Delivered { get; set; }

		/// <summary>
		/// The price the platform must report, in cents.
		/// </summary>
		public int GetPrice()
		{
			return Price;
		}
	}

	public static class PayState
	{
		public const int Success = 1;

		/// <summary>The platform reported the payment as not made (a test or a failure): recorded, not delivered.</summary>
		public const int FakePay = 2;
	}

	/// <summary>
	/// The results of a payment callback, which each store answers in its own words.
	/// </summary>
	public static class ServerCode
	{
		public const int Succeed = 0;
		public const int InvalidateParam = 2;
		public const int FakeSign = 3;
		public const int BadBillNo = 4;
		public const int BadProduct = 6;
		public const int BadPrice = 7;
		public const int BadData = 99;
	}

	/// <summary>The channel a client plays on, as it names it at login ("channel" in its data).</summary>
	public enum GameChannel
	{
		None = 0,
		Test = 1,
	}

	/// <summary>
	/// The role's charges, under "charge": the money it has paid (cents), its charge level and
	/// the ends of its cards.
	/// </summary>
	public class ChargeData : IRoleObject
	{
		public override string DataKey => "charge";

		public long RealCharged
		{
			get { return GetLong("rc", 0); }
			set { SetLong("rc", value); }
		}

		/// <summary>The charge (VIP) level.</summary>
		public int Level
		{
			get { return GetInt("lv", 0); }
			set { SetInt("lv", value); }
		}

		/// <summary>When the month card ends (unix seconds; 0: never bought).</summary>
		public long MonthCardDeadLine
		{
			get { return GetLong("mcd", 0); }
			set { SetLong("mcd", value); }
		}

		/// <summary>When the season card ends (unix seconds; 0: never bought).</summary>
		public long SeasonCardDeadLine
		{
			get { return GetLong("scd", 0); }
			set { SetLong("scd", value); }
		}

		/// <summary>
		/// When a week card ends, under the key its ThemeWeekCardConfig row names (DeadLine).
		/// </summary>
		public long GetWeekCardDeadLine(string key)
		{
			return GetLong(key, 0);
		}

		/// <summary>
		/// The time up to which a week card's daily rewards were mailed, under the key its row
		/// names (Balance).
		/// </summary>
		public long GetWeekCardBalance(string key)
		{
			return GetLong(key, 0);
		}

		public void SetWeekCardBalance(string key, long time)
		{
			SetLong(key, time);
		}

		public ChargeData(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
