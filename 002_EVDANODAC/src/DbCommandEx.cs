/*
 * Wraps a provider-specific DbCommand created by a driver object so callers can use one DbCommand
 * type across databases, forwarding execution, connection, transaction and timeout members to that
 * inner command. Setting CommandText runs the text through SqlString parsing and
 * SqlParameterFormatter with the driver, unless NotTractSql is set, and restarts automatic
 * parameter numbering. Parameters added by value get auto names p1, p2, … passed through the
 * driver's name formatter, with values normalized and provider types chosen per driver and
 * dialect. GetTable and GetDataSet fill results through a driver-made adapter bound to the inner
 * command.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Data;
using EVDANO.DAC.Driver;
using EVDANO.DAC.Dialect;
using System.Data.OracleClient;
using System.Data.OleDb;

namespace EVDANO.DAC
{
    public class DbCommandEx : DbCommand, IDbCommandEx
    {
        /// <summary>
        /// Decides the inner command and adapter types, parameter name formatting and SQL
        /// formatting; also selects the parameter-building branch.
        /// </summary>
        private DbDriver Driver;
        /// <summary>
        /// Only consulted when the driver is OleDb, to pick the Oracle-specific parameter handling.
        /// </summary>
        private DbDialect Dialect;

        /// <summary>
        /// Parsed form of the last CommandText set through the translating path; stays null when
        /// NotTractSql was true or no text was given.
        /// </summary>
        private SqlString sqlstring = null;
        private List<SqlStringParameter> commandParameters = null;
        /// <summary>
        /// The provider command every overridden member delegates to; created once in the
        /// constructor and never replaced.
        /// </summary>
        public DbCommand InnerCommand { get; private set; }
        /// <summary>
        /// Must be set before assigning CommandText to take effect, so text passed to a constructor
        /// always goes through parsing because the flag is still false then.
        /// </summary>
        public bool NotTractSql { get; set; }

        public DbCommandEx(EnumDbDriver driver, EnumDialect dialect, string commandText)
            : this(DbDriverHelper.GetDriver(driver), DialectHelper.GetDialect(dialect), commandText)
        {
        }
        
        /// <summary>
        /// Next number for auto-named parameters, starting at 1 and reset by each CommandText
        /// assignment.
        /// </summary>
        int currentParamIndex = 1;
        internal DbCommandEx(DbDriver driver, DbDialect dialect, string commandText)
        {
            this.Driver = driver;
            this.Dialect = dialect;

            // Created before CommandText is assigned because the setter writes into InnerCommand.
            InnerCommand = this.Driver.CreateCommand();
            // A null text skips the setter, leaving the inner text unset and the counter at its
            // initial 1.
            if (commandText != null)
            {
                this.CommandText = commandText;
            }
        }

        public DbCommandEx(EnumDbDriver driver, EnumDialect dialect)
            : this(driver, dialect, null)
        {
        }
        public override void Cancel()
        {
            InnerCommand.Cancel();
        }
        /// <summary>
        /// Builds the name from the counter, so the first call after setting CommandText gets the
        /// driver-formatted form of p1, the second p2, and so on.
        /// </summary>
        public DbParameter AddParameterValue(object value, DbType dbtype)
        {
            string name = "p" + currentParamIndex;
            name = this.Driver.FormatNameForParameter(name);

            DbParameter result = this.AddParameterValue(name, value, dbtype);
            // Incremented only after the parameter is added, so a throwing conversion does not
            // consume a number.
            currentParamIndex++;
            return result;
        }
        /// <summary>
        /// Returns null rather than an empty array for null or empty input; each value gets the
        /// next auto name, so three values after fresh text become p1, p2, p3.
        /// </summary>
        internal DbParameter[] AddParametersValue(object[] values, DbType[] dbtypes)
        {
            if (values == null || values.Length == 0)
            {
                return null;
            }
            else
            {
                // Lengths must match pairwise; a null dbtypes with non-empty values throws
                // NullReferenceException here instead.
                if (values.Length != dbtypes.Length)
                {
                    throw new ArgumentException("Value与DbType数组长度不一致");
                }
                else
                {
                    List<DbParameter> list = new List<DbParameter>();
                    for (int i = 0; i < values.Length; i++)
                    {
                        DbParameter p = this.AddParameterValue(values[i], dbtypes[i]);
                        list.Add(p);
                    }

                    return list.ToArray();
                }
            }
        }
        /// <summary>
        /// Picks one of three branches by driver and dialect; each one maps null and DBNull to
        /// DBNull.Value, coerces DateTime and Guid values, then sets the provider type and adds the
        /// parameter to the inner command.
        /// </summary>
        public DbParameter AddParameterValue(string name, object value, DbType dbtype)
        {
            // The Oracle client branch sets OracleType for strings so long text can be sent as a
            // LOB type.
            if (this.Driver is OracleDriver)
            {
                OracleParameter p = InnerCommand.CreateParameter() as OracleParameter;
                p.ParameterName = name;
                if (value == null || value == DBNull.Value)
                {
                    p.Value = DBNull.Value;
                }
                else if (dbtype == DbType.DateTime)

                {
                    DateTime dt;
                    if (value is DateTime)
                    {
                        dt = (DateTime)value;
                    }
                    else
                    {
                        // Non-DateTime values such as strings are converted with
                        // Convert.ToDateTime, which uses the current culture and throws
                        // FormatException on unparsable text.
                        dt = Convert.ToDateTime(value);
                    }
                    p.Value = dt;
                }
                else if (dbtype == DbType.Guid)
                {
                    // Goes through ToString, so both Guid instances and Guid strings work; other
                    // text throws FormatException.
                    p.Value = new Guid(value.ToString());
                }
                else
                {
                    p.Value = value;
                }
                if (dbtype == DbType.String)
                {
                    // Length is counted in characters: a 2000-character string becomes NClob, a
                    // 10-character one NVarChar; null and DBNull values fall to NVarChar.
                    if (value != null && value.ToString().Length >= 1500)
                    {
                        p.OracleType = OracleType.NClob;
                    }
                    else
                    {
                        p.OracleType = OracleType.NVarChar;
                    }
                }
                else if (dbtype == DbType.AnsiString)
                {
                    if (value != null && value.ToString().Length >= 1500)
                    {
                        p.OracleType = OracleType.Clob;
                    }
                    else
                    {
                        p.OracleType = OracleType.VarChar;
                    }
                }
                else if (dbtype != DbType.Object)
                {
                    p.DbType = dbtype;
                }
                InnerCommand.Parameters.Add(p);
                return p;
            }

            // OleDb reaching Oracle sets OleDbType for String and AnsiString instead of DbType;
            // other types are handled as in the other branches.
            if (this.Driver is OleDbDriver && this.Dialect is EVDANO.DAC.Dialect.Oracle)
            {
                OleDbParameter p = InnerCommand.CreateParameter() as OleDbParameter;
                p.ParameterName = name;
                if (value == null || value == DBNull.Value)
                {
                    p.Value = DBNull.Value;
                }
                else if (dbtype == DbType.DateTime)

                {
                    DateTime dt;
                    if (value is DateTime)
                    {
                        dt = (DateTime)value;
                    }
                    else
                    {
                        dt = Convert.ToDateTime(value);
                    }
                    p.Value = dt;
                }
                else if (dbtype == DbType.Guid)
                {
                    p.Value = new Guid(value.ToString());
                }
                else
                {
                    p.Value = value;
                }
                if (dbtype == DbType.String)
                {
                    if (value != null && value.ToString().Length >= 1500)
                    {
                        p.OleDbType = OleDbType.VarChar;
                    }
                    else
                    {
                        p.OleDbType = OleDbType.VarChar;
                    }
                }
                else if (dbtype == DbType.AnsiString)
                {
                    if (value != null && value.ToString().Length >= 1500)
                    {
                        p.OleDbType = OleDbType.VarChar;
                    }
                    else
                    {
                        p.OleDbType = OleDbType.VarChar;
                    }
                }
                else if (dbtype != DbType.Object)
                {
                    p.DbType = dbtype;
                }

                InnerCommand.Parameters.Add(p);
                return p;
            }
            else
            {
                // Any other driver uses the generic parameter, with DbType set for every type
                // except Object.
                DbParameter p = InnerCommand.CreateParameter();
                p.ParameterName = name;
                if (value == null || value == DBNull.Value)
                {
                    p.Value = DBNull.Value;
                }
                else if (dbtype == DbType.DateTime)
                {
                    DateTime dt;
                    if (value is DateTime)
                    {
                        dt = (DateTime)value;
                    }
                    else
                    {
                        dt = Convert.ToDateTime(value);
                    }
                    p.Value = dt;
                }
                else if (dbtype == DbType.Guid)
                {
                    p.Value = new Guid(value.ToString());
                }
                else
                {
                    p.Value = value;
                }

                if (dbtype != DbType.Object)
                {
                    p.DbType = dbtype;
                }

                InnerCommand.Parameters.Add(p);
                return p;
            }
        }
        /// <summary>
        /// The getter returns the inner command's text, which after translation can differ from the
        /// string that was assigned.
        /// </summary>
        public override string CommandText
        {
            get
            {
                return InnerCommand.CommandText;
            }
            set
            {
                // Without a driver the text is passed through untouched.
                if (this.Driver != null)
                {
                    if (NotTractSql)
                    {
                        InnerCommand.CommandText = value;
                    }
                    else
                    {
                        sqlstring = SqlString.Parse(value);
                        commandParameters = sqlstring.GetParameter();
                        string text = SqlParameterFormatter.GetFormatedSQL(sqlstring, this.Driver);
                        InnerCommand.CommandText = text;
                    }
                }
                else
                {
                    InnerCommand.CommandText = value;
                }
                // Runs on every path, so parameters added before a new text keep their names while
                // new ones restart at p1.
                currentParamIndex = 1;
            }
        }
        public override int CommandTimeout
        {
            get
            {
                return InnerCommand.CommandTimeout;
            }
            set
            {
                InnerCommand.CommandTimeout = value;
            }
        }
        public override CommandType CommandType
        {
            get
            {
                return InnerCommand.CommandType;
            }
            set
            {
                InnerCommand.CommandType = value;
            }
        }
        /// <summary>
        /// Lets the base CreateParameter return the inner provider's parameter type.
        /// </summary>
        protected override DbParameter CreateDbParameter()
        {
            return InnerCommand.CreateParameter();
        }
        protected override DbConnection DbConnection
        {
            get
            {
                return InnerCommand.Connection;
            }
            set
            {
                InnerCommand.Connection = value;
            }
        }

        /// <summary>
        /// Base Parameters resolves here, so parameters added through the wrapper land on the inner
        /// command.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection
        {
            get
            {
                return InnerCommand.Parameters;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get
            {
                return InnerCommand.Transaction;
            }
            set
            {
                InnerCommand.Transaction = value;
            }
        }

        /// <summary>
        /// Always reports false and ignores assignments.
        /// </summary>
        public override bool DesignTimeVisible
        {
            get
            {
                return false;
            }
            set
            {
                return;
            }
        }
        /// <summary>
        /// The base ExecuteReader overloads route through this hook to the inner command.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return InnerCommand.ExecuteReader(behavior);
        }
        public override int ExecuteNonQuery()
        {
            return InnerCommand.ExecuteNonQuery();
        }
        public override object ExecuteScalar()
        {
            return InnerCommand.ExecuteScalar();
        }
        public override void Prepare()
        {
            InnerCommand.Prepare();
        }
        public override UpdateRowSource UpdatedRowSource
        {
            get
            {
                return InnerCommand.UpdatedRowSource;
            }
            set
            {
                InnerCommand.UpdatedRowSource = value;
            }
        }

        public object Clone()
        {
            return null;
        }


        /// <summary>
        /// The adapter runs the inner command with its translated text and parameters;
        /// DbDataAdapter.Fill opens a closed connection and closes it again afterwards.
        /// </summary>
        public DataTable GetTable()
        {
            DataTable result = new DataTable();
            DbDataAdapter adapter = this.Driver.CreateDataAdapter();
            adapter.SelectCommand = this.InnerCommand;
            adapter.Fill(result);
            return result;
        }
        /// <summary>
        /// Same as GetTable but fills a DataSet, so each result set returned by the command becomes
        /// its own table.
        /// </summary>
        public DataSet GetDataSet()
        {
            DataSet result = new DataSet();
            DbDataAdapter adapter = this.Driver.CreateDataAdapter();
            adapter.SelectCommand = this.InnerCommand;
            adapter.Fill(result);
            return result;
        }
    }
}
