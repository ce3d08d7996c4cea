using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A row whose attributes are its numbered columns Attr1/AttrValue1, Attr2/AttrValue2, ...,
	/// read with EquipHelper.BuildMulti.
	/// </summary>
	public class MultiAttrConfig : IConfig
	{
	}
}
