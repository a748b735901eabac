/*
 * Wraps a provider's data adapter and forwards the select command and Fill calls to it, unwrapping
 * a DbCommandEx so that the provider adapter receives its own command type.
 */
using System.Data;
using System.Data.Common;

namespace EVDANO.DAC
{
    /// <summary>
    /// 把工作交给驱动的数据适配器；DbCommandEx作为SelectCommand时，交给内部适配器的是它的InnerCommand
    /// </summary>
    internal class DbDataAdapterEx : DbDataAdapter
    {
        private readonly DbDataAdapter inner;

        public DbDataAdapterEx(DbDataAdapter inner)
        {
            this.inner = inner;
        }

        public new DbCommand SelectCommand
        {
            get { return inner.SelectCommand; }
            // This property hides the base one instead of overriding it, so it reaches the inner
            // adapter only when called through a DbDataAdapterEx reference.
            set { inner.SelectCommand = value is DbCommandEx ? ((DbCommandEx)value).InnerCommand : value; }
        }

        public new int Fill(DataTable dataTable)
        {
            return inner.Fill(dataTable);
        }

        public override int Fill(DataSet dataSet)
        {
            return inner.Fill(dataSet);
        }
    }
}
