/*
 * Holds the shared data-access plumbing: thin reflection wrappers over Type, an exception that
 * carries the failing SQL text and its parameters, a weighted random key picker, and static
 * helpers that open transactions and connections and map dialect names, enum values and dialect
 * objects onto one another. Most DACHelper members read DACConfig.Current on each access, so they
 * follow whatever defaults it holds at that moment. The public BeginTransaction overloads all
 * funnel into the internal overload that takes driver and dialect objects. Enum values become
 * those objects through DbDriverHelper.GetDriver and DialectHelper.GetDialect before any
 * connection is made.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Data.OracleClient;
using System.Xml.Serialization;
using System.Data.SQLite;
using System.Data.Odbc;
using MySql.Data.MySqlClient;
using System.Diagnostics;
namespace SqlSugar
{
    /// <summary>
    /// GetTypeInfo hands back the same Type it receives, so each wrapper forwards straight to the
    /// matching member of System.Type and adds no logic of its own.
    /// </summary>
    public static class ReflectionExtensions
    {
        public static Type GetTypeInfo(this Type typeInfo)
        {
            return typeInfo;
        }
        public static Type[] GetGenericArguments(this Type type)
        {
            return GetTypeInfo(type).GetGenericArguments();
        }
        public static Boolean IsGenericType(this Type type)
        {
            return GetTypeInfo(type).IsGenericType;
        }
        public static PropertyInfo[] GetProperties(this Type type)
        {
            return GetTypeInfo(type).GetProperties();
        }
        public static PropertyInfo GetProperty(this Type type, String name)
        {
            return GetTypeInfo(type).GetProperty(name);
        }
        /// <summary>
        /// 获取Field
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name">字段名</param>
        /// <returns></returns>
        public static FieldInfo GetField(this Type type, String name)
        {
            return GetTypeInfo(type).GetField(name);
        }
        public static Boolean IsEnum(this Type type)
        {
            return GetTypeInfo(type).IsEnum;
        }
        /// <summary>
        /// 获取方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name">方法名</param>
        /// <returns></returns>
        public static MethodInfo GetMethod(this Type type, String name)
        {
            return GetTypeInfo(type).GetMethod(name);
        }
        /// <summary>
        /// 获取方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name">方法名</param>
        /// <param name="types">方法参数类型</param>
        /// <returns></returns>
        public static MethodInfo GetMethod(this Type type, String name, Type[] types)
        {
            return GetTypeInfo(type).GetMethod(name, types);
        }
        public static ConstructorInfo GetConstructor(this Type type, Type[] types)
        {
            return GetTypeInfo(type).GetConstructor(types);
        }
        public static bool IsValueType(this Type type)
        {
            return GetTypeInfo(type).IsValueType;
        }
        /// <summary>
        /// IsClass is true for every reference type that is not an interface, so strings, arrays
        /// and delegates also count as entities here.
        /// </summary>
        public static bool IsEntity(this Type type)
        {
            return GetTypeInfo(type).IsClass;
        }
        /// <summary>
        /// ReflectedType is the type the MethodInfo was obtained through, which can differ from
        /// DeclaringType for an inherited method.
        /// </summary>
        public static Type ReflectedType(this MethodInfo method)
        {
            return method.ReflectedType;
        }
    }
}
namespace SqlSugar
{
    /// <summary>
    /// Attaches the SQL text and its parameter object to an exception. Only the constructor that
    /// takes an inner exception fills the extra diagnostic fields; the others leave them null.
    /// </summary>
    public class SqlSugarException : Exception
    {
        /// <summary>
        /// These public fields share names with members of Exception and hide them, so code holding
        /// a SqlSugarException reads the field while code holding a plain Exception reads the base
        /// property.
        /// </summary>
        public Exception InnerException;
        public String StackTrace;
        public MethodBase TargetSite;
        public String Source;
        public SqlSugarException(String message) : base(message) { }
        public SqlSugarException(SqlSugarClient context, String message, String sql)
            : base(message)
        {
            this.Sql = sql;
        }
        public SqlSugarException(SqlSugarClient context, String message, String sql,object pars)
            : base(message)
        {
            this.Sql = sql;
            this.Parametres = pars;
        }
        /// <summary>
        /// The message is taken from ex and ex becomes the base inner exception, so the original
        /// error stays reachable through Exception.InnerException.
        /// </summary>
        public SqlSugarException(SqlSugarClient context, Exception ex, String sql,object pars)
            : base(ex.Message, ex)
        {
            this.Sql = sql;
            this.Parametres = pars;
            // The base InnerException is ex itself; this hiding field copies the inner exception of ex.
            this.InnerException = ex.InnerException;
            this.StackTrace = ex.StackTrace;
            this.TargetSite = ex.TargetSite;
            this.Source = ex.Source;
        }
        public SqlSugarException(SqlSugarClient context, String message,object pars)
            : base(message)
        {
            this.Parametres = pars;
        }
        /// <summary>
        /// Sql is set only by the constructors that take it; the constructor taking just a message
        /// and pars leaves it null.
        /// </summary>
        public String Sql {get;set;}
        public object Parametres { get;set;}
    }
    /// <summary>
    /// Built only from a message, so Sql and Parametres stay null.
    /// </summary>
    public class VersionExceptions : SqlSugarException
    {
        public VersionExceptions(String message) : base(message) { }
    }
}

namespace SqlSugar
{
    /// <summary>
    /// Values act as relative weights, so a key with weight 3 comes up about three times as often
    /// as a key with weight 1.
    /// </summary>
    public class UtilRandom
    {
        /// <summary>
        /// 根据传来的字典参数，返回调用者想要的随机对象
        /// </summary>
        /// <param name="pars">Dictionary（key代表返回的信息，value代表的是概率）</param>
        /// <returns>添加的时候有什么，返回来的时候就是什么</returns>
        public static int GetRandomIndex(Dictionary<int, int> pars)
        {
            // Weights are summed as int. If the total falls below zero, Random.Next throws
            // ArgumentOutOfRangeException, because its upper bound would then be under its lower
            // bound of 1.
            int total = 0;/*概率总和*/
            foreach (KeyValuePair<int, int> p in pars)
            {
                total += p.Value;/*总和概率值*/
            }
            // Random.Next excludes its upper bound, so the draw is 1..total. With {10:1, 20:3},
            // total is 4 and the draw is 1, 2, 3 or 4. A draw of 1 picks key 10, and 2 to 4 pick
            // key 20. An empty dictionary gives 0.
            int random;
            // System.Random is not safe for concurrent use, so each draw here locks the shared
            // instance. The lock only protects other draws that take the same lock on the public
            // field.
            lock (Random)
            {
                random = Random.Next(1,total + 1);/*获取一个[1, 总概率]范围内的随机整数*/
            }
            // index is overwritten with each key in turn. If the draw matches no range, as when
            // every weight is zero and the draw is 1, the last key visited is returned.
            int index = default(int);
            int random_lt_bound = 0;
            foreach (var p in pars)
            {
                // beginning is the pair's position in enumeration order. For the first pair
                // low_bound is 0; for later pairs it is the running total of the weights before
                // them.
                int beginning = pars.ToList().IndexOf(p);/*根据循环到的key从总字典中获取索引号*/
                int low_bound = beginning == 0 ? 0 : random_lt_bound;/*获取概率值需要获取的两个范围，概率下界*/
                random_lt_bound += p.Value;/*循环中每次增加一个概率，就是上界*/
                index = p.Key;/*获取需要的返回参数*/
                // Each range takes its upper bound and not its lower one, so each key gets as many
                // draws as its weight.
                if (random > low_bound && random <= random_lt_bound)/*判断：落在哪个区域就返回哪个区域的参数*/
                    break;
            }
            return index;/*返回的是我们自己添加的那部分随机内容*/
        }
        /// <summary>
        /// One shared instance serves all calls, one draw at a time.
        /// </summary>
        public static Random Random = new Random();
    }
}


