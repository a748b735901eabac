/*
 * Runs one test per database kind from Db.Both, inserting rows through three transactions and
 * checking that commits keep rows, rollback drops them and disposing the last transaction closes
 * its connection.
 */
using System.Data;
using Xunit;

namespace EVDANO.DAC.Tests
{
    public class TransactionTests
    {
        private static void Insert(DbTransactionEx tran, int id)
        {
            var cmd = tran.Connection.CreateCommand();
            // Setting Transaction binds the insert to this transaction, so it commits or rolls
            // back with it.
            cmd.Transaction = tran;
            cmd.CommandText = "insert into tran_t values (" + id + ", 'n')";
            cmd.ExecuteNonQuery();
        }

        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void CommitKeepsRollbackDropsDisposeCloses(string kind)
        {
            Db db = Db.Open(kind, "tran_t");
            using (DbTransactionEx tran = DACHelper.BeginTransaction(db.Conn, db.Driver, db.Dialect))
            {
                Assert.Equal(IsolationLevel.ReadCommitted, tran.IsolationLevel);
                Insert(tran, 1);
                tran.Commit();
            }
            using (DbTransactionEx tran = DACHelper.BeginTransaction())
            {
                Insert(tran, 2);
                tran.Rollback();
            }
            DbTransactionEx last = DACHelper.BeginTransaction(IsolationLevel.Serializable);
            bool closed = false;
            // Each state change overwrites the flag, so it ends true only if the last change was
            // to Closed.
            last.Connection.StateChange += (s, e) => closed = e.CurrentState == ConnectionState.Closed;
            Insert(last, 3);
            last.Commit();
            last.Dispose();
            Assert.True(closed);
            // Rows 1 and 3 were committed and row 2 rolled back, leaving two rows.
            Assert.Equal(2L, db.Count("tran_t"));
        }
    }
}
