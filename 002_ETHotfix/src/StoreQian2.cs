/*
 * Reuses StoreQian's callback handling with its own name, mall category and default secret. It
 * translates product ids for app 1470 to and from the form bundle prefix, a dot, and the product's
 * QQ2 value.
 */
using System.Collections.Generic;

namespace ETHotfix
{
	public class StoreQian2 : StoreQian
	{
		public static Dictionary<int, string> s_Key2AppId = new Dictionary<int, string>
		{
			{ 1470, "com.zennovio" }
		};

		public override string Name { get { return "qqsy2"; } }

		public override EmallConfigCategory MallCategory => EmallQQConfigCategory.Instance;

		protected override string DefaultSecret => "YOUR_QIAN_APP_SECRET_1470";

		protected override string ToRemoteProduct(int appId, string product)
		{
			// For a known app id the remote id is the bundle prefix plus "." plus the product's
			// QQ2 value; other app ids use the base mapping.
			if (s_Key2AppId.TryGetValue(appId, out string bundleId))
			{
				var c = ChargeConfigCategory.Instance.GetProduct(product);
				return bundleId + "." + c.QQ2;
			}

			return base.ToRemoteProduct(appId, product);
		}

		protected override string ToLocalProduct(int appId, string remoteProduct)
		{
			if (s_Key2AppId.TryGetValue(appId, out string bundleId))
			{
				var ppp = bundleId + ".";
				// The prefix is stripped if present. Unlike StoreHive, the ProductId that is found
				// is returned without passing through ChargeConfig.ToLocalProduct.
				var r = remoteProduct.StartsWith(ppp) ? remoteProduct.Substring(ppp.Length) : remoteProduct;

				return ChargeConfigCategory.Instance.GetOtherProduct(r).ProductId;
			}

			return base.ToLocalProduct(appId, remoteProduct);
		}
	}
}
