using System;

namespace EVDANO.DAC.DbSchema
{
    /// <summary>
    /// 数据库视图
    /// </summary>
    [Serializable]
    public class DbSchemaView
    {
        /// <summary>
        /// 视图名称
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 视图所属数据库用户
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewName"></param>
        public DbSchemaView(string viewName)
        {
            // Name is set only here; Owner can be set afterwards.
            Name = viewName;
        }

        /// <summary>
        /// 字符串形式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // An empty or null Owner gives just the name; otherwise the result is "owner.name",
            // e.g. Owner "dbo" and Name "Orders" give "dbo.Orders".
            if (string.IsNullOrEmpty(Owner))
            {
                return Name;
            }
            else
            {
                return Owner + "." + Name;
            }
        }
    }
}
