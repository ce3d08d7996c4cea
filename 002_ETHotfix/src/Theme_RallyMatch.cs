/*
 * Rally match theme reported as unsupported, whose timer start does nothing.
 */
using ETModel;


namespace ETHotfix
{
    /// <summary>
    /// 三国集结赛
    /// </summary>
    public class Theme_RallyMatch : Theme_RankTask
    {
        public override bool Support { get => false;  }
        protected override void StartTimer() { }
    }
}
