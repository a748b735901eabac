/*
 * Creates commands through a pluggable driver, runs queries, scalars and non-queries, and maps
 * results to entities through EntityHelper. Each instance works in one of two modes fixed at
 * construction. With a DbTransactionEx, every call reuses the transaction's connection and never
 * commits. Without one, each call opens and disposes its own connection, and the array overloads
 * wrap their commands in a local transaction that commits or rolls back as a unit. PrepareCommand
 * runs before execution in every path, so the optional partial-SQL rewrite applies uniformly.
 */
using EVDANO.Common;
using EVDANO.DAC.Driver;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using System.Linq;
using System.Text;

namespace EVDANO.DAC
{
    /// <summary>
    /// 封装常用数据库操作
    /// </summary>
    public class SqlHelper
    {
        ///<summary>
        /// 数据操作类
        /// </summary>
        private EVDANO.DAC.Driver.DbDriver Driver;
        /// <summary>
        /// Supplies database-specific pieces used here: keyword formatting through
        /// CheckAndFormatKeyword and the server time query.
        /// </summary>
        private EVDANO.DAC.Dialect.DbDialect Dialect;
        /// <summary>
        /// Left null when the instance is built from a transaction; the connection then comes from
        /// Tran.
        /// </summary>
        protected string ConnString;
        /// <summary>
        /// When non-null, all execution goes through this transaction's connection and committing
        /// is left to its owner.
        /// </summary>
        protected DbTransactionEx Tran;
        #region 对外属性

        /// <summary>
        /// 超时时间
        /// </summary>
        public int CommandTimeout
        { get; set; }
        /// <summary>
        /// 更新时是否记录sql日志
        /// </summary>
        public bool UpdateWithChangeLog
        {
            get { return updatewithlog; }
            set { updatewithlog = value; }
        }
        /// <summary>
        /// Backing field, starting at true.
        /// </summary>
        private bool updatewithlog = true;

        /// <summary>
        /// Copied from the global DACHelper setting when the instance is created, so later changes
        /// to that setting do not reach this instance.
        /// </summary>
        private bool _allowSysSequenceGenerate = DACHelper.AllowSysSequenceGenerate;
        /// <summary>
        /// 获取或设置是否启用在指定数据库环境支持的序号生成器，默认启用程序配置
        /// </summary>
        public bool AllowSysSequenceGenerate
        {
            get { return _allowSysSequenceGenerate; }
            set { _allowSysSequenceGenerate = value; }
        }

        /// <summary>
        /// 指定是否采用SQL参数化传值功能，如果发生异常可以切换该功能\r\n
        /// 采用SQL参数化传值功能后，将自动替换March,为,做保护\r\n
        /// 如果有模糊查询情况，必须显式指定@Value的参数值以完成sql的编译，用old值，而非$Value\r\n
        /// </summary>
        public bool UserPartialSql
        {
            get;
            set;
        }
        #endregion

        #region 构造实例
        ///<summary>
        /// 初始化SqlHelper类的新实例(默认使用配置)。
        ///</summary>
        /// 
        public SqlHelper()
           : this(DACConfig.Current.ConnectionString, DACConfig.Current.DriverType, DACConfig.Current.DialectType)
        {

        }
        /// <summary>
        /// Converts the enum choices into driver and dialect objects and delegates to the internal
        /// constructor.
        /// </summary>
        public SqlHelper(string connectionString, EnumDbDriver driver, EnumDialect dialect)
            : this(connectionString, DbDriverHelper.GetDriver(driver), DialectHelper.GetDialect(dialect))
        { }

