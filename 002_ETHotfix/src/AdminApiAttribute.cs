/*
 * Marks a method as an admin API operation, carrying its AdminOper and target AppType, which
 * defaults to AppType.All when only the operation is given.
 */
using System;
using ETModel;

namespace ETHotfix
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class AdminApiAttribute : Attribute
    {
        public AppType AppType { get; private set; }
        public AdminOper Oper { get; private set; }

        public AdminApiAttribute(AdminOper oper) : this(oper, AppType.All) { }

        public AdminApiAttribute(AdminOper oper, AppType appType)
        {
            Oper = oper;
            AppType = appType;
        }
    }
}