namespace EVDANO.DAC
{
    /// <summary>
    /// 数据库访问辅助类，简化有些方法调用的编写
    /// </summary>
    public class DACHelper
    {
        /// <summary>
        /// 启动读已提交（ReadCommitted）事务 连接默认数据库
        /// </summary>
        /// <returns>Transaction 对象</returns>
        public static DbTransactionEx BeginTransaction()
        {
            // Equivalent to the IsolationLevel overload with ReadCommitted on the default
            // connection.
            return BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 启动事务 连接默认数据库
        /// </summary>
        /// <param name="il">指定事务的 IsolationLevel。 </param>
        /// <returns>Transaction 对象</returns>
        public static DbTransactionEx BeginTransaction(IsolationLevel il)
        {
            // Connection string, driver type and dialect type are read from DACConfig.Current at
            // call time and passed on as values.
            return BeginTransaction(il, DACConfig.Current.ConnectionString,
                DACConfig.Current.DriverType, DACConfig.Current.DialectType);
        }

        /// <summary>
        /// 启动读已提交（ReadCommitted）事务
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="driver"></param>
        /// <param name="dialect"></param>
        /// <returns></returns>
        public static DbTransactionEx BeginTransaction(string connectionString,
            EnumDbDriver driver, EnumDialect dialect)
        {
            return BeginTransaction(IsolationLevel.ReadCommitted, connectionString, driver, dialect);
        }

        internal static DbTransactionEx BeginTransaction(string connectionString,
            EVDANO.DAC.Driver.DbDriver driver, EVDANO.DAC.Dialect.DbDialect dialect)
        {
            return BeginTransaction(IsolationLevel.ReadCommitted,
                connectionString, driver, dialect);
        }

        /// <summary>
        /// 以指定隔离级别启动事务
        /// </summary>
        /// <param name="il">指定事务的 IsolationLevel。</param>
        /// <param name="connStr">数据库连接字符串</param>
        /// <param name="driver">数据库驱动类型</param>
        /// <param name="dialect">数据库方言类型</param>
        /// <returns>Transaction 对象</returns>
        public static DbTransactionEx BeginTransaction(IsolationLevel il, string connStr,
            EnumDbDriver driver, EnumDialect dialect)
        {
            // The enum values become driver and dialect objects here. A dialect value GetDialect
            // cannot build throws NotSupportedException before any connection is made.
            return BeginTransaction(il, connStr, DbDriverHelper.GetDriver(driver), DialectHelper.GetDialect(dialect));
        }

        /// <summary>
        /// 以指定隔离级别启动事务，未包含Data Source的连接字符串先解密
        /// </summary>
        /// <param name="il">指定事务的 IsolationLevel。</param>
        /// <param name="connStr">数据库连接字符串</param>
        /// <param name="driver">数据库驱动</param>
        /// <param name="dialect">数据库方言</param>
        /// <returns>Transaction 对象</returns>
        internal static DbTransactionEx BeginTransaction(IsolationLevel il, string connStr,
            EVDANO.DAC.Driver.DbDriver driver, EVDANO.DAC.Dialect.DbDialect dialect)
        {
            // Contains is case-sensitive, so a string that spells "data source" in other casing is
            // also sent through DecryptConnectionion. The resulting string, not the input, is what
            // the returned transaction stores.
            if (!connStr.Contains("Data Source"))
            {
                connStr = EVDANO.Common.Crypto.DESHelper.DecryptConnectionion(connStr);
            }
            DbConnection conn = driver.CreateConnection(connStr);
            conn.Open();
            DbTransaction tran;
            try
            {
                tran = conn.BeginTransaction(il);
            }
            catch
            {
                // If starting the transaction fails, the opened connection is disposed and the
                // exception is rethrown unchanged.
                conn.Dispose();
                throw;
            }

            // ts receives the connection string after any decryption, the driver and dialect
            // objects, and the open connection through Conn. Closing that connection is left to
            // whoever holds ts.
            DbTransactionEx ts = new DbTransactionEx(
                tran, connStr, driver, dialect);
            ts.Conn = conn;
            return ts;
        }

        /// <summary>
        /// 当前数据链接字符串
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                // Each of these getters reads DACConfig.Current afresh, so the value follows the
                // config at the moment of the call.
                return DACConfig.Current.ConnectionString;
            }
        }