        internal SqlHelper(string connectionString, EVDANO.DAC.Driver.DbDriver driver, EVDANO.DAC.Dialect.DbDialect dialect)
        {
            // A string without "Data Source" is taken to be encrypted and is decrypted before use;
            // a string containing it is stored as given.
            if (connectionString.Contains("Data Source") == false)
            {
                connectionString = EVDANO.Common.Crypto.DESHelper.DecryptConnectionion(connectionString);
            }
            Driver = driver;
            Dialect = dialect;
            ConnString = connectionString;
            // Default command timeout, in seconds as ADO.NET measures it.
            CommandTimeout = 30;
            UserPartialSql = false;
        }
        /// <summary>
        /// 事务支持只支持同库共连接的情况，不支持跨数据库的情况；如果需要在一个事务当中连接多个数据库，需要通过分布式事务实现
        /// </summary>
        /// <param name="tran"></param>
        public SqlHelper(DbTransactionEx tran)
        {
            // A null transaction falls back to the configured connection, driver and dialect,
            // decrypting the string the same way as the other constructor.
            if (tran == null)//采用配置里的数据库
            {
                Driver = DACConfig.Current.Driver;
                Dialect = DACConfig.Current.Dialect;
                ConnString = DACConfig.Current.ConnectionString;
                if (ConnString.Contains("Data Source") == false)
                {
                    ConnString = EVDANO.Common.Crypto.DESHelper.DecryptConnectionion(ConnString);
                }
                Tran = null;
            }
            else
            {
                // Driver and dialect are taken from the transaction; ConnString stays null because
                // every call uses the transaction's connection.
                Driver = tran.Driver;
                Dialect = tran.Dialect;
                Tran = tran;
            }
            CommandTimeout = 30;
            UserPartialSql = false;
        }
        #endregion

        #region Create Command That Supports Semantic Sql.

        ///<summary>
        /// 创建支持语义SQL 的Command对象
        ///</summary>
        ///<param name="sql">T-SQL语句</param>
        ///<returns>SqlCommand</returns>
        public DbCommandEx CreateCommandEx(string sql)
        {
            // The DbCommandEx is built with this helper's driver and dialect; a null sql leaves
            // the text to be set later.
            return new DbCommandEx(Driver, Dialect, sql);
        }

        ///<summary>
        /// 创建支持语义SQL 的Command对象
        ///</summary>
        ///<returns>SqlCommand</returns>
        public DbCommandEx CreateCommandEx()
        {
            return CreateCommandEx(null);
        }
        #endregion
        #region Create Command
        ///<summary>
        /// 创建Command对象
        ///</summary>
        ///<param name="sql">T-SQL语句</param>
        ///<returns>SqlCommand</returns>
        public DbCommand CreateCommand(string sql)
        {
            // Provider-specific command from the driver, with this helper's timeout applied; it
            // has no connection until an execute method assigns one.
            DbCommand cmd = Driver.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandTimeout = this.CommandTimeout;
            return cmd;
        }
        ///<summary>
        /// 创建Command对象
        ///</summary>
        ///<returns>SqlCommand</returns>
        public DbCommand CreateCommand()
        {
            // Command with no text yet; CommandText must be set before executing.
            return CreateCommand(null);
        }
        #endregion

        #region Create Others

        /// <summary>
        /// 创建数据适配器
        /// </summary>
        /// <returns></returns>
        public DbDataAdapter CreateDataAdapter()
        {
            // The adapter comes from the driver, so it matches the driver's provider.
            return Driver.CreateDataAdapter();
        }
        /// <summary>
        /// 创建数据库连接
        /// </summary>
        /// <returns></returns>
        public DbConnection CreateConnection()
        {
            // Returns a connection built from ConnString; disposing it is left to the caller.
            return Driver.CreateConnection(ConnString);
        }

        #endregion

        private void PrepareCommand(DbCommand cmd)
        {
            // When enabled, the command text is rewritten by PartialSqlString.Convert using the
            // command's parameters. The flag is off by default, so normally the text runs
            // unchanged.
            if (UserPartialSql)
            {
                string sql = PartialSqlString.Convert(cmd.CommandText, cmd.Parameters);
                cmd.CommandText = sql;
            }
        }

        #region GetTable
        ///<summary>
        /// 获取数据表
        ///</summary>
        ///<param name="sql">SQL语句</param>
        ///<returns>DataTable</returns>
        public DataTable GetTable(string sql)
        {
            DbCommand cmd = CreateCommand(sql);
            return GetTable(cmd);
        }

        ///<summary>
        /// 获取数据表
        ///</summary>
        ///<param name="sqls">SQL语句组</param>
        ///<returns>DataTable</returns>
        public DataTable GetTable(string[] sqls)
        {
            // Each text becomes its own command; the array overload then treats the last one as
            // the query that fills the table.
            List<DbCommand> cmds = new List<DbCommand>();
            foreach (string sql in sqls)
            {
                DbCommand cmd = CreateCommand(sql);
                cmd.CommandTimeout = this.CommandTimeout;
                cmds.Add(cmd);
            }
            return GetTable(cmds.ToArray());
        }

