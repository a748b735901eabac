/*
 * Converts between entity objects and DataTable rows, driven by the EntityInfo metadata from
 * EntityAnaliser. Two builders emit one DynamicMethod per entity type: one fills a new DataRow
 * from an entity, and the other creates an entity from a row, so each call afterwards is only a
 * delegate invocation. EntityConverter is the abstract API, and its GetConverter factory returns
 * the emit-based converter. NormalEntityDataTableConverter does the same work through reflection,
 * EntityPropertyInfo value converters and DataConverter, and switches the BaseEntity change-log
 * flag off while it copies values in.
 */
using EVDANO.DAC.EntityCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Reflection.Emit;
using EVDANO.DAC;
using System.Linq;
using EVDANO.DAC.Common;

namespace EVDANO.DAC.EntityDataTableConverter
{
    /// <summary>
    /// Pairs a property with the name of the column it maps to.
    /// </summary>
    internal class TypeInfo {
        private PropertyInfo propertyInfo;
        private string mappingColumnName;
        public PropertyInfo PropertyInfo {
            get { return propertyInfo; }
            set { propertyInfo = value; }
        }
        public string MappingColumnName {
            get { return mappingColumnName; }
            set { mappingColumnName = value; }
        }
    }
    
    internal class TypeInfoDictionary : Dictionary<string, TypeInfo> {
        /// <summary>
        /// Constructor information kept alongside the name-keyed entries.
        /// </summary>
        internal ConstructorInfo typeCon;
    }

    /// <summary>
    /// 实体到Table转换的构造器类, 换代IL转换方式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EmitEntityToTableBuilder<T>
    {
        /// <summary>
        /// The DataRow indexer setter taking a column name and an object, called from the emitted
        /// code.
        /// </summary>
        private static readonly MethodInfo setValueMethod = typeof(DataRow).GetMethod("set_Item", new Type[] { typeof(string), typeof(object) });
        private static readonly MethodInfo newRowMethod = typeof(DataTable).GetMethod("NewRow");
        private delegate DataRow LoadHandler(T entity, DataTable table);
        private LoadHandler handler; 

        /// <summary>
        /// Instances are made only by CreateBuilder, which also sets handler, so Build on any
        /// returned builder is ready to use.
        /// </summary>
        private EmitEntityToTableBuilder() { }

        public DataRow Build(T entity, DataTable table)
        {
            // Returns a row created by table.NewRow that is not yet added to the table; the table
            // must contain every column the entity maps to, or the indexer throws.
            return handler(entity, table);
        }

        public static EmitEntityToTableBuilder<T> CreateBuilder()
        {
            EmitEntityToTableBuilder<T> builder = new EmitEntityToTableBuilder<T>();

            // The emitted method is equivalent to: row = table.NewRow(); then for each field,
            // value = (object)entity.Property; if value is not null, row[columnName] = value;
            // finally return row.
            EntityInfo entityInfo = EntityAnaliser.GetEntityInfo(typeof(T));
            //创建动态方法
            DynamicMethod method = new DynamicMethod("EntityToTable", typeof(DataRow), new Type[] { typeof(T), typeof(DataTable) }, typeof(DataTable), true);
            //生成动态方法中的IL语句
            ILGenerator generator = method.GetILGenerator();

            //生成创建DataRow的IL: DataRow row = table.NewRow();
            generator.Emit(OpCodes.Ldarg_1); // arg_1: DataTable
            // Callvirt dispatches NewRow on the DataTable argument; the result is kept in one
            // local for the whole method.
            generator.Emit(OpCodes.Callvirt, newRowMethod); //调用table.NewRow() 方法
            //声明一个本地变量row
            LocalBuilder row = generator.DeclareLocal(typeof(DataRow));
            //将NewRow方法返回的结果保存到row变量中
            generator.Emit(OpCodes.Stloc, row);

            //动态构建每个字段赋值的语句 
            foreach (EntityPropertyInfo propInfo in entityInfo.Fields) {
             
                //生成判断返回空的语句 
                Label endIf = generator.DefineLabel();

                #region 不为空的时候的判断语句
                //提取当前字段值  var value = entity.Field
                LocalBuilder value = generator.DeclareLocal(typeof(object));
                // Each property in Fields needs a public getter, since GetGetMethod() returns null
                // otherwise. A value-type result is boxed; Box leaves a reference unchanged and
                // turns an empty Nullable into null, so the null test covers reference and
                // nullable properties, while plain value types are always written.
                generator.Emit(OpCodes.Ldarg_0);
                generator.Emit(OpCodes.Callvirt, propInfo.Property.GetGetMethod());
                //Box opcode converts a value type to an instance of the object reference type
                generator.Emit(OpCodes.Box, propInfo.Property.PropertyType);
                generator.Emit(OpCodes.Stloc, value);

                //如果字段值为null时，则不赋值 if(var value == null) Goto endIf
                generator.Emit(OpCodes.Ldloc, value);
                generator.Emit(OpCodes.Ldnull);
                // Null values jump past the assignment, leaving the column at the default NewRow
                // gave it.
                generator.Emit(OpCodes.Beq, endIf);
                #endregion

                //获取DataRow对象 row
                generator.Emit(OpCodes.Ldloc, row);
                //指定DataRow中的Item的键为字段的原名称
                if (propInfo.MappingInfo != null)
                    generator.Emit(OpCodes.Ldstr, propInfo.MappingInfo.FieldName);
                else
                    generator.Emit(OpCodes.Ldstr, propInfo.Property.Name);

                // The stack now holds the row and the column name; the boxed value completes the
                // arguments of set_Item(string, object).
                generator.Emit(OpCodes.Ldloc, value);  //获取动态局部变量
                generator.Emit(OpCodes.Callvirt, setValueMethod);  //调用DataRow.Item的Set方法

                //标记if结束位置以下的语句
                generator.MarkLabel(endIf);
            }
            //将row压入计算堆栈作为返回值
            generator.Emit(OpCodes.Ldloc, row);
            //ret command: Returns from the current method, pushing a return value (if present) from the callee's evaluation stack onto the caller's evaluation stack.
            generator.Emit(OpCodes.Ret);

            // Emitting and compiling happen once here; every Build afterwards is a plain delegate
            // call.
            builder.handler = (LoadHandler)method.CreateDelegate(typeof(LoadHandler));

            return builder;
        }        
    }

