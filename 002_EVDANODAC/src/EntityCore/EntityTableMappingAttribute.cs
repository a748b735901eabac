/*
 * Declares the base for class-level entity attributes and the attribute that maps a class to a
 * table, optionally prefixed with a default schema when the mapping info is built.
 */
using System;
using EVDANO.DAC;

namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// 实体属性特性
    /// </summary>
    public abstract class EntityAttribute : Attribute
    {
    }

    #region Entity的特性
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class EntityTableMappingAttribute :EntityAttribute {
        private string display;

        public string TableName {
            get;
            set;
        }

        public string Display {
            get {
                // A blank display name falls back to TableName.
                if (string.IsNullOrEmpty(display) || (display.Trim() == string.Empty)) {
                        return TableName;
                }

                return display;
            }

            set { display = value; }
        }

        public bool UseDefaultSchema { get; set; }
        public string DefaultSchema { get; set; }

        public EntityTableMappingAttribute() {
        }

        internal EntityTableMappingInfo GetMappingInfo() {
            string tableName = TableName;
            string display = Display;

            // The prefix is applied only when a schema is known, UseDefaultSchema is on and the
            // name does not already contain it: with "dbo." and TableName "Orders", both name and
            // display become "dbo.Orders", while "dbo.Orders" stays as it is; TableName must be
            // set for this check.
            if (!string.IsNullOrEmpty(DefaultSchema) &&
                UseDefaultSchema &&
                !tableName.Contains(DefaultSchema)) {
                tableName = DefaultSchema + TableName;
                display = DefaultSchema + Display;
            }

            return new EntityTableMappingInfo(tableName) { Display = display };
        }
    }
    #endregion
}