        ///<summary>
        /// 获取数据表
        ///</summary>
        ///<param name="cmd">SqlCommand</param>
        ///<returns>DataTable</returns>
        public DataTable GetTable(DbCommand cmd)
        {
            // Prepared before the connection is attached, so the rewrite sees the text and
            // parameters exactly as the caller set them.
            PrepareCommand(cmd);
            DataTable dt = new DataTable();
            cmd.CommandTimeout = this.CommandTimeout;
            try
            {
                if (Tran != null)
                {
                    // A committed or rolled back ADO.NET transaction typically reports a null
                    // Connection; this guard turns that case into a clear error.
                    if (Tran.Connection == null)
                        throw new InvalidOperationException("事务已终止，已无法再使用");
                    cmd.Connection = Tran.Connection;
                    // Assigning the wrapper uses its implicit conversion, so the command gets the
                    // inner DbTransaction.
                    cmd.Transaction = Tran;
                    new DbDataAdapterEx(CreateDataAdapter()) { SelectCommand = cmd }.Fill(dt);
                }
                else
                {
                    // Without a transaction, a fresh connection is opened for this call alone and
                    // disposed by the using block, even when Fill throws.
                    using (DbConnection conn = Driver.CreateConnection(ConnString))
                    {
                        if (conn.State != System.Data.ConnectionState.Open)
                            conn.Open();
                        cmd.Connection = conn;

                        DbDataAdapterEx da = new DbDataAdapterEx(CreateDataAdapter());
                        // A DbCommandEx is unwrapped so the adapter receives the provider command
                        // it holds.
                        if (cmd is DbCommandEx)
                        {
                            da.SelectCommand = (cmd as DbCommandEx).InnerCommand;
                        }
                        else
                        {
                            da.SelectCommand = cmd;
                        }
                        da.Fill(dt);
                        conn.Close();
                    }
                }

            }
            catch
            {
                // Rethrows unchanged; the catch adds no handling.
                throw;
            }
            return dt;
        }

        ///<summary>
        /// 运行多行SQL语句
        ///</summary>
        ///<param name="cmds">多行SQL语句</param>
        ///<returns>DataTable</returns>
        public DataTable GetTable(DbCommand[] cmds)
        {
            // Runs the commands in order on one connection: every command except the last is
            // executed as a non-query, and only the last one fills the returned table. With three
            // commands, the first two run ExecuteNonQuery and the third's rows are returned. An
            // empty array returns an empty table.
            DataTable dt = new DataTable();
            if (Tran != null)
            {
                if (Tran.Connection == null)
                    throw new InvalidOperationException("事务已终止，已无法再使用");
                for (int i = 0; i < cmds.Length; i++)
                {
                    cmds[i].Connection = Tran.Connection;
                    cmds[i].Transaction = Tran;
                    // Prepared after the connection and transaction are set, unlike in the
                    // single-command overload.
                    PrepareCommand(cmds[i]);
                    if (i == cmds.Length - 1)
                    {
                        new DbDataAdapterEx(CreateDataAdapter()) { SelectCommand = cmds[i] }.Fill(dt);
                    }
                    else
                    {
                        cmds[i].ExecuteNonQuery();
                    }
                }
            }
            else
            {
                using (DbConnection conn = Driver.CreateConnection(ConnString))
                {
                    if (conn.State != System.Data.ConnectionState.Open)
                        conn.Open();
                    // A local transaction makes the batch all-or-nothing: any exception rolls
                    // everything back and is rethrown, and the commit happens only after the last
                    // command succeeds.
                    using (DbTransaction DbTran = conn.BeginTransaction())
                        try
                        {
                            for (int i = 0; i < cmds.Length; i++)
                            {
                                cmds[i].Connection = conn;
                                cmds[i].Transaction = DbTran;
                                PrepareCommand(cmds[i]);
                                if (i == cmds.Length - 1)
                                {
                                    new DbDataAdapterEx(CreateDataAdapter()) { SelectCommand = cmds[i] }.Fill(dt);
                                }
                                else
                                {
                                    cmds[i].ExecuteNonQuery();
                                }
                            }
                            DbTran.Commit();
                        }
                        catch (Exception)
                        {
                            DbTran.Rollback();
                            throw;
                        }
                }
            }
            return dt;
        }
        #endregion

