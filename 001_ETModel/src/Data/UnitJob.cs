/*
 * An enum of unit jobs: None is 0, then three others numbered 1 to 3.
 */
namespace ETModel
{
	public enum UnitJob
	{
		None = 0,
		Warrior = 1,
		Archer = 2,
		Mage = 3,
	}
}
