/*
 * Shop entry category over PlayShopConfig rows; GetFirst fetches the row stored under key 0 of the
 * base dictionary.
 */
using ETModel;

namespace ETHotfix
{
    public abstract class PlayShopConfigCategory : ACategory<PlayShopConfig>
    {
        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        public PlayShopConfig GetFirst()
        {
            return dict.GetValue(0);
        }
    }
}
