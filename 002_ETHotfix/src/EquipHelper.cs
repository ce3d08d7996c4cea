using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	public static class EquipHelper
	{
		/// <summary>
		/// The attribute and value pairs of a row's numbered columns (Attr1/AttrValue1, Attr2/...),
		/// up to the first number the row lacks; an empty attribute name is skipped.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, Fix64>> BuildMulti(IConfig config, string attrColumn, string valueColumn)
		{
			for (int i = 1; config.DB.ContainsKey(attrColumn + i); i++)
			{
				string attr = config.QueryString(attrColumn + i);
				if (!string.IsNullOrEmpty(attr))
				{
					yield return new KeyValuePair<string, Fix64>(attr, config.QueryFix64(valueColumn + i));
				}
			}
		}
	}
}