    /// <summary>
    /// Table到实体类转换的构造器, 使用IL方式
    /// </summary>
    /// <typeparam name="T"></typeparam>    
    internal class EmitTableToEntityBuilder<T>
    {        
        /// <summary>
        /// Reflection handles for the row indexer getter, IsNull, row.Table.Columns.Contains and
        /// Object.ToString, all used in the emitted IL.
        /// </summary>
        private static readonly MethodInfo getValueMethod = typeof(DataRow).GetMethod("get_Item", new Type[] { typeof(string) });
        private static readonly MethodInfo isDBNullMethod = typeof(DataRow).GetMethod("IsNull", new Type[] { typeof(string) });

        private static readonly MethodInfo getTableMethod = typeof(DataRow).GetMethod("get_Table");
        private static readonly MethodInfo getColumns = typeof(DataTable).GetMethod("get_Columns");
        private static readonly MethodInfo containsCol = typeof(DataColumnCollection).GetMethod("Contains", new Type[] { typeof(string) });

        private static readonly MethodInfo objectToString = typeof(Object).GetMethod("ToString");

        private delegate T Load(DataRow row);
        private Load handler;

        private EmitTableToEntityBuilder() { }

        public T Build(DataRow row) {
            // Columns missing from the row's table or holding DBNull leave the matching properties
            // at the values set by T's constructor.
            return handler(row);
        }

