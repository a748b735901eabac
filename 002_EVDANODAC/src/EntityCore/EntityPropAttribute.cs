/*
 * Defines property-level attributes that describe how an entity property maps to a column and
 * which values are filled in automatically. EntityPropMappingAttribute carries column settings and
 * produces an EntityPropertyMappingInfo. The generator attributes share the
 * EntityPropValueGenerateAttribute base: CanGenerate decides from the current CRUD operation
 * whether a value applies, and Generate produces it. Some generators read other properties of the
 * entity through EntityInfo, and one queries the database with the connection settings held on the
 * base.
 */
using System;
using System.Data;
using NE.Common.SpellCode;
using EVDANO.DAC.SystemSequence;

namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// EntityProperty特性
    /// </summary>
    public abstract class EntityPropAttribute : Attribute
    {
    }

    /// <summary>
    /// 值生成属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property,
        Inherited = true, AllowMultiple = false)]    
    public class EntityPropDateTimeNowAttribute : EntityPropValueGenerateAttribute
    {
        /// <summary>
        /// Operations for which a timestamp is produced; set once by the constructor.
        /// </summary>
        internal EnumEntityCRUDType Trigger;

        public EntityPropDateTimeNowAttribute(EnumEntityCRUDType generateTrigger) {
            this.Trigger = generateTrigger;
        }

        internal override object Generate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            // The value is local time from DateTime.Now, not UTC, and does not depend on the
            // entity.
            return DateTime.Now;
        }

        internal override bool CanGenerate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            // Passes when every bit of the current operation is contained in Trigger, so Trigger
            // can list several operations when their enum values are separate bits; an operation
            // value of zero passes for any Trigger.
            if ((currentOperation & Trigger) == currentOperation) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Flag property that receives one of two values supplied in the constructor, chosen by the
    /// current operation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class EntityPropDeleteFlagAttribute : EntityPropValueGenerateAttribute
    {
        private object _deletedValue;
        private object _unDeletedValue;

        public EntityPropDeleteFlagAttribute(object deletedValue, object unDeletedValue) {
            this._deletedValue = deletedValue;
            this._unDeletedValue = unDeletedValue;
        }

        internal override object Generate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            // Delete yields the deleted value; Create, the only other operation CanGenerate
            // admits, yields the undeleted value.
            if (currentOperation == EnumEntityCRUDType.Delete) {
                return _deletedValue;
            }
            return _unDeletedValue;
        }

        internal override bool CanGenerate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            // Update and any other operation return false, so no flag value is produced for them.
            if (currentOperation == EnumEntityCRUDType.Delete || 
                currentOperation == EnumEntityCRUDType.Create                
                ) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Column mapping for one property; the constructor sets a "yyyy-MM-dd HH:mm:ss" date format
    /// and the boolean flags start false, while IsNullable starts true through its backing field.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class EntityPropMappingAttribute : EntityPropAttribute {
        private string display;
        private bool isNullable = true;

        public EntityPropMappingAttribute() {
            SerializeDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            IsPrimaryKey = false;
            IsDBGenerate = false;
            IsIgnore = false;
        }

        /// <summary>
        /// 数据库字段名
        /// </summary>
        public string DBColumnName {
            get;
            set;
        }

        /// <summary>
        /// 数据库字段类型
        /// </summary>
        public DbType DbType {
            get;
            set;
        }

        /// <summary>
        /// 显示名, 如果没有指定，则使用DBColumnName
        /// </summary>
        public string Display {
            get {
                // A null, empty or whitespace-only display name falls back to DBColumnName.
                if (string.IsNullOrEmpty(display) || (display.Trim() == string.Empty)) {
                        return DBColumnName;
                }
                return display;
            }
            set { display = value; }
        }

        /// <summary>
        /// 是否主键字段
        /// </summary>
        public bool IsPrimaryKey {
            get;
            set;
        }

        /// <summary>
        /// 指定是否允许为空, 缺省为TRUE
        /// 在主键列，则无效，主键列不允许为空
        /// </summary>
        public bool IsNullable {
            get {
                // A primary key always reports non-nullable, whatever value is stored.
                if (this.IsPrimaryKey) {
                    return false;
                }
                return this.isNullable;
            }
            set {
                // While IsPrimaryKey is true any assignment stores false, so setting IsNullable =
                // true on a key and clearing IsPrimaryKey later still reads false; setting
                // IsNullable before IsPrimaryKey keeps the stored value, which returns once the
                // key flag is cleared.
                if (this.IsPrimaryKey) {
                    this.isNullable = false;
                    return;
                }
                this.isNullable = value;
            }
        }

        /// <summary>
        /// 序列化操作时，是否抛弃此字段(JSON, XML)
        /// </summary>
        public bool NoSerialize {
            get;
            set;
        }

        /// <summary>
        /// 序列化操作时，DateTime类型的字段的字符串表示格式
        /// 如 "yyyy-MM-dd HH:mm:ss"
        /// </summary>
        public string SerializeDateTimeFormat {
            get;
            set;
        }

        public bool IsDBGenerate {
            get;
            set;
        }

        /// <summary>
        /// 针对非主表的字段的特殊情况
        /// </summary>
        public string TableName {
            get; set;
        }

        public int? Size {
            get; set;
        }

        /// <summary>
        /// 是否忽略此项，在生成插入或修改SQL时，是否忽略，比如不是数据库对应的字段
        /// </summary>
        public bool IsIgnore {
            get; set;
        }

        public override string ToString() {
            return DBColumnName;
        }

        /// <summary>
        /// Only the column name and display name travel into the mapping info; the other settings
        /// stay on the attribute.
        /// </summary>
        internal EntityPropertyMappingInfo GetMappingInfo() {
            return new EntityPropertyMappingInfo(DBColumnName) {
                Display = this.Display
            };
        }
    }

    /// <summary>
    /// 拼音码生成特性, 自动生成指定字段的Spell编码
    /// </summary>
    [AttributeUsage(AttributeTargets.Property,             
            Inherited = true,             
            AllowMultiple = false)]    
    public class EntityPropSpellCodeGenerateAttribute : EntityPropValueGenerateAttribute
    {
        /// <summary>
        /// Name of the column whose value is turned into a spell code; it is looked up through
        /// Fields.GetByColumnName, not by property name.
        /// </summary>
        private string colName;

        public EntityPropSpellCodeGenerateAttribute(string columnName) {
            colName = columnName;
        }

        internal override object Generate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            // A null entity, an unknown column or a null source value each produce null instead of
            // a code.
            if (entity == null) {
                return null;
            }

            EntityPropertyInfo prop = entityInfo.Fields.GetByColumnName(colName);
            if (prop == null) {
                return null;
            }

            object propValue = prop.Property.GetValue(entity, null);
            if (propValue == null) {
                return null;
            }

            SpellAndWbCodeTookit toolkit = new SpellAndWbCodeTookit();
            // The source value goes through ToString before encoding, so non-string properties are
            // encoded from their text form.
            return toolkit.GetSpellCode(propValue.ToString());
        }

        internal override bool CanGenerate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            // Only Create and Update produce a code; Delete and any other operation do not.
            if (currentOperation == EnumEntityCRUDType.Update ||
                currentOperation == EnumEntityCRUDType.Create) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 系统序号特性, 创建实体时自动生成表字段的下一个序号
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public class EntityPropSysSequenceAttribute : EntityPropValueGenerateAttribute
    {
        public string Template {
            get;
            private set;
        }

        /// <summary>
        /// The parameterless form passes null as the template.
        /// </summary>
        public EntityPropSysSequenceAttribute()
            : this(null) { }

        public EntityPropSysSequenceAttribute(string templateString) {
            Template = templateString;
        }

        internal override object Generate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            string tableName;
            // The table name comes from the mapping, else from the short type name, unlike
            // EntityInfo.ToString, which falls back to the full name.
            if (entityInfo.MappingInfo != null) {
                tableName = entityInfo.MappingInfo.TableName;
            }
            else {
                tableName = entityInfo.TypeEntity.Name;
            }

            // The property must have column mapping info, and ConnectionString, Driver and Dialect
            // must be set on this attribute before Generate runs, since all of them are passed to
            // SysSequence.
            return SysSequence.GetNextTableColumnID(
                this.ConnectionString,
                this.Driver,
                this.Dialect,
                tableName, propInfo.MappingInfo.FieldName);
        }

        internal override bool CanGenerate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            // Sequence numbers are produced only when an entity is created.
            if (currentOperation == EnumEntityCRUDType.Create) {
                return true;
            }
            return false;
        }        
    }

    /// <summary>
    /// 值生成特性, 在对实体操作时，将自动生成所需要的值，不用各自定义
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public abstract class EntityPropValueGenerateAttribute : EntityPropAttribute {
        /// <summary>
        /// Generate returns the value for propInfo on the given entity; CanGenerate, taking the
        /// same four arguments, says whether the current operation calls for a value.
        /// </summary>
        internal abstract object Generate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation);
        internal abstract bool CanGenerate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation);

        /// <summary>
        /// Database settings held per attribute instance; of the generators here, only the sequence
        /// attribute reads them.
        /// </summary>
        internal string ConnectionString {
            get;
            set;
        }

        internal DAC.Driver.DbDriver Driver { get; set; }

        internal DAC.Dialect.DbDialect Dialect { get; set; }
    }

    /// <summary>
    /// 五笔码生成特性, 自动生成指定字段的WB编码
    /// </summary>
    [AttributeUsage(AttributeTargets.Property,                
            Inherited = true,             
            AllowMultiple = false)]    
    public class EntityPropWBCodeGenerateAttribute : EntityPropValueGenerateAttribute
    {
        /// <summary>
        /// Follows the same lookup and null rules as the spell-code attribute, but encodes the
        /// value with GetWBCode.
        /// </summary>
        private string colName;

        public EntityPropWBCodeGenerateAttribute(string columnName) {
            colName = columnName;
        }

        internal override object Generate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            if (entity == null) {
                return null;
            }

            EntityPropertyInfo prop = entityInfo.Fields.GetByColumnName(colName);
            if (prop == null) {
                return null;
            }

            object propValue = prop.Property.GetValue(entity, null);
            if (propValue == null) {
                return null;
            }

            SpellAndWbCodeTookit toolkit = new SpellAndWbCodeTookit();
            return toolkit.GetWBCode(propValue.ToString());
        }

        internal override bool CanGenerate(object entity, EntityPropertyInfo propInfo, EntityInfo entityInfo, EnumEntityCRUDType currentOperation) {
            if (currentOperation == EnumEntityCRUDType.Update ||
                currentOperation == EnumEntityCRUDType.Create) {
                return true;
            }
            return false;
        }
    }
}
