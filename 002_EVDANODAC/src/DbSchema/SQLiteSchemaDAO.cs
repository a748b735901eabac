using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace EVDANO.DAC.DbSchema
{
    class SQLiteSchemaDAO : DbSchemaDAO
    {
        public override List<DbSchemaTable> GetUserTables()
        {
            // sqlite_master lists internal tables too, such as sqlite_sequence; their names start
            // with sqlite_ and they are left out.
            DataTable dataTable = helper.GetTable("select * from sqlite_master where type='table' and name not like 'sqlite\\_%' escape '\\'");
            List<DbSchemaTable> datas = new List<DbSchemaTable>();
            foreach (DataRow row in dataTable.Rows)
            {
                DbSchemaTable item = new DbSchemaTable();
                // Only the name is read; Owner stays unset because SQLite tables have no owner.
                item.Name = row["name"].ToString();
                datas.Add(item);
            }
            return datas;
        }

        public override List<DbSchemaColumn> GetUserTableColumns()
        {
            List<DbSchemaColumn> datas = new List<DbSchemaColumn>();

            List<DbSchemaTable> tables = GetUserTables();
            foreach (DbSchemaTable table in tables)
            {
                // Each double quote in the name is doubled so the name stays one quoted
                // identifier; for example a"b becomes "a""b".
                string sqlstr = string.Format("PRAGMA table_info(\"{0}\")", table.Name.Replace("\"", "\"\""));
                DataTable dataTable = helper.GetTable(sqlstr);
                foreach (DataRow row in dataTable.Rows)
                {
                    DbSchemaColumn col = new DbSchemaColumn();
                    col.TableName = table.Name;
                    col.Name = row["name"].ToString();
                    // cid starts at 0.
                    col.Position = Convert.ToInt32(row["cid"]);
                    // notnull is 1 for NOT NULL columns, so any other value counts as nullable.
                    col.IsNullable = Convert.ToInt32(row["notnull"]) == 1 ? false : true;
                    // pk is 0 for columns outside the key and otherwise the column's 1-based place
                    // within the primary key.
                    col.IsPrimaryKey = Convert.ToInt32(row["pk"]) > 0;
                    col.DataType = row["type"].ToString();
                    if (col.DataType.ToLower().StartsWith("char")
                        || col.DataType.ToLower().StartsWith("varchar"))
                    {
                        // Example: "varchar(50)" splits into ["varchar", "50"], giving DataType
                        // varchar and Length 50; a type without parentheses leaves only the type
                        // name and no length.
                        string[] strs = col.DataType.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                        col.DataType = strs[0].Trim();
                        if (strs.Length > 1)
                            col.Length = Convert.ToInt64(strs[1]);
                    }
                    else if (col.DataType.ToLower().StartsWith("decimal"))
                    {
                        // Example: "decimal(10,2)" gives ["decimal", "10", "2"], so Precision is
                        // 10 and Scale 2; "decimal(10)" sets only Precision.
                        string[] strs = col.DataType.Split(new char[] { '(', ')', ',' }, StringSplitOptions.RemoveEmptyEntries);
                        col.DataType = strs[0].Trim();
                        if (strs.Length > 1)
                            col.Precision = Convert.ToInt32(strs[1]);
                        if (strs.Length > 2)
                            col.Scale = Convert.ToInt32(strs[2]);
                    }
                    datas.Add(col);
                }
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