        public static EmitTableToEntityBuilder<T> CreateBuilder() {
            EmitTableToEntityBuilder<T> builder = new EmitTableToEntityBuilder<T>();

            EntityInfo dataType = EntityAnaliser.GetEntityInfo(typeof(T));

            DynamicMethod method = new DynamicMethod("Table2Entity", typeof(T), new Type[] { typeof(DataRow) }, typeof(T), true);
            ILGenerator generator = method.GetILGenerator();
            
            #region 定义顶层对象
            var returnObj = generator.DeclareLocal(typeof(T));
            // T needs a public parameterless constructor; GetConstructor(Type.EmptyTypes) returns
            // null otherwise.
            generator.Emit(OpCodes.Newobj, typeof(T).GetConstructor(Type.EmptyTypes));
            generator.Emit(OpCodes.Stloc, returnObj);            
            #endregion

            foreach (var itemType in dataType.Fields){
                // Only properties with a public setter are filled; others get no IL at all.
                if (itemType.Property.GetSetMethod() != null) {

                    Label isEnd = generator.DefineLabel();

                    string dataColName = null;
                    if (itemType.MappingInfo == null) {
                        dataColName = itemType.Property.Name;
                    }
                    else {
                        dataColName = itemType.MappingInfo.FieldName;
                    }

                    // Emits: if (!row.Table.Columns.Contains(name)) goto isEnd; if
                    // (row.IsNull(name)) goto isEnd; checking the column first keeps IsNull from
                    // throwing on an unknown name.
                    generator.Emit(OpCodes.Ldarg_0);
                    generator.Emit(OpCodes.Callvirt, getTableMethod);
                    generator.Emit(OpCodes.Callvirt, getColumns);
                    generator.Emit(OpCodes.Ldstr, dataColName);
                    generator.Emit(OpCodes.Callvirt, containsCol);
                    generator.Emit(OpCodes.Brfalse, isEnd);

                    generator.Emit(OpCodes.Ldarg_0);
                    generator.Emit(OpCodes.Ldstr, dataColName);
                    generator.Emit(OpCodes.Callvirt, isDBNullMethod);
                    generator.Emit(OpCodes.Brtrue, isEnd);

                    //加载第一个参数: 返回的实体对象
                    generator.Emit(OpCodes.Ldloc, returnObj);
                    //加载第二个参数: 调用arg_0即参数row["X"]                    
                    generator.Emit(OpCodes.Ldarg_0);

                    //调用row["X"]方法
                    generator.Emit(OpCodes.Ldstr, dataColName);
                    // For a field whose DbType is Guid, the boxed value goes through ToString, so
                    // the property receives its text form and must accept a string.
                    generator.Emit(OpCodes.Callvirt, getValueMethod);

                    //如果是uniqueidentifier，需要进行特殊处理
                    if (itemType.DataType == DbType.Guid) {
                        //调用 Guid.ToString()
                        generator.Emit(OpCodes.Callvirt, objectToString);
                        //赋值行
                        generator.Emit(OpCodes.Callvirt, itemType.Property.GetSetMethod());
                    }
                    else {
                        // Unbox.any needs the stored value to match the property type: an Int64
                        // column cannot fill an int property, and Build throws
                        // InvalidCastException, while a boxed int does fill an int? property.
                        generator.Emit(OpCodes.Unbox_Any, itemType.Property.PropertyType);  //拆箱操作, 将引用转换为值
                        //赋值行
                        generator.Emit(OpCodes.Callvirt, itemType.Property.GetSetMethod());
                    }

                    generator.MarkLabel(isEnd);
                }
            }

            generator.Emit(OpCodes.Ldloc, returnObj);
            generator.Emit(OpCodes.Ret);
            builder.handler = (Load)method.CreateDelegate(typeof(Load));

            return builder;
        }

    }

    /// <summary>
    /// DataTable 与实体类型转换的基类
    /// </summary>
    public abstract class EntityConverter {
        public abstract List<T> ToEntityList<T>(DataTable table) where T : class;
        public abstract T ToEntity<T>(DataRow row) where T : class;
        public abstract void FillEntity(object entity, DataRow row);
        public abstract DataTable ToDataTable<T>(List<T> list) where T : class;

        /// <summary>
        /// 获取Converter
        /// </summary>
        /// <returns></returns>
        public static EntityConverter GetConverter() {
            // A new emit-based converter is created on each call; NormalEntityDataTableConverter
            // has to be instantiated directly.
            return new EmitEntityDataTableConverter();
        }
    }

    /// <summary>
    /// 普通的DataTable到EntityTable转换类
    /// </summary>
    public class NormalEntityDataTableConverter : EntityConverter {
        public override List<T> ToEntityList<T>(DataTable table) {
            List<T> result = new List<T>();

            EntityInfo entityInfo = EntityAnaliser.GetEntityInfo(typeof(T));
            // A type that EntityAnaliser cannot analyse, such as an abstract class, gives an empty
            // list; otherwise there is one entity per row, in row order.
            if (entityInfo == null) {
                return result;
            }
              
            foreach (DataRow item in table.Rows) {
                T entity = this.ToEntity<T>(item);
                result.Add(entity);
            }            
            return result;
        }

        /// <summary>
        /// Convert EntityData To DataTableStruct
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public override DataTable ToDataTable<T>(List<T> list) {
            EntityInfo entityInfo = EntityAnaliser.GetEntityInfo(typeof(T));
            if (entityInfo == null) {
                return null;
            }

            // DataTableStruct returns a fresh copy of the schema, so every call fills its own
            // table; an empty list yields a table with columns and no rows.
            DataTable table = entityInfo.DataTableStruct;

            foreach (T entity in list) {
                DataRow newRow = EntityToDataRow<T>(entity, table, entityInfo);
                table.Rows.Add(newRow);
            }

            return table;
        }

