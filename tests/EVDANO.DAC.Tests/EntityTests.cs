/*
 * Checks the entity layer without a database: the three DataTable converters, the EntityInfo built
 * from mapping attributes, change logging in BaseEntity, the per-property value log, and a
 * weighted random draw. Converters() feeds one theory so that the same round trip runs on every
 * converter. Each test builds its own DataTable or entity; the only state shared between tests is
 * the EntityInfo cache, which the mapping test checks by reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVDANO.DAC.EntityCore;
using EVDANO.DAC.EntityDataTableConverter;
using Xunit;

namespace EVDANO.DAC.Tests
{
    public class EntityTests
    {
        public static IEnumerable<object[]> Converters()
        {
            // Whatever converter the factory returns is tested alongside the two concrete types,
            // so the default is covered too.
            yield return new object[] { EntityConverter.GetConverter() };
            yield return new object[] { new EmitEntityDataTableConverterNew() };
            yield return new object[] { new NormalEntityDataTableConverter() };
        }

        [Theory]
        [MemberData(nameof(Converters))]
        public void ConvertersMapEntitiesAndTablesBothWays(EntityConverter converter)
        {
            // The second Person has a null Name and a null Age, so the nulls must become DBNull in
            // the table and come back as null.
            var list = new List<Person> { new Person { Id = 1, Name = "a", Age = 30 }, new Person { Id = 2, Name = null, Age = null } };
            DataTable table = converter.ToDataTable(list);
            Assert.Equal("person", table.TableName);
            // Age is int? on the entity, but the test expects the AGE column to be plain int, so
            // the nullable wrapper is dropped in the table schema.
            Assert.Equal(typeof(int), table.Columns["AGE"].DataType);
            Assert.Equal(new object[] { 1, "a", 30 }, new[] { table.Rows[0]["ID"], table.Rows[0]["NAME"], table.Rows[0]["AGE"] });
            Assert.Equal(DBNull.Value, table.Rows[1]["AGE"]);

            List<Person> back = converter.ToEntityList<Person>(table);
            Assert.Equal(new[] { "a", null }, back.ConvertAll(p => p.Name));
            Assert.Equal(new int?[] { 30, null }, back.ConvertAll(p => p.Age));

            // ToEntity builds a new entity from one row, while FillEntity writes into an existing
            // one; both are checked against row 0.
            Person one = converter.ToEntity<Person>(table.Rows[0]);
            Assert.Equal(1, one.Id);
            var filled = new Person();
            converter.FillEntity(filled, table.Rows[0]);
            Assert.Equal("a", filled.Name);
        }

        [Fact]
        public void EmitAndNormalReadBaseEntitiesWithoutChanges()
        {
            DataTable table = new DataTable();
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("NAME", typeof(string));
            table.Rows.Add(5, "x");
            // Loading must not count as a change: the test expects ChangedProperty to be empty for
            // every converter, even though each Person setter calls OnPropertyChanged.
            Assert.Empty(EntityConverter.GetConverter().ToEntity<Person>(table.Rows[0]).ChangedProperty);
            Assert.Empty(new EmitEntityDataTableConverterNew().ToEntity<Person>(table.Rows[0]).ChangedProperty);
            Person normal = new NormalEntityDataTableConverter().ToEntity<Person>(table.Rows[0]);
            Assert.Empty(normal.ChangedProperty);
            // The table has no AGE column, so Age keeps its default of null.
            Assert.Null(normal.Age);
            Assert.Equal(5, normal.Id);
        }

        [Fact]
        public void NormalConverterTurnsCellsIntoPropertyTypes()
        {
            // Each column type differs from its property type (long to int, decimal to int?, Guid
            // to string), so the normal converter has to convert every value.
            DataTable table = new DataTable();
            table.Columns.Add("ID", typeof(long));
            table.Columns.Add("AGE", typeof(decimal));
            table.Columns.Add("Name", typeof(Guid));
            Guid g = Guid.NewGuid();
            table.Rows.Add(7L, 3.0m, g);
            Person p = new NormalEntityDataTableConverter().ToEntity<Person>(table.Rows[0]);
            Assert.Equal(7, p.Id);
            Assert.Equal(3, p.Age);
            Plain plain = new NormalEntityDataTableConverter().ToEntity<Plain>(table.Rows[0]);
            // Plain has no mapping, so its Name property picks up the column called Name, and the
            // test reads it back as the Guid's text.
            Assert.Equal(g.ToString(), plain.Name);

            DataTable prices = new DataTable();
            prices.Columns.Add("Price", typeof(double));
            prices.Rows.Add(1E-07);
            // The double 1E-07 is expected to arrive as exactly 0.0000001m in the decimal Price.
            Assert.Equal(0.0000001m, new EmitEntityDataTableConverterNew().ToEntityList<Plain>(prices)[0].Price);
        }

        [Fact]
        public void EntityInfoReadsTheMappingWithAndWithoutTableAttribute()
        {
            EntityInfo person = EntityAnaliser.GetEntityInfo(typeof(Person));
            // EntityInfo is cached per type, so a second call returns the same instance.
            Assert.Same(person, EntityAnaliser.GetEntityInfo(typeof(Person)));
            Assert.Equal("person", person.ToString());
            // Lookup by column name ignores case here: name finds the NAME field.
            Assert.Equal("NAME", person.Fields.GetByColumnName("name").MappingInfo.FieldName);
            Assert.True(person.Fields.GetByColumnName("ID").GetAttribute<EntityPropMappingAttribute>().IsPrimaryKey);
            DataTable st = person.DataTableStruct;
            // DataTableStruct lists the mapped columns in declaration order, followed by a
            // ChangedProperty column, and it holds no rows.
            Assert.Equal(new[] { "ID", "NAME", "AGE", "ChangedProperty" }, new[] { st.Columns[0].ColumnName, st.Columns[1].ColumnName, st.Columns[2].ColumnName, st.Columns[3].ColumnName });
            Assert.Equal(0, st.Rows.Count);

            EntityInfo plain = EntityAnaliser.GetEntityInfo(typeof(Plain));
            // Without a table attribute the class name becomes the table name, and the properties
            // are not counted as database fields.
            Assert.Equal("Plain", plain.MappingInfo.TableName);
            Assert.False(plain.Fields[0].IsDBField);
            Assert.Equal("Plain", plain.DataTableStruct.TableName);
            // BaseEntity itself yields no info, and the test expects null rather than an
            // exception.
            Assert.Null(EntityAnaliser.GetEntityInfo(typeof(BaseEntity)));

            // DefaultSchema is joined straight onto the name, so with UseDefaultSchema set, T
            // becomes dbo.T. Adding a mapping without that flag afterwards replaces it with the
            // bare T.
            var schema = new EntityInfo { DefaultSchema = "dbo." };
            schema.AddAttributes(new EntityAttribute[] { new EntityTableMappingAttribute { TableName = "T", UseDefaultSchema = true } });
            Assert.Equal("dbo.T", schema.MappingInfo.TableName);
            schema.AddAttribute(new EntityTableMappingAttribute { TableName = "T" });
            Assert.Equal("T", schema.MappingInfo.TableName);
        }

        [Fact]
        public void BaseEntityRecordsEachChangeOnceAndNotifiesEveryTime()
        {
            var p = new Person();
            int events = 0;
            p.PropertyChanged += (s, e) => events++;
            // Name is set twice but logged once, and the log keeps the order of first change:
            // Name, then Age.
            p.Name = "a";
            p.Name = "b";
            p.Age = 1;
            Assert.Equal(new[] { "Name", "Age" }, p.ChangedProperty);
            // Turning the log off stops Id from being recorded but does not stop the event, so 4
            // assignments raise 4 events while ChangedProperty stays at 2 entries.
            p.EnablePropertyChangedLog = false;
            p.Id = 3;
            Assert.Equal(2, p.ChangedProperty.Count);
            Assert.Equal(4, events);
        }

        [Fact]
        public void PropertiesValueLogsKeepValuesPerProperty()
        {
            var logs = new PropertiesValueLogs();
            // Unlike ChangedProperty, this log keeps every value set on a property, in order. Keys
            // are case-sensitive, so name is not found.
            logs.AddValueChangedLog("Name", "a", false);
            logs.AddValueChangedLog("Name", "b", false);
            Assert.True(logs.ExistProperty("Name"));
            Assert.False(logs.ExistProperty("name"));
            Assert.Equal(new object[] { "a", "b" }, logs["Name"].ConvertAll(l => l.Value));
        }

        [Fact]
        public void RandomIndexDrawsEachKeyByItsWeight()
        {
            // Weights of 1, 1 and 2 out of 4 give expected counts of 2000, 2000 and 4000 in 8000
            // draws. Each range allows 400 either way, so the test rarely fails by chance.
            var weights = new Dictionary<int, int> { { 1, 1 }, { 2, 1 }, { 3, 2 } };
            var drawn = Enumerable.Range(0, 8000).Select(i => SqlSugar.UtilRandom.GetRandomIndex(weights)).ToList();
            Assert.InRange(drawn.Count(k => k == 1), 1600, 2400);
            Assert.InRange(drawn.Count(k => k == 2), 1600, 2400);
            Assert.InRange(drawn.Count(k => k == 3), 3600, 4400);
        }
    }
}
