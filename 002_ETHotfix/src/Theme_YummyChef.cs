/*
 * Chef theme whose successful shop purchases add the bought count to the theme's ProgValue.
 */
using ETModel;


namespace ETHotfix
{
    /// <summary>
    /// 小厨娘定制活动
    /// </summary>
    public class Theme_YummyChef : Theme_HomoTask
    {
        public override string DoShop(Role role, int no, int num = 1)
        {
            string result = base.DoShop(role, no, num);
            // A null result means the base purchase succeeded; any error string skips the progress
            // gain.
            if (result == null)
            {
                Theme theme = role.GetTheme(Index);
                theme.ProgValue += num;
            }
            return result;
        }
    }
}
