// Placeholder until Theme_VoidClashBattle.cs is joined.
namespace ETHotfix
{
	public class Theme_VoidClashBattle { }
}
