/*
 * Handles payment callbacks and the mall catalog for the "zk" store, with the base store driving
 * the calls. CheckSign recomputes an MD5 signature over the sorted, non-empty callback arguments.
 * GetBillNo picks the local bill from out_trace_no. CheckBill checks the amount and product before
 * recording the payment through UpdateBill. Product ids are converted between the remote "gem"
 * form and the local "zs_" form at ten gems per local unit, and every outcome is sent back as one
 * of the fixed reply strings chosen by RESULT.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
        public class StoreRenmeDor : AStore
        {
        	/// <summary>
        	/// Appended to the sorted parameter string before hashing in CheckSign, so changing it
        	/// changes the expected sign of every callback.
        	/// </summary>
        	private const string SECRET_KEY = "PLACEHOLDER_RENMEDOR_PAY_SECRET";

        	/// <summary>
        	/// The success reply is a bare word, while each error reply below is a serialized DData
        	/// holding a code and a message, built once per instance.
        	/// </summary>
        	protected readonly string STATE_0 = "success";
        	protected readonly string STATE_1000 = new DData("code", 1000, "msg", "未知错误").ToString();
        	protected readonly string STATE_1001 = new DData("code", 1001, "msg", "验签失败").ToString();
        	protected readonly string STATE_1002 = new DData("code", 1002, "msg", "参数异常").ToString();
        	protected readonly string STATE_1003 = new DData("code", 1003, "msg", "金额错误").ToString();
        	protected readonly string STATE_1005 = new DData("code", 1005, "msg", "游戏错误").ToString();
        	protected readonly string STATE_1007 = new DData("code", 1007, "msg", "订单不存在").ToString();

		#region OrderIn

        public override string Name { get { return "zk"; } }

		protected override bool SupportClientNotify { get { return true; } }
        public override EmallConfigCategory MallCategory { get { return EmallZKConfigCategory.Instance; } }

        /// <summary>
        /// A positive DealPrice wins; otherwise the price is computed from the order, e.g.
        /// DealPrice 0 with GetPrice() 600 gives 600.
        /// </summary>
        protected override int OrderPrice(OrderLog order)
        {
            return order.DealPrice > 0 ? order.DealPrice : order.GetPrice();
        }

        protected override async ETTask<string> CheckBill(OrderLog order, DData args)
        {
            // check price
            var price = args.QueryInt("total_fee", 0);
            if (order.DealPrice > 0)
            {
                // 已经设定了成交价格，精确校对货币和价格
                if (price != order.DealPrice)
                {
                    this.Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, order.DealPrice, order.Currency, price);
                    // Code 7 selects the 1003 amount-error reply in RESULT.
                    return this.RESULT(7);
                }
            }
            else
            {
                // 未设定成交价格，根据购买的物品信息计算进行校对
                int expectPrice = order.GetPrice();
                if (expectPrice != price)
                {
                    this.Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, expectPrice, order.Currency, price);
                    return this.RESULT(7);
                }
            }
            
            // check product
            var product = this.ToLocalProduct(0, args.QueryString("product_id", null));
            // product_id arrives in remote form, so "gem60" is turned into "zs_6" by
            // ToLocalProduct before the comparison.
            if (product != order.Product)
            {
                this.Trace("Bill {0} product({1}/{2}) is invalid.", order.BillNo, order.Product, product);
                // RESULT has no case for 6, so a product mismatch answers with the generic 1000
                // reply.
                return this.RESULT(6);
            }

            // order_no and the ts timestamp are stored with the bill, while the local order itself
            // is identified through out_trace_no (see GetBillNo).
            var billNo = args.QueryString("order_no", null);
            var ext = new DData("payTime", args.Query("ts"));
            
            // Runs only after both the price and product checks pass, and the success reply is
            // returned only once the update has completed.
            await UpdateBill(order, billNo, order.PayMode, order.Currency, price, 1, ext.ToString());

            return this.RESULT(0);
        }
        
        /// <summary>
        /// Rebuilds the sign from the arguments: keys other than sign are sorted, and the remaining
        /// pairs are rendered in HTTP-parameter form. The secret is appended to that string, and
        /// its MD5 must equal the sign argument exactly.
        /// </summary>
        protected override bool CheckSign(DData args)
        {
        	var oldsign = args.QueryString("sign", null);
        	
           	// 剔除掉空值和签名参数，然后按照字母序拼接字符串
           	var keys = new List<string>(args.Keys);
           	keys.Remove("sign");
           	keys.Sort();
        	var d = new DData();
        	foreach (var k in keys)
        	{
        		var v = args.Query(k);
        		// Empty values are left out of the signed string, so a callback that sends "key="
        		// signs the same as one that omits the key.
        		if (!string.Empty.Equals(v))
                	d.Set(k, v);
        	}
           	
            var newsign = Security.MD5(d.ToHttpParam() + SECRET_KEY, null);
	            if (newsign != oldsign)
	            {
	                this.Trace("Bill {0}/{1} bad sign({2}) with args: {3}", args.Query("out_trace_no"), args.Query("order_no"), newsign, args);
	                return false;
	            }
            
            return true;
        }
        
        protected override string GetBillNo(DData args)
        {
            return args.QueryString("out_trace_no", null);
        }
        
        /// <summary>
        /// Maps result codes to replies: 0 success, 2 parameter error, 3 sign failure, 4 missing
        /// order, 7 amount error, and 99 game error, with any other code giving 1000.
        /// </summary>
        protected override string RESULT(int code)
        {
            switch (code)
            {
                case 0: return STATE_0;
                case 3: return STATE_1001;
                case 2: return STATE_1002;
                case 7: return STATE_1003;
                case 4: return STATE_1007;
                case 99: return STATE_1005;
                default: return STATE_1000;
            }
        }

		#endregion
		
		/// <summary>
		/// Returns null when no mall category is configured; otherwise it lists only the entries
		/// visible to this role.
		/// </summary>
		public override List<DData> GetMallProducts(Role role, DData args)
        {
            var category = MallCategory;
            if (category == null)
            {
                return null;
            }

            var catalog = new List<DData>(category.Count);
            foreach (var i in category.Values)
            {
                if (!i.IsVisible(role))
                {
                    continue;
                }

                var product = new DData(4);
                product.Set("product_id", i.ProductId);
                product.Set("product_name", i.Name);
                product.Set("price", i.PriceCents);
                // Both price fields take PriceCents, so the listed price and sell price are always
                // equal.
                product.Set("sell_price", i.PriceCents);
                
                catalog.Add(product);
            }
            return catalog;
        }
        
        /// <summary>
        /// Applies the base mapping first, then converts gem counts to local ids, e.g. "gem100"
        /// gives value 100, which is divisible by 10, so the result is "zs_10".
        /// </summary>
        protected override string ToLocalProduct(int appId, string remoteProduct)
        {
        	remoteProduct = base.ToLocalProduct(appId, remoteProduct);
        	if (!string.IsNullOrEmpty(remoteProduct) && remoteProduct.StartsWith("gem", StringComparison.Ordinal)) {
        		int value;
        		// Only multiples of ten convert, so "gem105" or a non-numeric suffix is returned
        		// as the base mapping left it.
        		if (int.TryParse(remoteProduct.Substring(3), out value) && value % 10 == 0) {
        			remoteProduct = "zs_" + (value / 10).ToString();
        		}
        	}
        	return remoteProduct;
        }
        
        /// <summary>
        /// Inverse of ToLocalProduct, but here the conversion runs before the base mapping, e.g.
        /// "zs_6" becomes "gem60" and is then passed to base.ToRemoteProduct.
        /// </summary>
        protected override string ToRemoteProduct(int appId, string product)
        {
        	if (!string.IsNullOrEmpty(product) && product.StartsWith("zs_", StringComparison.Ordinal)) {
        		int value;
        		if (int.TryParse(product.Substring(3), out value)) {
        			product = "gem" + (value * 10).ToString();
        		}
        	}
        	return base.ToRemoteProduct(appId, product);
        }

        }

}