        /// <summary>
        /// 当前使用的方言类型
        /// </summary>
        public static EnumDialect DialectType
        {
            get
            {
                return DACConfig.Current.DialectType;
            }
        }

        /// <summary>
        /// 当前使用的数据链接驱动
        /// </summary>
        public static EnumDbDriver Driver
        {
            get
            {
                return DACConfig.Current.DriverType;
            }
        }

        /// <summary>
        /// 检测当前默认连接是否可连接数据库
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>是否可连接</returns>
        public static bool TestCurrentConnection(out string errorMessage)
        {
            // Any failure, including one while building the connection, is caught and turned into
            // false plus the exception message. The connection is disposed right after it opens,
            // so the test leaves nothing open.
            bool connectable = false;
            errorMessage = string.Empty;
            try
            {
                using (DbConnection conn = CreateCurrentConnection())
                {
                    conn.Open();
                }
                connectable = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return connectable;
        }

        /// <summary>
        /// 由当前数据链接信息创建新的数据库连接
        /// </summary>
        /// <returns></returns>
        public static DbConnection CreateCurrentConnection()
        {
            // Uses the configured driver object and the stored connection string as they are,
            // without the "Data Source" check that BeginTransaction performs.
            return DACConfig.Current.Driver.CreateConnection(
                DACConfig.Current.ConnectionString);
        }

        /// <summary>
        /// 创建指定数据库驱动程序的DbConnection
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        public static DbConnection CreateConnection(string connString, EnumDbDriver driver)
        {
            // The enum is turned into a driver object through DbDriverHelper; the returned
            // connection is not opened here.
            return DbDriverHelper.GetDriver(driver).CreateConnection(connString);
        }

        /// <summary>
        /// 获取数据库驱动支持的DB类型
        /// </summary>
        /// <param name="driver"></param>
        /// <returns></returns>
        public static EnumDialect[] GetSupportedDatabase(EnumDbDriver driver)
        {
            // The supported dialects are the DriverSupportDBAttribute markings on the enum member
            // named by driver.ToString(). GetCustomAttributes returns an array typed as the
            // attribute type, so the as cast succeeds, and a member with no markings gives an
            // empty array.
            EVDANO.DAC.Driver.DriverSupportDBAttribute[] attrs =
                typeof(EnumDbDriver).GetField(driver.ToString()).GetCustomAttributes(
                typeof(EVDANO.DAC.Driver.DriverSupportDBAttribute), true) as EVDANO.DAC.Driver.DriverSupportDBAttribute[];
            List<EnumDialect> list = new List<EnumDialect>();
            foreach (EVDANO.DAC.Driver.DriverSupportDBAttribute attr in attrs)
            {
                list.Add(attr.DialectType);
            }
            return list.ToArray();
        }

        /// <summary>
        /// 获取数据库支持的驱动程序
        /// </summary>
        /// <param name="dialectType"></param>
        /// <returns></returns>
        public static EnumDbDriver[] GetSupportedDriver(EnumDialect dialectType)
        {
            // Mirrors GetSupportedDatabase: it reads DBSupportDriverAttribute markings from the
            // EnumDialect member and returns their Driver values in the order reflection yields
            // them.
            EVDANO.DAC.Dialect.DBSupportDriverAttribute[] attrs =
                typeof(EnumDialect).GetField(dialectType.ToString()).GetCustomAttributes(
                typeof(EVDANO.DAC.Dialect.DBSupportDriverAttribute), true) as EVDANO.DAC.Dialect.DBSupportDriverAttribute[];
            List<EnumDbDriver> list = new List<EnumDbDriver>();
            foreach (EVDANO.DAC.Dialect.DBSupportDriverAttribute attr in attrs)
            {
                list.Add(attr.Driver);
            }
            return list.ToArray();
        }


        /// <summary>
        /// 修改默认的连接参数
        /// </summary>
        public static void SetDefaultConnection(string connectionString,
            EnumDbDriver driver, EnumDialect dialect)
        {
            // The new defaults go to DACConfig.Current.InitParams. The helpers above reach them
            // only through DACConfig.Current, which they read on each call.
            DACConfig.Current.InitParams(connectionString, driver, dialect);
        }

        /// <summary>
        /// Static backing field for AllowSysSequenceGenerate, shared by all callers and true until
        /// it is set otherwise.
        /// </summary>
        private static bool _allowSysSequenceGenerate = true;
        /// <summary>
        /// 获取当前SQL语句中所有的SQL参数名
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static List<string> GetSqlParameter(string sql)
        {
            List<string> list = new List<string>();
            // Names come back in the order SqlString.GetParameter yields them, one entry for each
            // parameter it reports.
            SqlString sqlStr = SqlString.Parse(sql);
            foreach (SqlStringParameter param in sqlStr.GetParameter())
            {
                list.Add(param.Name);
            }

            return list;
        }

        /// <summary>
        /// 是否允许调用系统过程<see cref="UnifiedProcedure.SYS_SEQUENCE_GENERATE"/>，生成类似Oracle伪序列的ID
        /// </summary>
        public static bool AllowSysSequenceGenerate
        {
            get
            {
                return _allowSysSequenceGenerate;
            }
            set
            {
                _allowSysSequenceGenerate = value;
            }
        }
    }
}


