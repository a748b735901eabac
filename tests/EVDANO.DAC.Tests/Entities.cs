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
        private int? age;

        [EntityPropMapping(DBColumnName = "ID", DbType = DbType.Int32, IsPrimaryKey = true)]
        public int Id { get { return id; } set { id = value; OnPropertyChanged("Id"); } }

        [EntityPropMapping(DBColumnName = "NAME", DbType = DbType.String)]
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }

        [EntityPropMapping(DBColumnName = "AGE", DbType = DbType.Int32)]
        public int? Age { get { return age; } set { age = value; OnPropertyChanged("Age"); } }
    }

    /// <summary>
    /// A plain class without a table mapping.
    /// </summary>
    public class Plain
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
