/*
 * After the base rank logging, also queries members 1 to count of ranking 1998 for this theme and
 * its rank date.
 */
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// 集结抽卡
    /// </summary>
    public class Theme_RallyDraw : Theme_RankHomoTask
    {
        protected override async ETTask LogTARank(int count)
        {
            await base.LogTARank(count);
            int rankId = 1998;
            await Api.Rank.QueryMembersAsync(rankId, ID, 1, count, RankDate);
        }
    }
}
