/*
 * Holds what EntityAnaliser learned about one entity class: its type, table mapping, entity
 * attributes and one EntityPropertyInfo per public property. Adding attributes links the default
 * schema to the table mapping, and DataTableStruct turns the field list into an empty DataTable
 * schema that is built once and handed out as copies.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// Entity对应的信息，包括Type信息，对应的数据库映射信息
    /// </summary>
    public class EntityInfo
    {
        /// <summary>
        /// Construct初始化
        /// </summary>
        public EntityInfo()
        {
            Fields = new EntityPropertyInfoCollection();
            Attributes = new List<EntityAttribute>();
        }
        
        public string DefaultSchema {
            get;
            set;
        }

        /// <summary>
        /// 实体的Type
        /// </summary>
        public Type TypeEntity
        {
            get;
            set;
        }

        /// <summary>
        /// 实体对应的数据库映射信息
        /// </summary>
        public EntityTableMappingInfo MappingInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 实体的特性
        /// </summary>
        private List<EntityAttribute> Attributes { get; set; }

        /// <summary>
        /// 添加实体特性(Attribute)
        /// </summary>
        /// <param name="attr"></param>
        public void AddAttribute(EntityAttribute attr) {
            // The attribute instance itself receives this EntityInfo's DefaultSchema before its
            // mapping info is built, so the schema stays on that attribute for later
            // GetMappingInfo calls as well.
            if (attr is EntityTableMappingAttribute) {
                EntityTableMappingAttribute tblMapAttr = attr as EntityTableMappingAttribute;
                tblMapAttr.DefaultSchema = this.DefaultSchema;
                MappingInfo = tblMapAttr.GetMappingInfo();
            }

            Attributes.Add(attr);
        }

        /// <summary>
        /// Add Multiple Entity Attributes
        /// </summary>
        /// <param name="attrs"></param>
        public void AddAttributes(EntityAttribute[] attrs) {
            foreach (EntityAttribute attr in attrs) {
                // The mapping set here is built without the schema and is replaced at once inside
                // AddAttribute, which builds it again after copying the schema in.
                if (attr is EntityTableMappingAttribute) {
                    MappingInfo = (attr as EntityTableMappingAttribute).GetMappingInfo();
                }

                this.AddAttribute(attr);
            }
        }

        /// <summary>
        /// 实体按类型获取特性(Attribute)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetAttribute<T>()
            where T : System.Attribute
        {
            // Returns the first match in the order the attributes were added, or null when none
            // matches.
            foreach (EntityAttribute attr in Attributes)
            {
                if (attr is T) {
                    return (attr as T);
                }
            }
            return null;
        }

        /// <summary>
        /// 定位特性，返回特性的数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T[] GetAttributes<T>()
            where T : System.Attribute
        {
            // Yields an empty array, never null, when nothing matches.
            List<T> result = new List<T>();
            foreach (EntityAttribute attr in Attributes) {
                if (attr is T) {
                    result.Add(attr as T);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 属性信息集合
        /// </summary>
        public EntityPropertyInfoCollection Fields {
            get;
            set;
        }

        /// <summary>
        /// 获取所有实体特性
        /// </summary>
        /// <returns></returns>
        public EntityAttribute[] GetAttributes() {
            return Attributes.ToArray();
        }

        private DataTable dtStruct;

        /// <summary>
        /// 获取DataTable对象,则根据实体类的Type信息，以及实体特性，生成DataTable信息
        /// </summary>
        public DataTable DataTableStruct
        {
            get {
                // The schema is built on first access from the current Fields; fields added
                // afterwards do not change it.
                if (dtStruct == null) {
                    dtStruct = CreateDataTableSchema();
                }
           
                // Callers get a Clone, which copies the columns but no rows, so rows they add
                // never reach the cached schema.
                return dtStruct.Clone();
            }
        }

        /// <summary>
        /// 创建数据源对象
        /// </summary>
        /// <returns></returns>
        private DataTable CreateDataTableSchema()
        {   
            DataTable dt = new DataTable();
            // An unmapped entity falls back to the type's namespace-qualified full name.
            if (this.MappingInfo != null) {
                dt.TableName = this.MappingInfo.TableName;
            }
            else {
                dt.TableName = this.TypeEntity.FullName;
            }

            foreach (EntityPropertyInfo prop in Fields) {
                Type colType;
                // Mapped fields take their column type from the mapped DbType; unmapped ones use
                // the property type with Nullable unwrapped, so an int? property gives an Int32
                // column, since DataColumn does not accept Nullable types.
                if (prop.MappingInfo != null) {
                    colType = DBDataTypeConverter.DbTypeToSystemType(prop.DataType, false);
                } else {
                    var realprptype = Nullable.GetUnderlyingType(prop.Property.PropertyType);
                    colType = realprptype != null ? realprptype : prop.Property.PropertyType;
                }

                string colName;
                // EntityAnaliser sets IsDBField from MappingInfo != null, so the name chosen here
                // agrees with the type chosen above.
                if (prop.IsDBField) {
                    colName = prop.MappingInfo.FieldName;
                } else {
                    colName = prop.Property.Name;
                }
                // Two fields resolving to the same column name make Columns.Add throw a
                // DuplicateNameException.
                dt.Columns.Add(colName, colType);
            }
            return dt;
        }

        /// <summary>
        /// 返回映射的表名
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Without a table mapping the type's full name stands in, as in CreateDataTableSchema.
            return MappingInfo != null ? MappingInfo.TableName : TypeEntity.FullName;
        }
    }
}