namespace EVDANO.DAC
{
    /// <summary>
    /// 提供方言相关的类型查询方法
    /// </summary>
    public class DialectHelper
    {
        /// <summary>
        /// 根据数据库名称得到对应数据库类型
        /// </summary>
        /// <param name="dialectName">数据库类型名称</param>
        /// <returns><see cref="EnumDialect"/>数据库类型枚举
        /// </returns>
        public static EnumDialect GetDialectByName(string dialectName)
        {
            // The name is lowercased before matching, so "Oracle10" and "oracle10" both give
            // Oracle. A null name fails at ToLower, and any unlisted name throws
            // NotImplementedException quoting it. Access, Excel and DB2 map to enum values that
            // GetDialect cannot turn into dialect objects.
            EnumDialect enumDBType = EnumDialect.SqlServer;
            switch (dialectName.ToLower())
            {
                case "sql2000":
                case "mssql2000":
                case "sql2005":
                case "mssql2005":
                case "sql":
                case "mssql":
                case "sqlserver":
                    enumDBType = EnumDialect.SqlServer;
                    break;
                case "oracle":
                case "oracle8":
                case "oracle9":
                case "oracle10":
                case "oracle11":
                    enumDBType = EnumDialect.Oracle;
                    break;
                case "access":
                case "access2007":
                    enumDBType = EnumDialect.Access;
                    break;
                case "excel":
                    enumDBType = EnumDialect.Excel;
                    break;
                case "db2":
                    enumDBType = EnumDialect.DB2;
                    break;
                case "mysql":
                    enumDBType = EnumDialect.MySql;
                    break;
                case "sqlite":
                    enumDBType = EnumDialect.SQLite;
                    break;
                default:
                    throw new System.NotImplementedException("不支持的数据库类型[" + dialectName + "]");
            }
            return enumDBType;
        }

