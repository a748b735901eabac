/*
 * Reads tables, views and their columns from the information_schema views of the current SQL
 * Server database, across all schemas. The table and view column queries return the same set of
 * columns, with view columns given a constant IS_PRIMARYKEY of NO and a null Description, so one
 * DataRowToColumn maps both. None of the queries take parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace EVDANO.DAC.DbSchema
{
    class SqlServerSchemaDAO : DbSchemaDAO
    {
        public override List<DbSchemaTable> GetUserTables()
        {
            // BASE TABLE leaves views out; TABLE_SCHEMA becomes Owner.
            string sqlstr = "select TABLE_SCHEMA,TABLE_NAME from information_schema.tables where TABLE_TYPE = 'BASE TABLE'";
            DataTable dataTable = helper.GetTable(sqlstr);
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
            // The key_column_usage join keeps only primary key constraints of the column's own
            // schema, and the description is the column's MS_Description property.
            DbCommandEx cmd = helper.CreateCommandEx(@"
        select
            col.TABLE_NAME,
            col.COLUMN_NAME,
            col.DATA_TYPE,
            col.IS_NULLABLE,
            col.ORDINAL_POSITION,
            col.CHARACTER_MAXIMUM_LENGTH,
            col.NUMERIC_PRECISION,
            col.NUMERIC_SCALE,
        	case when keycol.COLUMN_NAME is null then 'NO'
                 else 'YES' end IS_PRIMARYKEY,
            exprop.[value] as [Description]
        from information_schema.columns col
        left join information_schema.key_column_usage keycol 
        	on col.TABLE_NAME = keycol.TABLE_NAME 
        	and col.COLUMN_NAME = keycol.COLUMN_NAME
        	and col.TABLE_CATALOG = keycol.TABLE_CATALOG
        	and col.TABLE_SCHEMA = keycol.TABLE_SCHEMA
        	and exists (select 1 from information_schema.table_constraints tc
        		where tc.CONSTRAINT_NAME = keycol.CONSTRAINT_NAME and tc.CONSTRAINT_SCHEMA = keycol.CONSTRAINT_SCHEMA and tc.CONSTRAINT_TYPE = 'PRIMARY KEY')
        left join sys.extended_properties exprop
            on exprop.major_id=object_id(quotename(col.TABLE_SCHEMA) + '.' + quotename(col.table_name))
            and col.ordinal_position=exprop.minor_id
            and exprop.name = 'MS_Description'
        ");

            // IS_PRIMARYKEY comes back as YES or NO from the CASE expression, and Description is
            // NULL when the column has no MS_Description property.
            DataTable dataTable = helper.GetTable(cmd);
            List<DbSchemaColumn> datas = new List<DbSchemaColumn>();
            foreach (DataRow row in dataTable.Rows)
            {
                DbSchemaColumn item = DataRowToColumn(row);
                datas.Add(item);
            }
            return datas;
        }
        /// <summary>
        /// Shared by the table and view column queries, which must both return every column name
        /// read here.
        /// </summary>
        private DbSchemaColumn DataRowToColumn(DataRow row)
        {
            String tabelname = row["TABLE_NAME"].ToString();
            string columnname = row["COLUMN_NAME"].ToString();

            DbSchemaColumn col = new DbSchemaColumn();
            col.TableName = tabelname;
            col.Name = columnname;
            col.DataType = row["DATA_TYPE"].ToString();
            // IS_NULLABLE is YES or NO in information_schema.
            col.IsNullable = row["IS_NULLABLE"].ToString().ToUpper() == "YES";
            col.IsPrimaryKey = row["IS_PRIMARYKEY"].ToString().ToUpper() == "YES";
            // These are NULL for types they do not apply to, such as CHARACTER_MAXIMUM_LENGTH for
            // int, and the property then keeps its default; varchar(max) reports -1, which is
            // stored as it is.
            if (row["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                col.Length = Convert.ToInt64(row["CHARACTER_MAXIMUM_LENGTH"]);
            if (row["NUMERIC_PRECISION"] != DBNull.Value)
                col.Precision = Convert.ToInt32(row["NUMERIC_PRECISION"]);
            if (row["NUMERIC_SCALE"] != DBNull.Value)
                col.Scale = Convert.ToInt32(row["NUMERIC_SCALE"]);
            // ORDINAL_POSITION is 1-based.
            col.Position = Convert.ToInt32(row["ORDINAL_POSITION"]);
            // A NULL description becomes an empty string through DBNull.ToString.
            col.Description = row["Description"].ToString();
            return col;
        }

        public override List<DbSchemaView> GetUserViews()
        {
            // Rows arrive sorted by view name, and the list keeps that order.
            string sqlstr = "select TABLE_SCHEMA,TABLE_NAME,VIEW_DEFINITION from information_schema.views order by TABLE_NAME";
            DataTable dataTable = helper.GetTable(sqlstr);
            List<DbSchemaView> datas = new List<DbSchemaView>();
            foreach (DataRow row in dataTable.Rows)
            {
                // The view name goes in through the constructor rather than through a property.
                DbSchemaView v = new DbSchemaView(row["TABLE_NAME"].ToString());
                v.Owner = row["TABLE_SCHEMA"].ToString();
                datas.Add(v);
            }
            return datas;
        }

        public override List<DbSchemaColumn> GetUserViewColumns()
        {
            // The inner join on name and schema keeps only columns that belong to views; the
            // constant columns fill the slots DataRowToColumn expects.
            string sqlstr = @"
select
    col.TABLE_NAME,
    col.COLUMN_NAME,
    col.DATA_TYPE,
    col.IS_NULLABLE,
    col.ORDINAL_POSITION,
    col.CHARACTER_MAXIMUM_LENGTH,
    col.NUMERIC_PRECISION,
    col.NUMERIC_SCALE,
    'NO' as IS_PRIMARYKEY,
    null as [Description]
from information_schema.columns col
	inner join INFORMATION_SCHEMA.VIEWS views on views.TABLE_NAME=col.TABLE_NAME and views.TABLE_SCHEMA=col.TABLE_SCHEMA
";
            DataTable dataTable = helper.GetTable(sqlstr);
            List<DbSchemaColumn> datas = new List<DbSchemaColumn>();
            foreach (DataRow row in dataTable.Rows)
            {
                DbSchemaColumn item = DataRowToColumn(row);
                datas.Add(item);
            }
            return datas;
        }
    }
}
