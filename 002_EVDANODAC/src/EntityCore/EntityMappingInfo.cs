/*
 * Holds the table name an entity maps to and the column name a property maps to. Each name is
 * fixed at construction, and each type also has an optional, settable Display text.
 */
namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// 实体对应的表映射信息
    /// </summary>
    public class EntityTableMappingInfo {
        public EntityTableMappingInfo(string tableName) {
            TableName = tableName;
        }

        public string TableName {
            get;
            private set;
        }

        public string Display {
            get;
            set;
        }
    }

    /// <summary>
    /// 实体属性对应的字段映射信息
    /// </summary>
    public class EntityPropertyMappingInfo {
        /// <summary>
        /// The field name can be set only here, so a mapping keeps one column for its whole
        /// lifetime.
        /// </summary>
        public EntityPropertyMappingInfo(string fieldName) {
            FieldName = fieldName;
        }

        public string FieldName {
            get;
            private set;
        }

        public string Display {
            get;
            set;
        }
    }
}
