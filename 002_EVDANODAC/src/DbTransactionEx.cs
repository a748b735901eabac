/*
 * Wraps an ADO.NET DbTransaction together with the connection string, driver and dialect it was
 * opened with, so SqlHelper and EntityHelper can rebuild their settings from the transaction
 * alone. Commit, Rollback, Connection and IsolationLevel pass straight to the wrapped transaction.
 * An implicit conversion lets the wrapper be assigned wherever a DbTransaction is expected, such
 * as DbCommand.Transaction.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace EVDANO.DAC
{
    /// <summary>
    /// 事务包装类
    /// </summary>
    public sealed class DbTransactionEx : MarshalByRefObject, IDbTransaction, System.IDisposable
    {
        internal DbConnection Conn { get; set; }
        private DbTransaction innerTran;
        /// <summary>
        /// 数据库连接串
        /// </summary>
        internal string ConnectionString { get; set; }
        internal EVDANO.DAC.Dialect.DbDialect Dialect { get; set; }

        /// <summary>
        /// Excluded from Json.NET serialization.
        /// </summary>
        [JsonIgnore]
        internal EVDANO.DAC.Driver.DbDriver Driver { get; set; }
        private DbTransaction InnerTran
        {
            get { return innerTran; }
            set { innerTran = value; }
        }

        /// <summary>
        /// Lets code write cmd.Transaction = tran; the wrapped transaction is what the command
        /// actually receives.
        /// </summary>
        public static implicit operator System.Data.Common.DbTransaction(DbTransactionEx tran)
        {
            return tran.InnerTran;
        }

        internal DbTransactionEx(DbTransaction innertran, string connStr, EVDANO.DAC.Driver.DbDriver driver, EVDANO.DAC.Dialect.DbDialect dialect)
        {
            InnerTran = innertran;
            Dialect = dialect;
            Driver = driver;
            this.ConnectionString = connStr;
        }
        public void Commit()
        {
            InnerTran.Commit();
        }
        public DbConnection Connection
        {
            get { return InnerTran.Connection; }
        }

        public IsolationLevel IsolationLevel
        {
            get { return InnerTran.IsolationLevel; }
        }
        public void Rollback()
        {
            InnerTran.Rollback();
        }
        #region IDbTransaction 成员
        public void Dispose()
        {
            // A second call finds nothing left to release.
            if (InnerTran == null)
                return;
            // Releases the inner transaction before the connection it runs on; that connection is
            // disposed only when Conn was assigned.
            InnerTran.Dispose();
            InnerTran = null;
            if (Conn != null)
            {
                Conn.Dispose();
            }
        }
        IDbConnection IDbTransaction.Connection
        {
            get
            {
                return InnerTran.Connection;
            }
        }
        #endregion
    }
}