        #region ExecuteDataset
        ///<summary>
        /// 获取数据集
        ///</summary>
        ///<param name="sql">SQL语句</param>
        ///<returns>DataSet</returns>
        public DataSet GetDataSet(string sql)
        {
            // Builds a command carrying the helper's timeout and delegates to the command
            // overload.
            DbCommand cmd = CreateCommand(sql);
            return GetDataSet(cmd);
        }

        ///<summary>
        /// 获取数据集
        ///</summary>
        ///<param name="cmd">SqlCommand</param>
        ///<returns>DataSet</returns>
        public DataSet GetDataSet(DbCommand cmd)
        {
            PrepareCommand(cmd);
            DataSet ds = new DataSet();
            cmd.CommandTimeout = this.CommandTimeout;
            try
            {
                if (Tran != null)
                {
                    if (Tran.Connection == null)
                        throw new InvalidOperationException("事务已终止，已无法再使用");
                    cmd.Connection = Tran.Connection;
                    cmd.Transaction = Tran;
                    new DbDataAdapterEx(CreateDataAdapter()) { SelectCommand = cmd }.Fill(ds);
                }
                else
                {
                    // Same connection-per-call pattern as GetTable: the connection is opened here
                    // and released when the using block ends.
                    using (DbConnection conn = Driver.CreateConnection(ConnString))
                    {
                        if (conn.State != System.Data.ConnectionState.Open)
                            conn.Open();
                        cmd.Connection = conn;
                        new DbDataAdapterEx(CreateDataAdapter()) { SelectCommand = cmd }.Fill(ds);
                    }
                }
            }
            catch
            {
                throw;
            }
            return ds;
        }
        #endregion

        #region ExecuteNonQuery
        ///<summary>
        /// 执行SQL语句(Insert、Update、Delete)
        ///</summary>
        ///<param name="sql">SQL语句</param>
        ///<returns>受影响行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            DbCommand cmd = CreateCommand(sql);
            return ExecuteNonQuery(cmd);
        }
        /// <summary>
        /// 执行多行T-SQL语句
        /// </summary>
        /// <param name="sqls"></param>
        public void ExecuteNonQuery(string[] sqls)
        {
            // Each text becomes a separate command, later run inside one transaction by the array
            // overload.
            List<DbCommand> cmds = new List<DbCommand>();
            foreach (string sql in sqls)
            {
                DbCommand cmd = CreateCommand(sql);
                cmd.CommandTimeout = this.CommandTimeout;
                cmds.Add(cmd);
            }
            ExecuteNonQuery(cmds.ToArray());
        }

