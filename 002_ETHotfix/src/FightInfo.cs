/*
 * Pairs a unit id with two Fix64 distance values, filled in by the constructor.
 */
namespace ETHotfix
{
	public class FightInfo
	{
		public long UnitId;
		public Fix64 Distance;
		public Fix64 DistanceY;

		public FightInfo(long uid, Fix64 distance, Fix64 distanceY)
		{
			UnitId = uid;
			Distance = distance;
			DistanceY = distanceY;
		}
	}
}
