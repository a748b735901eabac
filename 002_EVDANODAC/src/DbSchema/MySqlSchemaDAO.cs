/*
 * Reads the table and column schema of the database that the connection points at from MySQL's
 * information_schema. Each query first takes the database name from a connection made by the
 * helper and binds it as the single positional parameter. As a result only that database's tables
 * and columns come back, and each result row becomes one DbSchemaTable or DbSchemaColumn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace EVDANO.DAC.DbSchema
{
    class MySqlSchemaDAO : DbSchemaDAO
    {

        public override List<DbSchemaTable> GetUserTables()
        {
            String dbname;
            // The connection is disposed right away; only its Database property is needed.
            using (DbConnection conn = helper.CreateConnection())
                dbname = conn.Database;
            DbCommandEx cmd = helper.CreateCommandEx(
@"
SELECT
	TABLE_SCHEMA,TABLE_NAME
FROM
	information_schema.TABLES
WHERE
	TABLE_SCHEMA = ? and TABLE_TYPE = 'BASE TABLE'
");
            // Binds the ? placeholder; TABLE_TYPE 'BASE TABLE' leaves views out.
            cmd.AddParameterValue(dbname, DbType.AnsiString);
            DataTable dataTable = helper.GetTable(cmd);
            List<DbSchemaTable> datas = new List<DbSchemaTable>();
            foreach (DataRow row in dataTable.Rows)
            {
                DbSchemaTable t = new DbSchemaTable();
                t.Name = row["TABLE_NAME"].ToString();
                t.Owner = row["TABLE_SCHEMA"].ToString();
                datas.Add(t);
            }
            return datas;
        }

        public override List<DbSchemaColumn> GetUserTableColumns()
        {
            String dbname;
            using (DbConnection conn = helper.CreateConnection())
                dbname = conn.Database;
            string sqlstr = string.Format(@"
        SELECT
        	TABLE_NAME,
        	COLUMN_NAME,
        	DATA_TYPE,
        	IS_NULLABLE,
        	ORDINAL_POSITION,
        	CHARACTER_MAXIMUM_LENGTH,
        	NUMERIC_PRECISION,
        	NUMERIC_SCALE,
        	COLUMN_COMMENT,
        	COLUMN_KEY
        FROM
        	information_schema. COLUMNS
        WHERE
        	TABLE_SCHEMA = ?");
            DbCommandEx cmd = helper.CreateCommandEx(sqlstr);
            cmd.AddParameterValue(dbname, DbType.AnsiString);
            DataTable dataTable = helper.GetTable(cmd);
            List<DbSchemaColumn> datas = new List<DbSchemaColumn>();
            foreach (DataRow row in dataTable.Rows)
            {
                DbSchemaColumn item = DataRowToColumn(row);
                datas.Add(item);
            }
            return datas;
        }
        private DbSchemaColumn DataRowToColumn(DataRow row)
        {
            String tabelname = row["TABLE_NAME"].ToString();
            string columnname = row["COLUMN_NAME"].ToString();

            DbSchemaColumn col = new DbSchemaColumn();
            col.TableName = tabelname;
            col.Name = columnname;
            col.DataType = row["DATA_TYPE"].ToString();
            // information_schema reports YES or NO; the ToUpper comparison also accepts lower
            // case.
            col.IsNullable = row["IS_NULLABLE"].ToString().ToUpper() == "YES";
            // COLUMN_KEY is PRI for columns in the primary key, so each column of a composite key
            // is marked.
            col.IsPrimaryKey = row["COLUMN_KEY"].ToString().ToUpper() == "PRI";
            // Length, precision and scale are NULL in information_schema for types they do not
            // apply to, and those properties then keep their DbSchemaColumn defaults.
            if (row["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                col.Length = Convert.ToInt64(row["CHARACTER_MAXIMUM_LENGTH"]);
            if (row["NUMERIC_PRECISION"] != DBNull.Value)
                col.Precision = Convert.ToInt32(row["NUMERIC_PRECISION"]);
            if (row["NUMERIC_SCALE"] != DBNull.Value)
                col.Scale = Convert.ToInt32(row["NUMERIC_SCALE"]);
            // ORDINAL_POSITION is 1-based.
            col.Position = Convert.ToInt32(row["ORDINAL_POSITION"]);
            // COLUMN_COMMENT is empty when the column has no comment.
            col.Description = row["COLUMN_COMMENT"].ToString();
            return col;
        }

        public override List<DbSchemaView> GetUserViews()
        {
            throw new NotImplementedException();
        }

        public override List<DbSchemaColumn> GetUserViewColumns()
        {
            throw new NotImplementedException();
        }
    }
}
