using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ETModel;

namespace ETHotfix
{
    public class StoreRenmeDorJapan : AStore
    {
        private const string SECRET_KEY = "TODO_RENMEDOR_JAPAN_PAY_SECRET";
        
        private readonly string STATE_0 = "success";
        private readonly string STATE_1000 = new DData("code", 1000, "msg", "未知错误").ToString();
        private readonly string STATE_1001 = new DData("code", 1001, "msg", "验签失败").ToString();
        private readonly string STATE_1002 = new DData("code", 1002, "msg", "参数异常").ToString();
        private readonly string STATE_1003 = new DData("code", 1003, "msg", "金额错误").ToString();
        private readonly string STATE_1005 = new DData("code", 1005, "msg", "游戏错误").ToString();
        private readonly string STATE_1007 = new DData("code", 1007, "msg", "订单不存在").ToString();

        public override string Name { get { return "jp"; } }

        protected override bool SupportClientNotify { get { return true; } }

        /// <summary>
        /// Checks the amount first and the product second, and writes the bill only when both
        /// match.
        /// </summary>
        protected override async ETTask<string> CheckBill(OrderLog order, DData args)
        {
            var price = args.QueryInt("total_fee", 0);
            // A positive DealPrice must match total_fee exactly; otherwise the price computed from
            // the order's items is the expected amount.
            if (order.DealPrice > 0)
            {
                if (price != order.DealPrice)
                {
                    this.Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, order.DealPrice, order.Currency, price);
                    return RESULT(7);
                }
            }
            else
            {
                var expectPrice = order.GetPrice();
                if (expectPrice != price)
                {
                    this.Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, expectPrice, order.Currency, price);
                    return RESULT(7);
                }
            }

            // With no override here, product_id is compared after only the base mapping, so the
            // remote id must already match the local product name.
            var product = this.ToLocalProduct(0, args.QueryString("product_id", null));
            if (product != order.Product)
            {
                this.Trace("Bill {0} product({1}/{2}) is invalid.", order.BillNo, order.Product, product);
                // Code 6 has no case in RESULT, so this failure replies with the 1000 unknown
                // error.
                return RESULT(6);
            }

            var billNo = args.QueryString("order_no", null);
            // The ts argument is kept as payTime in the bill's extra data, and order_no is passed
            // to UpdateBill as the bill number.
            var ext = new DData("payTime", args.Query("ts"));
            await UpdateBill(order, billNo, order.PayMode, order.Currency, price, 1, ext.ToString());

            return RESULT(0);
        }

        protected override bool CheckSign(DData args)
        {
            // This guard comes first, so no signature can pass until the key is replaced.
            if (SECRET_KEY.StartsWith("TODO_", StringComparison.Ordinal))
            {
                this.Trace("RenmeDorJapan payment callback secret is not configured.");
                return false;
            }

            var oldsign = args.QueryString("sign", null);
            var keys = new List<string>(args.Keys);
            keys.Remove("sign");
            keys.Sort();
            var d = new DData();
            foreach (var k in keys)
            {
                var v = args.Query(k);
                // Arguments whose value is the empty string do not take part in the signature.
                if (!string.Empty.Equals(v))
                {
                    d.Set(k, v);
                }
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
        /// Returns "success" for 0 and a code/msg reply for the other codes, with unmapped codes
        /// falling back to 1000.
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

        /// <summary>
        /// Returns null when the store has no mall category, and skips entries that are not visible
        /// to the role.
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
                // price and sell_price both come from PriceCents.
                product.Set("price", i.PriceCents);
                product.Set("sell_price", i.PriceCents);

                catalog.Add(product);
            }
            return catalog;
        }
    }
}
