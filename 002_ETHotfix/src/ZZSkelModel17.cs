// Placeholders until the role services are written; delete each as it is written.
namespace ETHotfix
{
	public class GiftPackComponent { }
	public class TimeFactory { }
}
namespace ETModel
{
	public class TeamEns { }
}