        ///<summary>
        /// 执行SQL语句(Insert、Update、Delete)
        ///</summary>
        ///<param name="cmd">SqlCommand(如果事务已在外层开启，本层将不提交事务)</param>
        ///<returns>受影响行数</returns>
        public int ExecuteNonQuery(DbCommand cmd)
        {
            PrepareCommand(cmd);
            // -1 is only the starting value; both branches overwrite it with the count returned by
            // the provider's ExecuteNonQuery.
            int rn = -1;
            cmd.CommandTimeout = this.CommandTimeout;
            try
            {
                if (Tran != null)
                {
                    if (Tran.Connection == null)
                        throw new InvalidOperationException("事务已终止，已无法再使用");
                    cmd.Connection = Tran.Connection;
                    cmd.Transaction = Tran;
                    rn = cmd.ExecuteNonQuery();
                }
                else
                {
                    using (DbConnection conn = Driver.CreateConnection(ConnString))
                    {
                        if (conn.State != System.Data.ConnectionState.Open)
                            conn.Open();
                        cmd.Connection = conn;
                        rn = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                throw;
            }
            return rn;
        }

        ///<summary>
        /// 运行多行SQL语句
        ///</summary>
        ///<param name="cmds">多行SQL语句(采用事务确保一致)</param>
        public void ExecuteNonQuery(DbCommand[] cmds)
        {
            // Inside an outer transaction the commands run in order and nothing is committed here;
            // a failure propagates and the transaction's owner decides whether to roll back.
            if (Tran != null)
            {
                if (Tran.Connection == null)
                    throw new InvalidOperationException("事务已终止，已无法再使用");
                foreach (DbCommand _cmd in cmds)
                {
                    PrepareCommand(_cmd);
                    _cmd.Connection = Tran.Connection;
                    _cmd.Transaction = Tran;
                    _cmd.ExecuteNonQuery();
                }
            }
            else
            {
                using (DbConnection conn = Driver.CreateConnection(ConnString))
                {
                    if (conn.State != System.Data.ConnectionState.Open)
                        conn.Open();
                    // Without an outer transaction, all commands share one local transaction:
                    // either all succeed and commit, or the first failure rolls back the earlier
                    // ones and rethrows.
                    using (DbTransaction DbTran = conn.BeginTransaction())
                        try
                        {
                            foreach (DbCommand cmd in cmds)
                            {
                                PrepareCommand(cmd);
                                cmd.Connection = conn;
                                cmd.Transaction = DbTran;
                                cmd.ExecuteNonQuery();
                            }
                            DbTran.Commit();
                        }
                        catch (Exception)
                        {
                            DbTran.Rollback();
                            throw;
                        }
                }
            }
        }
        #endregion

        #region ExecuteScalar
        ///<summary>
        /// 执行SQL语句(Select)
        ///</summary>
        ///<param name="sql">SQL语句</param>
        ///<returns>第一行的首列</returns>
        public object ExecuteScalar(string sql)
        {
            DbCommand cmd = CreateCommand(sql);
            return ExecuteScalar(cmd);
        }

        ///<summary>
        /// 执行SQL语句(Select)
        ///</summary>
        ///<param name="cmd">SqlCommand</param>
        ///<returns>第一行的首列</returns>
        public object ExecuteScalar(DbCommand cmd)
        {
            // ADO.NET ExecuteScalar returns null when the query yields no rows and DBNull when the
            // first cell is null; both reach the caller as is.
            object rn = null;
            cmd.CommandTimeout = this.CommandTimeout;
            PrepareCommand(cmd);
            try
            {
                if (Tran != null)
                {
                    if (Tran.Connection == null)
                        throw new InvalidOperationException("事务已终止，已无法再使用");
                    cmd.Connection = Tran.Connection;
                    cmd.Transaction = Tran;
                    rn = cmd.ExecuteScalar();
                }
                else
                {
                    using (DbConnection conn = Driver.CreateConnection(ConnString))
                    {
                        if (conn.State != System.Data.ConnectionState.Open)
                            conn.Open();
                        cmd.Connection = conn;
                        rn = cmd.ExecuteScalar();
                    }
                }
            }
            catch
            {
                throw;
            }
            return rn;
        }

        /// <summary>
        /// 获取数据库时间，数据库不支持时返回本机时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetDBTime()
        {
            // The database clock is used only when the dialect supports it and supplies a
            // non-empty query; otherwise the local machine's time is returned. The scalar is cast
            // directly, so a result that is not a DateTime throws InvalidCastException.
            if (Dialect.SupportDBTimeSelect && !string.IsNullOrEmpty(Dialect.DBTimeSelectSQL))
            {
                return (DateTime)ExecuteScalar(Dialect.DBTimeSelectSQL);
            }
            return DateTime.Now;
        }
        #endregion

        #region CreateEntity...From SQL Result 
        /// <summary>
        /// Creates a new EntityHelper on each call, bound to the same transaction or connection
        /// settings as this helper and carrying its AllowSysSequenceGenerate choice. Entity
        /// operations therefore run in this helper's mode.
        /// </summary>
        private EntityHelper GetEntityHelper()
        {
            if (Tran != null)
            {
                return new EntityHelper(Tran) { AllowSysSequenceGenerate = AllowSysSequenceGenerate };
            }
            return new EntityHelper(ConnString, DbDriverHelper.GetDriver(Driver), DialectHelper.GetDialect(Dialect)) { AllowSysSequenceGenerate = AllowSysSequenceGenerate };
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="sql"></param>
        /// <returns></returns>
        public TEntity SelectSingle<TEntity>(string sql) where TEntity : class
        {
            // Each Select call builds a fresh EntityHelper, so settings changed on this helper
            // apply from the next call onward.
            return GetEntityHelper().SelectSingle<TEntity>(sql);
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public TEntity SelectSingle<TEntity>(DbCommand cmd)
            where TEntity : class
        {
            return GetEntityHelper().SelectSingle<TEntity>(cmd);
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="sql"></param>
        /// <returns></returns>
        public List<TEntity> SelectMany<TEntity>(string sql) where TEntity : class
        {
            return GetEntityHelper().SelectMany<TEntity>(sql);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public List<TEntity> SelectMany<TEntity>(DbCommand cmd)
            where TEntity : class
        {
            return GetEntityHelper().SelectMany<TEntity>(cmd);
        }

        /// <summary>
        /// 查询全部
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <returns></returns>
        public List<TEntity> SelectAll<TEntity>() where TEntity : class
        {
            return GetEntityHelper().SelectAll<TEntity>();
        }

        #endregion

        #region GetConverter
        /// <summary>
        /// 返回一个实体转换器
        /// </summary>
        /// <returns></returns>
        public EntityDataTableConverter.EntityConverter GetConverter()
        {
            // Oracle dialects get EmitEntityDataTableConverterNew; every other dialect gets
            // EmitEntityDataTableConverter.
            if (Dialect is EVDANO.DAC.Dialect.Oracle)
            {
                return new EntityDataTableConverter.EmitEntityDataTableConverterNew();
            }
            else
                return new EntityDataTableConverter.EmitEntityDataTableConverter();
        }

        #endregion

        #region Other
        /// <summary>
        /// 为实体生成Select语句,SELECT中的表采用主表名及属性附加表名,where条件后请补上别名
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public string GenerateEntitySelectClause(Type entityType)
        {
            EntityCore.EntityInfo entityInfo = EntityCore.EntityAnaliser.GetEntityInfo(entityType);

            // Fields come from GenerateEntityFieldClause, and the table is the entity's mapped
            // table name passed through the dialect's CheckAndFormatKeyword.
            string sql = "select {0} from {1}";//from 表
            string fieldslist = GenerateEntityFieldClause(entityType);
            return string.Format(sql, fieldslist, Dialect.CheckAndFormatKeyword(entityInfo.MappingInfo.TableName));
        }

        /// <summary>
        /// 为实体生成Select语句中选择的字段列表
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public string GenerateEntityFieldClause(Type entityType)
        {
            EntityCore.EntityInfo entityInfo = EntityCore.EntityAnaliser.GetEntityInfo(entityType);

            StringBuilder sb = new StringBuilder();
            bool appended = false;
            // Only properties flagged IsDBField are listed; from the second field on, each is
            // preceded by a line break and ", ".
            foreach (EntityCore.EntityPropertyInfo f in entityInfo.Fields)
            {
                if (f.IsDBField)
                {
                    if (appended)
                    {
                        sb.Append(Environment.NewLine);
                        sb.Append(", ");
                    }
                    string fieldName = Dialect.CheckAndFormatKeyword(f.MappingInfo.FieldName);
                    string tableName = f.TableName;
                    // A field without its own table falls back to the entity's mapped table; with
                    // neither, the bare field name is emitted. For fields Id and Name mapped to
                    // table T, the result is T.Id, a line break, then ", T.Name", with each part
                    // formatted by the dialect.
                    if (string.IsNullOrEmpty(tableName) && entityInfo.MappingInfo != null)
                    {
                        tableName = entityInfo.MappingInfo.TableName;
                    }
                    string fieldName2 = "";
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        fieldName2 = Dialect.CheckAndFormatKeyword(tableName) + "." + fieldName;
                    }
                    else
                        fieldName2 = fieldName;

                    sb.Append(fieldName2);
                    appended = true;
                }
            }

            return sb.ToString();

        }


        /// <summary>
        /// 根据实体删除
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int Delete(object entity)
        {
            // Entity-based delete; it returns the count from EntityHelper.Delete and joins this
            // helper's transaction when one is set.
            EntityHelper eh = GetEntityHelper();
            return eh.Delete(entity);
        }

        /// <summary>
        /// Entity-based update, run through an EntityHelper bound to this helper's transaction or
        /// connection.
        /// </summary>
        public int Update(object entity)
        {
            EntityHelper eh = GetEntityHelper();
            return eh.Update(entity);
        }

        /// <summary>
        /// Inserts the entity through EntityHelper; sequence generation follows
        /// AllowSysSequenceGenerate.
        /// </summary>
        public void Create(object entity)
        {
            EntityHelper er = GetEntityHelper();
            er.Insert(entity);
        }
        /// <summary>
        /// Builds and runs one INSERT from name/value pairs, listing the columns in the given
        /// order. A ReplaceString entry puts its value's text straight into the SQL, and a null
        /// value becomes the literal null. Any other entry gets a driver-formatted placeholder and
        /// a matching parameter, with null sent as DBNull.
        /// </summary>
        public void Insert(string tableName, List<ParameterValue> fieldsName)
        {

            StringBuilder colbuilder = new StringBuilder();
            StringBuilder valbuilder = new StringBuilder();
            bool appended = false;
            DbCommandEx cmd = this.CreateCommandEx();

            foreach (ParameterValue col in fieldsName)
            {
                if (appended == true)
                {
                    colbuilder.Append(",");
                    valbuilder.Append(",");
                }
                // Column names are written as given, with no keyword formatting by the dialect.
                colbuilder.AppendLine(col.Name);
                if (col.ReplaceString == true)
                {
                    if (col.Value == null)
                        valbuilder.Append("null");
                    else
                        valbuilder.AppendLine(col.Value.ToString());
                }
                else
                {
                    valbuilder.AppendLine(Driver.FormatNameForSql(col.Name));
                    DbParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = col.Name;
                    parameter.Value = col.Value == null ? DBNull.Value : col.Value;
                    cmd.Parameters.Add(parameter);
                }
                appended = true;
            }

            // For column A as a parameter and column B with ReplaceString and value 5, the text is
            // insert into T( then A, then ,B, then ) values( then A's placeholder, then ,5, then
            // ), with line breaks after each item.
            string sql = string.Format("insert into " + tableName + "(\r\n{0}) values(\r\n{1})", colbuilder, valbuilder);

            cmd.CommandText = sql;
            // Runs through the single-command path, so it joins Tran when one is set and otherwise
            // uses its own connection.
            this.ExecuteNonQuery(cmd);

        }

        /// <summary>
        /// 如果如果匹配更新数据，则返回受影响条数；如果不存在匹配更新项，则返回 -1 ；注，如果更新值和原数据值相同也会返回 -1
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fieldsName"></param>
        /// <param name="keysName"></param>
        /// <returns></returns>
        public int Update(string tableName, List<ParameterValue> fieldsName, List<ParameterValue> keysName)
        {
            StringBuilder colbuilder = new StringBuilder();
            StringBuilder keywherebuilder = new StringBuilder();
            DbCommandEx cmd = this.CreateCommandEx();
            bool appended = false;
            // Each field becomes Name=value text or Name=placeholder with a parameter, separated
            // by commas, following the same ReplaceString rules as Insert.
            foreach (ParameterValue col in fieldsName)
            {
                if (appended == true)
                {
                    colbuilder.Append(",");
                }
                if (col.ReplaceString == true)
                {
                    if (col.Value == null)
                        colbuilder.AppendLine(col.Name + "=null");
                    else
                        colbuilder.AppendLine(col.Name + "=" + col.Value.ToString());
                }
                else
                {
                    colbuilder.AppendLine(col.Name + "=" + Driver.FormatNameForSql(col.Name));
                    DbParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = col.Name;
                    parameter.Value = col.Value == null ? DBNull.Value : col.Value;
                    cmd.Parameters.Add(parameter);
                }
                appended = true;
            }
            appended = false;
            // Key conditions follow the same rules and are joined with " and ".
            foreach (ParameterValue key in keysName)
            {
                if (appended == true)
                {
                    keywherebuilder.Append(" and ");
                }
                if (key.ReplaceString == true)
                {
                    if (key.Value == null)
                        keywherebuilder.AppendLine(key.Name + "=null");
                    else
                        keywherebuilder.AppendLine(key.Name + "=" + key.Value.ToString());
                }
                else
                {
                    keywherebuilder.AppendLine(key.Name + "=" + Driver.FormatNameForSql(key.Name));
                    DbParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = key.Name;
                    parameter.Value = key.Value == null ? DBNull.Value : key.Value;
                    cmd.Parameters.Add(parameter);
                }
                appended = true;
            }
            // For field X and key Id, both sent as parameters, the SQL is update T set, X= its
            // placeholder, where, Id= its placeholder, with line breaks between the parts; the
            // result is the count from ExecuteNonQuery(DbCommand).
            string sql = string.Format("update " + tableName + " set\r\n{0}where\r\n{1}", colbuilder, keywherebuilder);
            cmd.CommandText = sql;
            return this.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// 如果删除成功，则返回受影响条数；如果没有相应项，则返回 -1 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="keysName"></param>
        /// <returns></returns>
        public int Delete(string tableName, List<ParameterValue> keysName)
        {
            StringBuilder keywherebuilder = new StringBuilder();
            DbCommandEx cmd = this.CreateCommandEx();
            bool appended = false;
            // Builds the WHERE clause the same way as Update's key list; the returned value is the
            // count from ExecuteNonQuery(DbCommand).
            foreach (ParameterValue key in keysName)
            {
                if (appended == true)
                {
                    keywherebuilder.Append(" and ");
                }
                if (key.ReplaceString == true)
                {
                    if (key.Value == null)
                        keywherebuilder.AppendLine(key.Name + "=null");
                    else
                        keywherebuilder.AppendLine(key.Name + "=" + key.Value.ToString());
                }
                else
                {
                    keywherebuilder.AppendLine(key.Name + "=" + Driver.FormatNameForSql(key.Name));
                    DbParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = key.Name;
                    parameter.Value = key.Value == null ? DBNull.Value : key.Value;
                    cmd.Parameters.Add(parameter);
                }
                appended = true;
            }
            string sql = string.Format("delete from " + tableName + " where {0}", keywherebuilder);
            cmd.CommandText = sql;
            return this.ExecuteNonQuery(cmd);
        }
        /// <summary>
        /// 获取sql的总数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public long GetTotalCount(string sql)
        {
            // SqlGrammarHelper derives a count query from the given SQL for this dialect.
            SqlGrammarHelper h = new SqlGrammarHelper(DialectHelper.GetDialect(Dialect));
            string totalsql = h.GetTotalSql(sql);
            //总数，数字类型
            string total0 = this.ExecuteScalar(totalsql).ToString();
            long total = 0;
            // The scalar is read as text and parsed; text that does not parse as a long leaves
            // total at 0.
            long.TryParse(total0, out total);
            return total;
        }
        /// <summary>
        /// 指定表名，获取表的总数
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public long GetTableTotalCount(string tableName)
        {
            // Wraps the table name in select * so the generic count path can be reused.
            string sql = string.Format("select * from {0}", tableName);
            return GetTotalCount(sql);
        }
        /// <summary>
        /// 获取sql数据的分页数据
        /// </summary>
        /// <param name="sqlTable">表名或者复杂sql</param>
        /// <param name="total">返回值，总数</param>
        /// <param name="OrderColumeName">排序的列名</param>
        /// <param name="page_number">当前页数</param>
        /// <param name="page_size">页大小</param>
        /// <returns></returns>
        public List<TEntity> GetPage<TEntity>(string sqlTable, out long total, string OrderColumeName, int page_number = 1, int page_size = 50) where TEntity : class
        {
            // An order column is required because it is passed to the paging SQL.
            if (string.IsNullOrEmpty(OrderColumeName))
            {
                throw new ArgumentException("OrderColumeName参数不能为空");
            }
            List<TEntity> lst = new List<TEntity>();
            total = GetTotalCount(sqlTable);
            // A zero count returns an empty list without running the page query.
            if (total == 0)
            {
                return lst;
            }
            //用于后面的计算
            NEDAC_ModelPage p = new NEDAC_ModelPage();
            // A zero page number or size falls back to 1 or 50 here; for example, page_number 0
            // with page_size 20 becomes page 1 of size 20. The model is filled with these adjusted
            // values before its start_index and end_index are read.
            p.page_number = page_number == 0 ? 1 : page_number;
            p.page_size = page_size == 0 ? 50 : page_size;
            p.total_count = total;
            SqlGrammarHelper h = new SqlGrammarHelper(DialectHelper.GetDialect(Dialect));

            // The page query receives the model's indices along with the caller's page_number and
            // page_size as passed in, not the defaulted ones.
            string pagesql = h.GetPageSql(sqlTable, p.start_index, p.end_index, page_number, page_size, OrderColumeName);

            // Rows are mapped to TEntity through SelectMany, inside Tran when one is set.
            lst = this.SelectMany<TEntity>(pagesql);
            return lst;
        }
        #endregion

    }
}
