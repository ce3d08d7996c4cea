/*
 * An abstract table of attribute rows, with no members of its own.
 */
namespace ETModel
{
	public abstract class BaseAttrConfigCategory : ACategory<BaseAttrConfig>
	{
	}
}
