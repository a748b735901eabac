/*
 * Checks the sequence generators against the SYS_SEQUENCE table on both databases, and checks the
 * text form of the templates without a database. Each database test calls WithSequenceTable first,
 * so every counter starts from an empty table. Generators are registered by name and looked up
 * again through SysSequence. Composite templates are built with + between strings and templates,
 * and TemplateDeserializer turns their text back into the same parts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVDANO.DAC.SystemSequence;
using Xunit;

namespace EVDANO.DAC.Tests
{
    public class SequenceTests
    {
        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void IncSequenceCountsFromOne(string kind)
        {
            Db.Open(kind).WithSequenceTable();
            SequenceGenerator gen = SysSequence.NewIncSequence("inc");
            // GetGenerator returns the registered generator, so its Next continues the same
            // counter and gives 3.
            Assert.Equal(new[] { "1", "2", "3" }, new[] { gen.Next(), gen.Next(), SysSequence.GetGenerator("inc").Next() });
            var drawn = new ConcurrentBag<string>();
            // Four tasks draw ten values each, and all 40 must differ, so concurrent Next calls
            // never hand out the same number.
            Task.WaitAll(Enumerable.Range(0, 4).Select(i => Task.Run(() => { for (int j = 0; j < 10; j++) drawn.Add(gen.Next()); })).ToArray());
            Assert.Equal(40, drawn.Distinct().Count());
            Assert.True(SysSequence.ExistSequence("inc"));
            Assert.False(SysSequence.ExistSequence("unknown"));
            Assert.Throws<ArgumentException>(() => SysSequence.GetGenerator("unknown"));
        }

        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void CompositeSequenceStopsOrRecyclesAtItsMax(string kind)
        {
            Db.Open(kind).WithSequenceTable();
            string today = DateTime.Now.ToString("yyyyMMdd");
            SequenceGenerator gen = SysSequence.NewSequence("no", "NO-" + new DateTimeNowSequenceTemplate("yyyyMMdd") + "-" + new IntSequenceTemplate("[int:1;1;NoRecycle;3]"));
            Assert.Equal(new[] { "NO-" + today + "-1", "NO-" + today + "-2", "NO-" + today + "-3" }, new[] { gen.Next(), gen.Next(), gen.Next() });
            // With NoRecycle and a max of 3, the fourth draw throws a plain Exception whose
            // message the test checks.
            Exception ex = Assert.Throws<Exception>(() => gen.Next());
            Assert.Equal("序列已达到最大值", ex.Message);
            // The integer part of a composite is stored as its own sequence, under the name with a
            // _sub1 suffix.
            Assert.True(SysSequence.ExistSequence("no_sub1"));

            SequenceGenerator rec = SysSequence.NewSequence("rec", new DataBindSequenceTemplate("dept") + "-" + new IntSequenceTemplate("[int:1;1;Recycle;2]"));
            var dept = new Dictionary<string, object> { { "DEPT", "A" } };
            // Recycle with a max of 2 wraps back to 1 on the third draw. The bound key DEPT is
            // matched even though the template names dept.
            Assert.Equal(new[] { "A-1", "A-2", "A-1" }, new[] { rec.Next(dept), rec.Next(dept), rec.Next(dept) });
            // Called without data, the placeholder is written as {dept} and the shared counter
            // moves on to 2.
            Assert.Equal("{dept}-2", rec.Next());

            var nested = new ComplexSequenceTemplate();
            // The default int template starts at 1 and the second starts at 7, so the first draw
            // joins N, 1 and 7 into N17.
            nested.SubTemplates.Add("N" + new IntSequenceTemplate());
            nested.SubTemplates.Add(new IntSequenceTemplate("[int:7;1]"));
            Assert.Equal("N17", SysSequence.NewSequence("nest", nested).Next());
        }

        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void TableColumnIdsCountPerTableAndColumn(string kind)
        {
            Db db = Db.Open(kind).WithSequenceTable();
            // Counters are kept per table and column: t2 starts its own count at 1 while t1
            // carries on.
            Assert.Equal("1", SysSequence.GetNextTableColumnID("t1", "id"));
            Assert.Equal("2", SysSequence.GetNextTableColumnID("t1", "id"));
            Assert.Equal("1", SysSequence.GetNextTableColumnID("t2", "id"));
            // The overload that takes explicit connection, driver and dialect objects uses the
            // same counter row, so t1 continues at 3.
            Assert.Equal("3", SysSequence.GetNextTableColumnID(db.Conn, DbDriverHelper.GetDriver(db.Driver), DialectHelper.GetDialect(db.Dialect), "t1", "id"));
            // The row key is the table and column joined by a bar. SEQ_FORMAT is applied to the
            // next value, so D6 pads 4 to 000004.
            db.Execute("update SYS_SEQUENCE set SEQ_FORMAT = '{0:D6}' where SEQ_KEY = 't1|id'");
            Assert.Equal("000004", SysSequence.GetNextTableColumnID("t1", "id"));
        }

        [Fact]
        public void TemplatesWriteTextThatTheDeserializerReadsBack()
        {
            // The text form is [int:start;step;mode] with an optional max. The default is 1, 1,
            // NoRecycle, and the parser accepts the mode in any case.
            Assert.Equal("[int:1;1;NoRecycle]", new IntSequenceTemplate().ToString());
            Assert.Equal("[int:5;2;Recycle;9]", new IntSequenceTemplate("[int:5;2;recycle;9]").ToString());
            Assert.Equal("[now:yyMM]", new DateTimeNowSequenceTemplate("[NOW:yyMM]").ToString());
            // A data bind prints as {d} on its own but appears bracketed as [{d}] inside a
            // composite.
            Assert.Equal("{d}", new DataBindSequenceTemplate("[{d}]").ToString());
            Assert.Equal("[ref:K]", new ReferenceSequenceTemplate("[ref:K]").ToString());
            ComplexSequenceTemplate t = "A" + new DataBindSequenceTemplate("d") + new DateTimeNowSequenceTemplate("yy") + "B";
            Assert.Equal("A[{d}][now:yy]B", t.ToString());

            var back = (ComplexSequenceTemplate)TemplateDeserializer.Deserialize("A[{d}][now:yy]B[ref:K][int:1;2]");
            Assert.Equal(new[] { typeof(StaticTextSequenceTemplate), typeof(DataBindSequenceTemplate), typeof(DateTimeNowSequenceTemplate),
                typeof(StaticTextSequenceTemplate), typeof(ReferenceSequenceTemplate), typeof(IntSequenceTemplate) },
                back.SubTemplates.ConvertAll(s => s.GetType()));
            // The int part was read without a mode and is written back with NoRecycle, so the text
            // comes back in its full form.
            Assert.Equal("A[{d}][now:yy]B[ref:K][int:1;2;NoRecycle]", back.ToString());

            // From 41 the template yields 42. The formatter pads the output to 5 characters with
            // 0, while raw keeps the bare number.
            var padded = new IntSequenceTemplate("[int:41;1]") { Formatter = new StringSequenceTextFormatter(5, '0') };
            string raw;
            Assert.Equal("00042", padded.Generate(41L, out raw));
            Assert.Equal("42", raw);
        }
    }
}