        public override T ToEntity<T>(DataRow drSource) { 
            EntityInfo entityInfo = EntityAnaliser.GetEntityInfo(typeof(T));

            // For a reference type default(T) is null, so the test always holds and every entity
            // comes from Activator, which needs a public parameterless constructor.
            T entity = default(T);
            if (entity == null) {
                entity = Activator.CreateInstance<T>();
            }
            #region 如果是 BaseEntity，停止日志输出
            // The BaseEntity change-log flag is off while row values are copied in, and afterwards
            // it is set to true whatever it was before.
            if (entity is BaseEntity) {
                (entity as BaseEntity).EnablePropertyChangedLog = false;
            } 
            #endregion

            foreach (EntityPropertyInfo entityProp in entityInfo.Fields) {
                if (entityProp.Property.CanWrite) {
                    string sColumnName = null;
                    if (entityProp.IsDBField) {
                        sColumnName = entityProp.MappingInfo.FieldName;
                    } else {
                        sColumnName = entityProp.Property.Name;
                    }

                    // Read-only properties and columns absent from the row are skipped, leaving
                    // those properties at their constructed values.
                    if (drSource.Table.Columns.Contains(sColumnName)) {
                        AssignFieldValue(entity, entityProp,
                            drSource.Table.Columns[sColumnName].DataType, drSource[sColumnName]
                            );
                    }
                }
            }

            #region 如果是 BaseEntity，启动日志输出
            if (entity is BaseEntity) {
                (entity as BaseEntity).EnablePropertyChangedLog = true;
            } 
            #endregion

            return entity;
        }

        private static void AssignFieldValue(object entity, EntityPropertyInfo entityProp, Type srcDataType, object srcValue) {
            // Compares against the property type with Nullable unwrapped: an Int32 column and an
            // int? property match and copy directly, with DBNull becoming null, while an Int64
            // column and an int property go through DataConverter.ConvertData with both types.
            var realprptype = Nullable.GetUnderlyingType(entityProp.Property.PropertyType);
            var destDataType = realprptype != null ? realprptype : entityProp.Property.PropertyType;

            if (destDataType == srcDataType) {
                object value = srcValue;
                if (srcValue == DBNull.Value) {
                    value = null;
                }

                entityProp.SetValueWithConverter(entity, value);
            }
            else {
                object result = DataConverter.ConvertData(srcValue, srcDataType, destDataType);
                entityProp.SetValueWithConverter(entity, result);
            }
        }

        /// <summary>
        /// EntityConverter
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="entity"></param>
        /// <param name="table"></param>
        /// <param name="entityInfo"></param>
        /// <returns></returns>
        private static DataRow EntityToDataRow<TEntity>(TEntity entity, DataTable table, EntityInfo entityInfo)
               where TEntity : class {
            // The new row is returned unattached; ToDataTable adds it to the table.
            DataRow row = table.NewRow();
            foreach (EntityPropertyInfo propInfo in entityInfo.Fields) {
                string colName = null;
                if (propInfo.IsDBField) {
                    colName = propInfo.MappingInfo.FieldName;
                } else {
                    colName = propInfo.Property.Name;
                }

                object fieldValue = propInfo.GetValueWithConverter(entity);
                // Null values are stored as DBNull.Value, so unlike the emit builder this method
                // writes every column of the row.
                if (fieldValue == null) {
                    fieldValue = DBNull.Value;
                }

                row[colName] = fieldValue;
            }
            return row;
        }

        /// <summary>
        /// 填充实体类的值
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="row"></param>
        public override void FillEntity(object entity, DataRow row) {
            if (entity == null) {
                return;
            }

            // Metadata is looked up by the runtime type, so a derived instance is filled through
            // its own properties.
            var entityType = entity.GetType();
            EntityInfo entityInfo = EntityAnaliser.GetEntityInfo(entityType);

            #region 如果是 BaseEntity，停止日志输出
            if (entity is BaseEntity) {
                (entity as BaseEntity).EnablePropertyChangedLog = false;
            }
            #endregion

            foreach (var entityProp in entityInfo.Fields) {
                if (entityProp.Property.CanWrite) {
                    string sColumnName = null;
                    if (entityProp.IsDBField) {
                        sColumnName = entityProp.MappingInfo.FieldName;
                    }
                    else {
                        sColumnName = entityProp.Property.Name;
                    }

                    // Uses the same column lookup and assignment as ToEntity, but on an existing
                    // instance; properties whose columns are missing from the row keep their
                    // current values.
                    if (row.Table.Columns.Contains(sColumnName)) {
                        AssignFieldValue(entity, entityProp, 
                            row.Table.Columns[sColumnName].DataType, row[sColumnName]);
                    }
                }
            }

            #region 如果是 BaseEntity，启动日志输出
            if (entity is BaseEntity) {
                (entity as BaseEntity).EnablePropertyChangedLog = true;
            }
            #endregion
        }
    }
} 
