/*
 * Reads the tables and columns owned by the connected user from Oracle's user_* dictionary views.
 * Columns come from one query that left-joins primary key membership, so a row for a key column
 * carries its name in IsPk and the other rows carry null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace EVDANO.DAC.DbSchema
{
    class OracleSchemaDAO : DbSchemaDAO
    {

        public override List<DbSchemaTable> GetUserTables()
        {
            // Owner is the current user, whose schema user_tables lists.
            string sqlstr = "select TABLE_NAME,USER as OWNER from user_tables";
            DataTable dataTable = helper.GetTable(sqlstr);
            List<DbSchemaTable> datas = new List<DbSchemaTable>();
            foreach (DataRow row in dataTable.Rows)
            {
                DbSchemaTable t = new DbSchemaTable();
                t.Name = row["TABLE_NAME"].ToString();
                t.Owner = row["OWNER"].ToString();
                datas.Add(t);
            }
            return datas;
        }

        public override List<DbSchemaColumn> GetUserTableColumns()
        {
            // Each user_tab_columns row becomes one column; the pk subquery pairs
            // user_cons_columns with constraints of type P.
            string sqlstr = @"
select
  uc.table_name
  ,uc.column_name
  ,uc.column_id
  ,ucc.comments
  ,uc.data_type
  ,uc.NULLABLE
  ,uc.DATA_LENGTH
  ,pk.COLUMN_NAME IsPk
from user_tab_columns uc
left join 
    (select
    ucc.owner
    ,ucc.table_name
    ,ucc.column_name
    from all_constraints ac
    inner join user_cons_columns ucc on ucc.constraint_name = ac.constraint_name and ucc.owner = ac.owner and ac.constraint_type='P'
    ) pk
    on pk.table_name = uc.table_name and pk.column_name = uc.COLUMN_NAME
inner join user_col_comments ucc on ucc.table_name=uc.table_name and ucc.COLUMN_NAME=uc.COLUMN_NAME
";
            // Runs as plain SQL text with no parameters; the user_* views already limit the rows
            // to the connected user.
            DataTable dataTable = helper.GetTable(sqlstr);
            List<DbSchemaColumn> datas = new List<DbSchemaColumn>();
            foreach (DataRow row in dataTable.Rows)
            {
                DbSchemaColumn item = new DbSchemaColumn();
                item.TableName = row["table_name"].ToString();
                item.Name = row["column_name"].ToString();
                // column_id is 1-based.
                item.Position = Convert.ToInt32(row["column_id"]);
                // A null IsPk reads as an empty string, so any non-null value marks a primary key
                // column.
                item.IsPrimaryKey = row["IsPk"].ToString() != string.Empty;
                item.DataType = row["data_type"].ToString();
                // NULLABLE is Y or N.
                item.IsNullable = row["NULLABLE"].ToString()=="Y";
                // DATA_LENGTH is the column length in bytes; this reader sets no precision or
                // scale.
                item.Length = Convert.ToInt64(row["DATA_LENGTH"]);
                datas.Add(item);
            }

            return datas;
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
