/*
 * Demonstrates EVDANO.DAC against a fresh SQLite file in the temp folder. It sets the default
 * connection and creates the book table, plus SYS_SEQUENCE from the shipped script. It then
 * inserts five Book entities, reads them back, fetches one page by ID and creates a sequence whose
 * values it prints. Book maps to the book table through its attributes, with ID as the primary
 * key.
 */
using System;
using System.Data;
using System.IO;
using EVDANO.DAC;
using EVDANO.DAC.EntityCore;
using EVDANO.DAC.SystemSequence;

namespace DacExample
{
    [EntityTableMapping(TableName = "book")]
    public class Book
    {
        [EntityPropMapping(DBColumnName = "ID", DbType = DbType.Int32, IsPrimaryKey = true)]
        public int Id { get; set; }

        [EntityPropMapping(DBColumnName = "TITLE", DbType = DbType.String)]
        public string Title { get; set; }

        /// <summary>
        /// Generated from the title when the book is created.
        /// </summary>
        [EntityPropMapping(DBColumnName = "SPELL", DbType = DbType.String)]
        [EntityPropSpellCodeGenerate("TITLE")]
        public string Spell { get; set; }
    }

    /// <summary>
    /// Uses EVDANO.DAC on a new SQLite file: entities, a page of them and a system sequence.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string file = Path.Combine(Path.GetTempPath(), "evdano_example.db");
            // Deleting the file first makes each run start from an empty database; File.Delete
            // does nothing if the file is missing.
            File.Delete(file);
            // Must run before any SqlHelper or sequence call, because those calls use the default
            // connection.
            DACHelper.SetDefaultConnection("Data Source=" + file, EnumDbDriver.SQLiteDataClient, EnumDialect.SQLite);
            Console.WriteLine("default connection: " + DACHelper.ConnectionString);

            var helper = new SqlHelper();
            helper.ExecuteNonQuery("create table book (ID int primary key, TITLE varchar(50), SPELL varchar(50))");
            // The script is read from the sql folder next to the executable, so it has to be
            // present in the output directory.
            helper.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "SYS_SEQUENCE.sql")));
            Console.WriteLine("created tables book and SYS_SEQUENCE");

            string[] titles = { "红楼梦", "西游记", "水浒传", "三国演义", "聊斋志异" };
            for (int i = 0; i < titles.Length; i++)
            {
                // Only Id and Title are set. Spell is left for its generation attribute to fill
                // from TITLE, and the loop below prints it.
                helper.Create(new Book { Id = i + 1, Title = titles[i] });
            }
            Console.WriteLine("wrote " + titles.Length + " books; read back:");
            foreach (Book b in helper.SelectAll<Book>())
            {
                Console.WriteLine("  {0} {1} {2}", b.Id, b.Title, b.Spell);
            }

            long total;
            Console.WriteLine("page 2 (2 a page) by ID:");
            // With 2 rows per page, page 2 ordered by ID holds books 3 and 4, and total is printed
            // as the count of all books.
            foreach (Book b in helper.GetPage<Book>("book", out total, "ID", 2, 2))
            {
                Console.WriteLine("  {0} {1}", b.Id, b.Title);
            }
            Console.WriteLine("  of " + total + " books");

            // The template text is the literal "B-" joined to the IntSequenceTemplate's string
            // form, and NewSequence stores it. Each Next call runs in its own transaction and
            // returns the following value.
            SequenceGenerator seq = SysSequence.NewSequence("BOOK_NO", "B-" + new IntSequenceTemplate("[int:100;1]"));
            Console.WriteLine("sequence BOOK_NO: " + seq.Next() + ", " + seq.Next());
        }
    }
}
