/*
 * Declares the mapped types that the tests pass to the converters, the schema reader and
 * SqlHelper. Person and Staff derive from BaseEntity, and each of their setters calls
 * OnPropertyChanged, which is what fills ChangedProperty. Order and Plain are classes with
 * auto-properties: Order maps to keyword table and column names, and Plain carries no mapping
 * attributes. Staff stacks generator attributes on its columns, so creating, updating and deleting
 * it exercises value generation in the library.
 */
using System;
using System.Data;
using EVDANO.DAC.EntityCore;

namespace EVDANO.DAC.Tests
{
    /// <summary>
    /// A mapped entity with change tracking, as the program's own entities are written.
    /// </summary>
    [EntityTableMapping(TableName = "person")]
    public class Person : BaseEntity
    {
        private int id;
        private string name;
        /// <summary>
        /// Nullable so that a NULL AGE cell can round-trip: the converter tests expect DBNull in
        /// the DataTable and null back on the entity.
        /// </summary>
        private int? age;

        /// <summary>
        /// Column names are upper case and property names are not, so the tests depend on this
        /// mapping, not the property name, to match DataTable columns such as ID and AGE.
        /// </summary>
        [EntityPropMapping(DBColumnName = "ID", DbType = DbType.Int32, IsPrimaryKey = true)]
        public int Id { get { return id; } set { id = value; OnPropertyChanged("Id"); } }

        [EntityPropMapping(DBColumnName = "NAME", DbType = DbType.String)]
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }

        [EntityPropMapping(DBColumnName = "AGE", DbType = DbType.Int32)]
        public int? Age { get { return age; } set { age = value; OnPropertyChanged("Age"); } }
    }

    /// <summary>
    /// An entity whose table and column names are SQL keywords.
    /// </summary>
    [EntityTableMapping(TableName = "order")]
    public class Order
    {
        /// <summary>
        /// Order has no BaseEntity base and so keeps no change log. SqlHelperTests stores it in a
        /// table named order with a desc column, quoted for each dialect.
        /// </summary>
        [EntityPropMapping(DBColumnName = "ID", DbType = DbType.Int32, IsPrimaryKey = true)]
        public int Id { get; set; }

        [EntityPropMapping(DBColumnName = "desc", DbType = DbType.String)]
        public string Desc { get; set; }
    }

    /// <summary>
    /// A plain class without a table mapping.
    /// </summary>
    public class Plain
    {
        /// <summary>
        /// With no mapping attributes, the converters match these properties by their own names.
        /// The normal converter test reads a Guid cell into Name, and the emit test reads a double
        /// into Price.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// An entity whose values the library generates: times, spell and Wubi codes, a sequence and a delete flag.
    /// </summary>
    [EntityTableMapping(TableName = "staff")]
    public class Staff : BaseEntity
    {
        private int id;
        private string name;
        private string seq;
        private string spell;
        private string wb;
        private DateTime? changed;
        private int deleted;

        [EntityPropMapping(DBColumnName = "ID", DbType = DbType.Int32, IsPrimaryKey = true)]
        public int Id { get { return id; } set { id = value; OnPropertyChanged("Id"); } }

        [EntityPropMapping(DBColumnName = "NAME", DbType = DbType.String)]
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }

        /// <summary>
        /// The tests expect SEQ to be drawn from SYS_SEQUENCE on Create when sequence generation is
        /// allowed, to stay null when it is turned off, and to be left as it is by Update.
        /// </summary>
        [EntityPropMapping(DBColumnName = "SEQ", DbType = DbType.String)]
        [EntityPropSysSequence]
        public string Seq { get { return seq; } set { seq = value; OnPropertyChanged("Seq"); } }

        /// <summary>
        /// Both this code and Wb are derived from the NAME column, and the tests expect both to be
        /// recomputed on Update after Name changes.
        /// </summary>
        [EntityPropMapping(DBColumnName = "SPELL", DbType = DbType.String)]
        [EntityPropSpellCodeGenerate("NAME")]
        public string Spell { get { return spell; } set { spell = value; OnPropertyChanged("Spell"); } }

        [EntityPropMapping(DBColumnName = "WB", DbType = DbType.String)]
        [EntityPropWBCodeGenerate("NAME")]
        public string Wb { get { return wb; } set { wb = value; OnPropertyChanged("Wb"); } }

        /// <summary>
        /// Flagged for both Create and Update, so the tests expect CHANGED to be filled after a
        /// Create.
        /// </summary>
        [EntityPropMapping(DBColumnName = "CHANGED", DbType = DbType.DateTime)]
        [EntityPropDateTimeNow(EnumEntityCRUDType.Create | EnumEntityCRUDType.Update)]
        public DateTime? Changed { get { return changed; } set { changed = value; OnPropertyChanged("Changed"); } }

        /// <summary>
        /// The two arguments match what the tests read back: a created row has DELETED 0, and a
        /// deleted row stays in the table with DELETED 1.
        /// </summary>
        [EntityPropMapping(DBColumnName = "DELETED", DbType = DbType.Int32)]
        [EntityPropDeleteFlag(1, 0)]
        public int Deleted { get { return deleted; } set { deleted = value; OnPropertyChanged("Deleted"); } }
    }
}
