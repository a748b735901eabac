/*
 * Describes one entity property: its reflection handle, the entity attributes found on it, and the
 * column mapping taken from its mapping attribute. AddAttributes fills the attribute list and the
 * mapping fields. The value methods then convert between the property's own type and the CLR type
 * of the mapped DbType as values go to or come from the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using EVDANO.DAC.Common;

namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// 实体属性信息，包括属性的映射信息和特性
    /// </summary>
    public class EntityPropertyInfo {
        private List<EntityPropAttribute> attributes = new List<EntityPropAttribute>();

        public PropertyInfo Property {
            get;
            set;
        }

        /// <summary>
        /// 字段映射信息，属性没有EntityPropMappingAttribute时为null
        /// </summary>
        public EntityPropertyMappingInfo MappingInfo {
            get;
            set;
        }

        public bool IsDBField {
            get;
            set;
        }

        /// <summary>
        /// 非主表字段所在的表
        /// </summary>
        public string TableName {
            get;
            set;
        }

        public DbType DataType {
            get;
            set;
        }

        /// <summary>
        /// 添加属性的特性，映射特性给出映射信息、数据类型和表名
        /// </summary>
        public void AddAttributes(EntityPropAttribute[] attrs) {
            foreach (EntityPropAttribute attr in attrs) {
                EntityPropMappingAttribute mapping = attr as EntityPropMappingAttribute;
                if (mapping != null) {
                    // If several mapping attributes are passed, the last one sets MappingInfo,
                    // DataType and TableName, while all of them stay in the list.
                    MappingInfo = mapping.GetMappingInfo();
                    DataType = mapping.DbType;
                    TableName = mapping.TableName;
                }
                attributes.Add(attr);
            }
        }

        public T GetAttribute<T>()
            where T : System.Attribute {
            T[] result = GetAttributes<T>();
            // Returns the first match in the order attributes were added, or null when none is of
            // type T.
            return result.Length == 0 ? null : result[0];
        }

        public T[] GetAttributes<T>()
            where T : System.Attribute {
            List<T> result = new List<T>();
            foreach (EntityPropAttribute attr in attributes) {
                if (attr is T) {
                    result.Add(attr as T);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 属性值，已映射的属性转换为映射数据类型对应的类型
        /// </summary>
        public object GetValueWithConverter(object entity) {
            object value = Property.GetValue(entity, null);
            if (value == null || MappingInfo == null) {
                return value;
            }
            // Converts to the non-nullable CLR type of DataType: a long 5 on a property mapped as
            // Int32 goes to ConvertData with long as the source type and int as the target.
            return DataConverter.ConvertData(value, value.GetType(), DBDataTypeConverter.DbTypeToSystemType(DataType, false));
        }

        /// <summary>
        /// 将值转换为属性的类型后赋值，DBNull视为null
        /// </summary>
        public void SetValueWithConverter(object entity, object value) {
            // A null value passes a null source type, since there is no runtime type to read.
            object result = DataConverter.ConvertData(value, value == null ? null : value.GetType(), Property.PropertyType);
            Property.SetValue(entity, result, null);
        }
    }

    /// <summary>
    /// 实体属性信息集合
    /// </summary>
    public class EntityPropertyInfoCollection : List<EntityPropertyInfo> {
        /// <summary>
        /// 按映射的字段名查找属性（不区分大小写），找不到时返回null
        /// </summary>
        public EntityPropertyInfo GetByColumnName(string name) {
            // Unmapped properties are skipped, so a property without a mapping attribute is never
            // found by column name.
            return this.Find(p => p.MappingInfo != null
                && string.Equals(p.MappingInfo.FieldName, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
