/*
 * Checks that the fetter level of throne set 1 follows the lowest star among its thrones, on a
 * role built in memory; the constructor starts the server before each test. With only 5001 at five
 * stars the level is 0; adding 5003 at one star gives 1, and raising 5003 to three gives 2.
 */
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class ThroneTests
	{
		public ThroneTests()
		{
			TestServer.Start();
		}

		[Fact]
		public void FetterLevel_FollowsTheLowestStarOfTheSet_AMissingThroneReachesNoTier()
		{
			ThroneFetterAttrConfigCategory fetters = ThroneFetterAttrConfigCategory.Instance;
			Role role = new Role(2702, "t27fetter", new DData());
			role.Thrones.New("5001", new DData("st", 5));
			Assert.Equal(0, fetters.GetFetterLevel(role.Thrones.Get, 1));
			role.Thrones.New("5003", new DData("st", 1));
			Assert.Equal(1, fetters.GetFetterLevel(role.Thrones.Get, 1));
			role.Thrones.New("5003", new DData("st", 3));
			Assert.Equal(2, fetters.GetFetterLevel(role.Thrones.Get, 1));
			// Tier 2 of set 1 lists HeroHp and then HeroAtk.
			Assert.Equal(new[] { "HeroHp", "HeroAtk" }, fetters.GetConfig(1, 2).GetAttrs().ConvertAll(a => a.Attr));
		}
	}
}
