/*
 * Web store variant named "hive_web", whose catalog comes from the KR mall category. CheckBill
 * reads the amount from pay and the currency from currency, and requires both to match the order.
 * It then records the bill with pay mode "emall" and no extra data. The bill number comes from
 * billNo, and RESULT wraps every outcome in a result/result_msg DData.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public class WebStoreHive : AStore
    {
        /// <summary>
        /// Unlike the other stores, success is also a serialized DData, here with result 0.
        /// </summary>
        protected readonly string STATE_0 = new DData("result", 0, "result_msg", "success").ToString();
        protected readonly string STATE_1000 = new DData("result", 1000, "result_msg", "UnknowError").ToString();
        protected readonly string STATE_1001 = new DData("result", 1001, "result_msg", "BadSignature").ToString();
        protected readonly string STATE_1002 = new DData("result", 1002, "result_msg", "BadArguments").ToString();
        protected readonly string STATE_1003 = new DData("result", 1003, "result_msg", "BadProductPrice").ToString();
        protected readonly string STATE_1005 = new DData("result", 1005, "result_msg", "SystemError").ToString();
        protected readonly string STATE_1007 = new DData("result", 1007, "result_msg", "OrderNotExist").ToString();

        #region OrderIn

        public override string Name { get { return "hive_web"; } }
        public override EmallConfigCategory MallCategory { get { return EmallKRConfigCategory.Instance; } }

        protected override async ETTask<string> CheckBill(OrderLog order, DData args)
        {
            // check price
            var price = args.QueryInt("pay", 0);
            var currency = args.QueryString("currency", null);
            // There is no DealPrice branch, so the expected amount is always the price computed
            // from the order.
            var expectPrice = order.GetPrice();
            // A mismatch in either currency or amount is reported with the single 1003 price
            // error.
            if (currency != order.Currency || expectPrice != price)
            {
                this.Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, expectPrice, currency, price);
                return this.RESULT(7);
            }

            // orderId is recorded as the bill number passed to UpdateBill, while the order lookup
            // uses billNo from GetBillNo.
            var billNo = args.QueryString("orderId", null);
            await UpdateBill(order, billNo, "emall", currency, price, 1, null);

            return this.RESULT(0);
        }

        protected override bool CheckSign(DData args)
        {
            return true;
        }

        protected override string GetBillNo(DData args)
        {
            return args.QueryString("billNo", null);
        }

        protected override void SignBillNo(Role role, DData data)
        {
            // WebStore保持和ETStore一致，跳过product/currency参数的加密
            data.Remove("product");
            data.Remove("currency");
        }

        /// <summary>
        /// Uses the same code mapping as the other stores, with any unlisted code giving the 1000
        /// UnknowError reply.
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
    }
}
