using System.Data;
using System.Data.Common;

namespace EVDANO.DAC
{
    /// <summary>
    /// 支持与驱动无关的参数写法的命令
    /// </summary>
    public interface IDbCommandEx
    {
        DbParameter AddParameterValue(object value, DbType dbtype);

        DbParameter AddParameterValue(string name, object value, DbType dbtype);

        DataTable GetTable();

        DataSet GetDataSet();
    }
}
