using ETModel;

namespace ETHotfix
{
    public class PlayShopConfig : IConfig
    {
        /// <summary>
        /// 限购值
        /// </summary>
        public virtual int Limit { get; protected set; }

        /// <summary>
        /// 品质
        /// </summary>
        public virtual int Quality { get; protected set; }

        /// <summary>
        /// 购买消耗物品类型
        /// </summary>
        public virtual int CostItem { get; protected set; }

        /// <summary>
        /// 购买消耗物品数量
        /// </summary>
        public virtual int CostCount { get; protected set; }

        /// <summary>
        /// Attr
        /// </summary>
        public virtual string Attr { get; protected set; }

        /// <summary>
        /// AttrPt
        /// </summary>
        public virtual string AttrPt { get; protected set; }

        /// <summary>
        /// 商品顺序
        /// </summary>
        public virtual int Sort { get; protected set; }

        /// <summary>
        /// SaleCount and Name carry no comment in the table.
        /// </summary>
        public virtual int SaleCount { get; protected set; }

        public virtual string Name { get; protected set; }
    }
}
