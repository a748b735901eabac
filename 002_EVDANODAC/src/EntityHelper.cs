/*
 * Builds insert, update and delete statements for an entity from its analysed mapping, runs them
 * through a SqlHelper, and maps select results back into entities. Each write first fetches the
 * EntityInfo, runs the value-generating attributes for the operation, and picks the columns to
 * write. It then binds one parameter per ? mark, in the same order as the marks. Table and column
 * names pass through the dialect so that reserved words get quoted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EVDANO.DAC.EntityCore;

namespace EVDANO.DAC
{
    /// <summary>
    /// 按实体映射信息生成并执行增删改查SQL
    /// </summary>
    internal class EntityHelper
    {
        private readonly SqlHelper helper;
        private readonly string connectionString;
        private readonly Driver.DbDriver driver;
        private readonly Dialect.DbDialect dialect;

        /// <summary>
        /// Resolves the driver and dialect objects once from the enums, so every generator call
        /// reuses them.
        /// </summary>
        public EntityHelper(string connectionString, EnumDbDriver driver, EnumDialect dialect)
        {
            this.helper = new SqlHelper(connectionString, driver, dialect);
            this.connectionString = connectionString;
            this.driver = DbDriverHelper.GetDriver(driver);
            this.dialect = DialectHelper.GetDialect(dialect);
        }

        /// <summary>
        /// 所有操作在指定事务中执行
        /// </summary>
        public EntityHelper(DbTransactionEx tran)
        {
            // Connection details come from the transaction, so generators are handed the same
            // connection string, driver and dialect as the statements.
            this.helper = new SqlHelper(tran);
            this.connectionString = tran.ConnectionString;
            this.driver = tran.Driver;
            this.dialect = tran.Dialect;
        }

        /// <summary>
        /// 是否生成系统序号，默认取程序配置
        /// </summary>
        public bool AllowSysSequenceGenerate { get; set; } = DACHelper.AllowSysSequenceGenerate;

        public void Insert(object entity)
        {
            EntityInfo info = EntityAnaliser.GetEntityInfo(entity.GetType());
            Generate(entity, info, EnumEntityCRUDType.Create);
            // Columns that are ignored or filled by the database are left out of the insert;
            // primary key fields are written like any other field.
            List<EntityPropertyInfo> fields = info.Fields.FindAll(f => IsWritable(f));
            List<string> names = fields.ConvertAll(f => Column(f));
            // One ? per column, paired by position with the parameters that Execute adds in the
            // same field order; for example, fields Id and Name give insert into T (Id, Name)
            // values (?, ?).
            List<string> marks = fields.ConvertAll(f => "?");
            Execute(string.Format("insert into {0} ({1}) values ({2})", Table(info), string.Join(", ", names), string.Join(", ", marks)),
                entity, fields);
        }

        /// <summary>
        /// 更新非主键字段；BaseEntity只更新ChangedProperty中的属性和生成的属性
        /// </summary>
        public int Update(object entity)
        {
            EntityInfo info = EntityAnaliser.GetEntityInfo(entity.GetType());
            // Generation runs before field selection, so generated properties are written even
            // when a tracked entity never marked them as changed.
            List<string> generated = Generate(entity, info, EnumEntityCRUDType.Update);
            BaseEntity tracked = entity as BaseEntity;
            // Keys are left out of the set list because they form the where clause; an untracked
            // entity writes all writable non-key fields.
            List<EntityPropertyInfo> fields = info.Fields.FindAll(f => IsWritable(f) && !IsKey(f)
                && (tracked == null || tracked.ChangedProperty.Contains(f.Property.Name) || generated.Contains(f.Property.Name)));
            if (fields.Count == 0)
            {
                // When there is nothing to write, no statement runs and zero rows are reported.
                return 0;
            }
            return UpdateWhereKeys(entity, info, fields);
        }

        /// <summary>
        /// 有删除标记字段时更新该字段为删除值，否则删除记录
        /// </summary>
        public int Delete(object entity)
        {
            EntityInfo info = EntityAnaliser.GetEntityInfo(entity.GetType());
            // Only the first field that carries a delete-flag attribute is used.
            EntityPropertyInfo flag = info.Fields.Find(f => f.IsDBField && f.GetAttribute<EntityPropDeleteFlagAttribute>() != null);
            if (flag != null)
            {
                // The flag value comes from the attribute's Generate for Delete and is stored in
                // the entity before the update, so the object reflects the soft deletion.
                flag.SetValueWithConverter(entity, flag.GetAttribute<EntityPropDeleteFlagAttribute>().Generate(entity, flag, info, EnumEntityCRUDType.Delete));
                return UpdateWhereKeys(entity, info, new List<EntityPropertyInfo> { flag });
            }
            List<EntityPropertyInfo> keys = Keys(info);
            // A hard delete matches every primary key column; Keys throws when the entity has
            // none.
            return Execute(string.Format("delete from {0} where {1}", Table(info), string.Join(" and ", keys.ConvertAll(f => Column(f) + " = ?"))),
                entity, keys);
        }

        public TEntity SelectSingle<TEntity>(string sql) where TEntity : class
        {
            return SelectSingle<TEntity>(helper.CreateCommand(sql));
        }

        public TEntity SelectSingle<TEntity>(DbCommand cmd) where TEntity : class
        {
            DataTable table = helper.GetTable(cmd);
            // Only the first row is converted; extra rows are ignored, and an empty result gives
            // null.
            return table.Rows.Count == 0 ? null : helper.GetConverter().ToEntity<TEntity>(table.Rows[0]);
        }

        public List<TEntity> SelectMany<TEntity>(string sql) where TEntity : class
        {
            return SelectMany<TEntity>(helper.CreateCommand(sql));
        }

        public List<TEntity> SelectMany<TEntity>(DbCommand cmd) where TEntity : class
        {
            return helper.GetConverter().ToEntityList<TEntity>(helper.GetTable(cmd));
        }

        /// <summary>
        /// 映射表中的全部记录
        /// </summary>
        public List<TEntity> SelectAll<TEntity>() where TEntity : class
        {
            return SelectMany<TEntity>(helper.GenerateEntitySelectClause(typeof(TEntity)));
        }

        /// <summary>
        /// 按当前操作生成属性值，返回生成值的属性名
        /// </summary>
        private List<string> Generate(object entity, EntityInfo info, EnumEntityCRUDType operation)
        {
            List<string> generated = new List<string>();
            foreach (EntityPropertyInfo field in info.Fields)
            {
                foreach (EntityPropValueGenerateAttribute attr in field.GetAttributes<EntityPropValueGenerateAttribute>())
                {
                    // System sequence attributes are skipped when AllowSysSequenceGenerate is
                    // false, and any attribute can decline through CanGenerate for this entity and
                    // operation.
                    if ((attr is EntityPropSysSequenceAttribute && !AllowSysSequenceGenerate)
                        || !attr.CanGenerate(entity, field, info, operation))
                    {
                        continue;
                    }
                    // Connection string, driver and dialect are assigned before Generate, giving
                    // the attribute what it needs to reach the database.
                    attr.ConnectionString = connectionString;
                    attr.Driver = driver;
                    attr.Dialect = dialect;
                    field.SetValueWithConverter(entity, attr.Generate(entity, field, info, operation));
                    // A property with several generating attributes is set once per attribute and
                    // listed once per attribute; the last value generated stays.
                    generated.Add(field.Property.Name);
                }
            }
            return generated;
        }

        private int UpdateWhereKeys(object entity, EntityInfo info, List<EntityPropertyInfo> fields)
        {
            List<EntityPropertyInfo> keys = Keys(info);
            List<EntityPropertyInfo> all = new List<EntityPropertyInfo>(fields);
            // Keys are appended after the set fields so that parameter order matches the marks:
            // set columns first, then the where keys.
            all.AddRange(keys);
            return Execute(string.Format("update {0} set {1} where {2}", Table(info),
                string.Join(", ", fields.ConvertAll(f => Column(f) + " = ?")),
                string.Join(" and ", keys.ConvertAll(f => Column(f) + " = ?"))), entity, all);
        }

        private int Execute(string sql, object entity, List<EntityPropertyInfo> fields)
        {
            DbCommandEx cmd = helper.CreateCommandEx(sql);
            foreach (EntityPropertyInfo field in fields)
            {
                // Each value is converted to its mapped type and tagged with the field's DbType.
                cmd.AddParameterValue(field.GetValueWithConverter(entity), field.DataType);
            }
            return helper.ExecuteNonQuery(cmd);
        }

        private static List<EntityPropertyInfo> Keys(EntityInfo info)
        {
            List<EntityPropertyInfo> keys = info.Fields.FindAll(f => IsKey(f));
            if (keys.Count == 0)
            {
                throw new InvalidOperationException("实体[" + info.TypeEntity.Name + "]没有主键字段");
            }
            return keys;
        }

        private static bool IsKey(EntityPropertyInfo field)
        {
            // IsDBField is checked first, so the mapping attribute is read only for database
            // fields.
            return field.IsDBField && field.GetAttribute<EntityPropMappingAttribute>().IsPrimaryKey;
        }

        private static bool IsWritable(EntityPropertyInfo field)
        {
            EntityPropMappingAttribute mapping = field.GetAttribute<EntityPropMappingAttribute>();
            return field.IsDBField && !mapping.IsIgnore && !mapping.IsDBGenerate;
        }

        private string Column(EntityPropertyInfo field)
        {
            return dialect.CheckAndFormatKeyword(field.MappingInfo.FieldName);
        }

        private string Table(EntityInfo info)
        {
            return dialect.CheckAndFormatKeyword(info.MappingInfo.TableName);
        }
    }
}
