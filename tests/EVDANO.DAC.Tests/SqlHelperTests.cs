/*
 * Runs SqlHelper against SQLite and MariaDB: raw SQL alone, in batches and inside a transaction;
 * the keyed Insert, Update and Delete helpers; entity CRUD with generated values; and paging. Most
 * tests use the default connection that Db.Open sets, and one passes the connection explicitly.
 * Results are checked both through SqlHelper and through Db.Execute, which opens its own
 * connection. Every theory recreates its tables first, so the order in which the tests run does
 * not matter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Xunit;

namespace EVDANO.DAC.Tests
{
    public class SqlHelperTests
    {
        /// <summary>
        /// Shared by the tests that build a person table, so its columns match the Person mapping.
        /// </summary>
        private const string PersonColumns = "ID int primary key, NAME varchar(50), AGE int";

        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void RawSqlRunsAloneInBatchesAndInATransaction(string kind)
        {
            Db db = Db.Open(kind, "person", PersonColumns);
            var helper = new SqlHelper();
            Assert.Equal(1, helper.ExecuteNonQuery("insert into person values (1, 'a', 10)"));
            // Positional ? markers are bound in the order the values are added.
            DbCommandEx insert = helper.CreateCommandEx("insert into person values (?, ?, null)");
            insert.AddParameterValue(2, DbType.Int32);
            insert.AddParameterValue("b", DbType.String);
            Assert.Equal(1, helper.ExecuteNonQuery(insert));
            Assert.Equal(2L, Convert.ToInt64(helper.ExecuteScalar("select count(*) from person")));
            Assert.Equal("b", helper.GetTable("select NAME from person where ID = 2").Rows[0][0]);
            DbCommand cmd = helper.CreateCommand("select NAME from person order by ID");
            Assert.Equal(2, helper.GetTable(cmd).Rows.Count);
            // Two statements separated by a semicolon come back as two tables in the DataSet.
            Assert.Equal(2, helper.GetDataSet("select * from person; select 1").Tables.Count);

            // The second insert collides on key 1. The count check below expects the first insert,
            // id 3, to be undone as well, so the batch runs as a single unit.
            Assert.ThrowsAny<DbException>(() => helper.ExecuteNonQuery(new[] { "insert into person values (3, 'c', 1)", "insert into person values (1, 'dup', 1)" }));
            // A failing select after an insert also undoes that insert, id 4.
            Assert.ThrowsAny<DbException>(() => helper.GetTable(new[] { "insert into person values (4, 'd', 1)", "select * from missing_table" }));
            Assert.Equal(2L, db.Count("person"));
            // A batch that succeeds keeps its insert and returns the rows of its last statement: 3
            // persons.
            Assert.Equal(3, helper.GetTable(new[] { "insert into person values (5, 'e', 1)", "select * from person" }).Rows.Count);

            using (DbTransactionEx tran = DACHelper.BeginTransaction())
            {
                var inTran = new SqlHelper(tran);
                inTran.ExecuteNonQuery(new[] { "delete from person where ID = 5" });
                inTran.ExecuteNonQuery(new DbCommand[] { inTran.CreateCommand("update person set AGE = 99") });
                // Reads inside the transaction see its own delete and update, giving 2 rows and
                // AGE 99.
                Assert.Equal(2L, Convert.ToInt64(inTran.ExecuteScalar("select count(*) from person")));
                Assert.Equal(99, Convert.ToInt32(inTran.GetTable(new[] { "select AGE from person where ID = 1" }).Rows[0][0]));
                Assert.Single(inTran.GetDataSet(inTran.CreateCommand("select 1")).Tables);
                tran.Rollback();
            }
            // After the rollback, the outside count is back to 3, so id 5 is present again.
            Assert.Equal(3L, db.Count("person"));

            // With UserPartialSql set, $Name is bound to the parameter called Name. The quoted
            // '$Name' pair still compares equal, so the query returns a.
            DbCommand partial = helper.CreateCommand("select NAME from person where NAME = $Name and '$Name' = '$Name'");
            DbParameter p = partial.CreateParameter();
            p.ParameterName = "Name";
            p.Value = "a";
            partial.Parameters.Add(p);
            helper.UserPartialSql = true;
            Assert.Equal("a", helper.ExecuteScalar(partial));

            DateTime time = helper.GetDBTime();
            // GetDBTime reads the server clock, and the test allows up to one minute of difference
            // from the local clock.
            Assert.True(Math.Abs((time - DateTime.Now).TotalMinutes) < 1);
        }

        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void TableHelpersInsertUpdateAndDelete(string kind)
        {
            Db db = Db.Open(kind, "person", PersonColumns);
            // This helper is given the connection explicitly instead of using the default.
            var helper = new SqlHelper(db.Conn, db.Driver, db.Dialect);
            // ReplaceString puts the value into the SQL as text, so the database evaluates 7 * 6
            // and stores 42.
            helper.Insert("person", new List<ParameterValue> { new ParameterValue("ID", 1, DbType.Int32), new ParameterValue("NAME", "a", DbType.String),
                new ParameterValue("AGE", "7 * 6", DbType.Int32) { ReplaceString = true } });
            Assert.Equal(42, Convert.ToInt32(db.Execute("select AGE from person where ID = 1")));
            Assert.Equal(1, helper.Update("person", new List<ParameterValue> { new ParameterValue("NAME", "b", DbType.String) },
                new List<ParameterValue> { new ParameterValue("ID", 1, DbType.Int32) }));
            Assert.Equal("b", db.Execute("select NAME from person where ID = 1"));
            // Delete returns the number of rows affected, which is 0 for a missing key.
            Assert.Equal(0, helper.Delete("person", new List<ParameterValue> { new ParameterValue("ID", 2, DbType.Int32) }));
            Assert.Equal(1, helper.Delete("person", new List<ParameterValue> { new ParameterValue("ID", 1, DbType.Int32) }));
            Assert.Equal(0L, db.Count("person"));
        }

        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void EntitiesAreCreatedReadUpdatedAndFlaggedDeleted(string kind)
        {
            Db db = Db.Open(kind, "staff", "ID int primary key, NAME varchar(50), SEQ varchar(20), SPELL varchar(20), WB varchar(20), CHANGED datetime, DELETED int")
                .WithSequenceTable();
            var helper = new SqlHelper();
            // Create fills SEQ, SPELL, WB, CHANGED and DELETED from the Staff attributes. The
            // third helper turns sequence generation off, so row 3 keeps a null SEQ.
            helper.Create(new Staff { Id = 1, Name = "中国人民" });
            helper.Create(new Staff { Id = 2, Name = "我们开会" });
            new SqlHelper { AllowSysSequenceGenerate = false }.Create(new Staff { Id = 3, Name = "Li" });

            Staff first = helper.SelectSingle<Staff>("select * from staff where ID = 1");
            // Sequence values count from 1 across the creates, and a row read back has DELETED 0
            // and no logged changes.
            Assert.Equal(new[] { "1", "ZGRM", "KLWN", "0" }, new[] { first.Seq, first.Spell, first.Wb, first.Deleted.ToString() });
            Assert.NotNull(first.Changed);
            Assert.Empty(first.ChangedProperty);
            Staff second = helper.SelectMany<Staff>(helper.CreateCommand("select * from staff where ID = 2"))[0];
            Assert.Equal(new[] { "2", "WMKH" }, new[] { second.Seq, second.Spell });
            Assert.Null(helper.SelectSingle<Staff>(helper.CreateCommand("select * from staff where ID = 3")).Seq);
            // When no row matches, the result is null, not an exception.
            Assert.Null(helper.SelectSingle<Staff>(helper.CreateCommand("select * from staff where ID = 4")));

            // SEQ is changed outside the helper. Update must not regenerate it, so it reads back
            // as kept, while the spell and Wubi codes follow the new name.
            db.Execute("update staff set SEQ = 'kept' where ID = 1");
            first.Name = "三国演义";
            Assert.Equal(1, helper.Update(first));
            Staff updated = helper.SelectAll<Staff>().Find(s => s.Id == 1);
            Assert.Equal(new[] { "三国演义", "SGYY", "DLIY", "kept" }, new[] { updated.Name, updated.Spell, updated.Wb, updated.Seq });

            // Because Staff has a delete flag, Delete only sets DELETED to 1, and the row count
            // stays at 3.
            Assert.Equal(1, helper.Delete(updated));
            Assert.Equal(3L, db.Count("staff"));
            Assert.Equal(1, Convert.ToInt32(db.Execute("select DELETED from staff where ID = 1")));
            // Each column is qualified with the table name and placed on its own line. Newlines
            // are normalized so the comparison holds on any platform.
            Assert.Equal("select staff.ID\r\n, staff.NAME\r\n, staff.SEQ\r\n, staff.SPELL\r\n, staff.WB\r\n, staff.CHANGED\r\n, staff.DELETED from staff",
                helper.GenerateEntitySelectClause(typeof(Staff)).Replace(Environment.NewLine, "\r\n"));

            using (DbTransactionEx tran = DACHelper.BeginTransaction())
            {
                var inTran = new SqlHelper(tran);
                Person p = new Person { Id = 9, Name = "t" };
                db.Execute("drop table if exists person");
                db.Execute("create table person (" + PersonColumns + ")");
                inTran.Create(p);
                // Person has no delete flag, so Delete removes the row, and a select in the same
                // transaction then finds none.
                Assert.Equal(1, inTran.Delete(p));
                Assert.Null(inTran.SelectSingle<Person>("select * from person"));
                tran.Commit();
            }

            // order and desc are keywords, so the test quotes them with backticks on MySQL and
            // double quotes on SQLite. Create and SelectAll have to quote them the same way.
            string q = kind == "mysql" ? "`" : "\"";
            db.Execute("drop table if exists " + q + "order" + q);
            db.Execute("create table " + q + "order" + q + " (ID int primary key, " + q + "desc" + q + " varchar(20))");
            helper.Create(new Order { Id = 1, Desc = "d" });
            Assert.Equal("d", helper.SelectAll<Order>().Single().Desc);
        }

        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void PagesAreCutByTheOrderColumn(string kind)
        {
            Db db = Db.Open(kind, "person", PersonColumns);
            var helper = new SqlHelper();
            // Rows are inserted out of order, so paging has to sort by the given column.
            foreach (int id in new[] { 5, 3, 1, 4, 2 })
            {
                helper.ExecuteNonQuery("insert into person values (" + id + ", 'n" + id + "', " + id + ")");
            }
            Assert.Equal(5, helper.GetTableTotalCount("person"));
            Assert.Equal(2, helper.GetTotalCount("select * from person where ID > 3"));
            long total;
            // Page 2 of size 2 over IDs in ascending order skips 1 and 2 and returns 3 and 4, and
            // total counts all 5 rows.
            List<Person> page = helper.GetPage<Person>("person", out total, "ID", 2, 2);
            Assert.Equal(5, total);
            Assert.Equal(new[] { 3, 4 }, page.ConvertAll(p => p.Id));
            // A full select can stand in place of a table name. IDs 5, 4, 3, 2 in descending order
            // give page 2 of size 3 as just 2.
            page = helper.GetPage<Person>("select * from person where ID > 1", out total, "ID desc", 2, 3);
            Assert.Equal(new[] { 2 }, page.ConvertAll(p => p.Id));
            // An empty order column is refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => helper.GetPage<Person>("person", out total, ""));
        }
    }
}