        /// <summary>
        /// 获取当前使用的数据库方言
        /// </summary>
        /// <returns><see cref="NE.DAC.Dialect.DbDialect"/></returns>
        internal static EVDANO.DAC.Dialect.DbDialect GetCurrentDialect()
        {
            // Reads the dialect held by DACConfig.Current at call time.
            return DACConfig.Current.Dialect;
        }

        /// <summary>
        /// 根据枚举方言类型得到对应方言实例
        /// </summary>
        /// <param name="dialectType"><see cref="EnumDialect"/>数据库方言类型枚举</param>
        /// <returns>对应的方言实例</returns>
        internal static EVDANO.DAC.Dialect.DbDialect GetDialect(EnumDialect dialectType)
        {
            // A new dialect object is made on each call. Only Oracle, SqlServer, MySql and SQLite
            // are built, so Access, Excel, DB2 and any other value throw NotSupportedException,
            // even though GetDialectByName can return some of them.
            EVDANO.DAC.Dialect.DbDialect d = null;
            switch (dialectType)
            {
                case EnumDialect.Oracle:
                    d = new EVDANO.DAC.Dialect.Oracle();
                    break;
                case EnumDialect.SqlServer:
                    d = new EVDANO.DAC.Dialect.SqlServer();
                    break;
                case EnumDialect.MySql:
                    d = new EVDANO.DAC.Dialect.MySql();
                    break;
                case EnumDialect.SQLite:
                    d = new EVDANO.DAC.Dialect.SQLite();
                    break;
                default:
                    throw new System.NotSupportedException();
            }
            return d;
        }

        /// <summary>
        /// 根据方言实例获取对应的枚举类型
        /// </summary>
        /// <param name="dialectType">方言实例</param>
        /// <returns><see cref="EnumDialect"/>数据库方言类型枚举</returns>
        internal static EnumDialect GetDialect(EVDANO.DAC.Dialect.DbDialect dialectType)
        {
            // Compares exact runtime types, so a subclass of one of the four dialect classes is
            // not recognised and throws NotSupportedException. The Oracle starting value is either
            // replaced or the method throws, and a null argument fails at GetType.
            EnumDialect d = EnumDialect.Oracle;
            Type dT = dialectType.GetType();
            if (dT == typeof(EVDANO.DAC.Dialect.Oracle))
            {
                d = EnumDialect.Oracle;
            }
            else if (dT == typeof(EVDANO.DAC.Dialect.SqlServer))
            {
                d = EnumDialect.SqlServer;
            }
            else if (dT == typeof(EVDANO.DAC.Dialect.MySql))
            {
                d = EnumDialect.MySql;
            }
            else if (dT == typeof(EVDANO.DAC.Dialect.SQLite))
            {
                d = EnumDialect.SQLite;
            }
            else
            {
                throw new System.NotSupportedException();
            }
            return d;
        }
    }
}
