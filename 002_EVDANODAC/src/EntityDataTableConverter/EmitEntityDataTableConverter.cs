/*
 * Converts between DataTable rows and entity objects of type T in both directions. The obsolete
 * converter builds each entity row by row with emitted builders cached in EmitConverterCache. The
 * newer converter hands the whole table to ModelConverter, which maps columns to properties by
 * EntityPropMappingAttribute.DBColumnName or by property name, then emits one DynamicMethod per
 * call that creates the entity and sets each matched property. Both converters turn entity lists
 * into tables with the same cached EmitEntityToTableBuilder, and both clear ChangedProperty on
 * BaseEntity results. FillEntity is handed to NormalEntityDataTableConverter in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EVDANO.DAC.EntityCore;
using System.Data;
using System.Reflection.Emit;

namespace EVDANO.DAC.EntityDataTableConverter
{
    /// <summary>
    /// 基于发射的 实体和数据表转换类
    /// 废弃类，请使用 EmitEntityDataTableConverterNew
    /// </summary>
    [Obsolete]
    public class EmitEntityDataTableConverter:EntityConverter
    {
        /// <summary>
        /// 将数据表转换为实体列表
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="table">数据表</param>
        /// <returns></returns>
        public override List<T> ToEntityList<T>(DataTable table)
        {
            // Rows are converted one at a time through ToEntity, so each entity gets its
            // ChangedProperty cleared and the output order follows table.Rows; an empty table
            // yields an empty list.
            List<T> result = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                T item = ToEntity<T>(row);
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 将数据实体列表转换为数据表
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="list">实体列表</param>
        /// <returns></returns>
        public override DataTable ToDataTable<T>(List<T> list)
        {
            // The builder for T is looked up in the shared cache and created only on a miss, then
            // stored so later calls for the same T reuse it; the 'as' cast gives null, and so a
            // rebuild, if the cached object is of another type.
            var builder = EmitConverterCache.Current.Get_ToTable<T>() as EmitEntityToTableBuilder<T>;
            if (builder == null)
            {
                builder = EmitEntityToTableBuilder<T>.CreateBuilder();
                EmitConverterCache.Current.Put_ToTable<T>(builder);
            }

            // Rows are added to the table taken from the entity's DataTableStruct, and each
            // builder.Build call receives that same table so the row it produces fits its columns;
            // an empty list returns that table with no rows added.
            DataTable result = EntityAnaliser.GetEntityInfo(typeof(T)).DataTableStruct;
            foreach (T item in list)
            {
                result.Rows.Add(builder.Build(item,result));
            }

            return result;
        }

        /// <summary>
        /// 将数据表（必须为一行）转换为实体
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="row">数据行</param>
        /// <returns></returns>
        public override T ToEntity<T>(DataRow row)
        {
            // Same get-or-create pattern as ToDataTable, this time in the row-to-entity cache
            // keyed on T.
            var builder= EmitConverterCache.Current.Get_ToEntity<T>() as EmitTableToEntityBuilder<T>;
            if (builder == null)
            {
                builder = EmitTableToEntityBuilder<T>.CreateBuilder();
                EmitConverterCache.Current.Put_ToEntity<T>(builder);
            }

            // ChangedProperty is cleared after building so the returned entity starts with no
            // recorded property changes; types that do not derive from BaseEntity are returned
            // exactly as built.
            var entity = builder.Build(row);
            //清空实体标识
            if (entity is BaseEntity)
            {
                ((BaseEntity)(object)entity).ChangedProperty.Clear();
            }

            return entity;
        }

        /// <summary>
        /// 填充实体
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="row">数据行</param>
        public override void FillEntity(object entity, DataRow row)
        {
            // Filling an existing object does not use an emitted builder; a new
            // NormalEntityDataTableConverter is created for each call.
            new NormalEntityDataTableConverter().FillEntity(entity, row);
        }
    }


    /// <summary>
    /// 基于发射的 实体和数据表转换类
    /// 
    /// </summary>
    public class EmitEntityDataTableConverterNew : EntityConverter
    {
        /// <summary>
        /// 将数据表转换为实体列表
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="table">数据表</param>
        /// <returns></returns>
        public override List<T> ToEntityList<T>(DataTable table)
        {
            // A new ModelConverter is created on every call, so its type-map dictionary lives only
            // for this conversion and both the map and the dynamic method are built again each
            // time.
            List<T> entities = new ModelConverter().ConvertToList<T>(table);
            //清空实体标识
            foreach (T entity in entities)
            {
                // The cast goes through object because T is only known at run time to derive from
                // BaseEntity; clearing leaves loaded entities with no pending changes.
                if (entity is BaseEntity)
                {
                    ((BaseEntity)(object)entity).ChangedProperty.Clear();
                }
            }
            return entities;
        }


        /// <summary>
        /// 将数据实体列表转换为数据表
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="list">实体列表</param>
        /// <returns></returns>
        public override DataTable ToDataTable<T>(List<T> list)
        {
            // Same as in the obsolete converter: one cached EmitEntityToTableBuilder per T, with
            // rows added to the table from DataTableStruct.
            var builder = EmitConverterCache.Current.Get_ToTable<T>() as EmitEntityToTableBuilder<T>;
            if (builder == null)
            {
                builder = EmitEntityToTableBuilder<T>.CreateBuilder();
                EmitConverterCache.Current.Put_ToTable<T>(builder);
            }

            DataTable result = EntityAnaliser.GetEntityInfo(typeof(T)).DataTableStruct;
            foreach (T item in list)
            {
                result.Rows.Add(builder.Build(item, result));
            }
            return result;
        }

        /// <summary>
        /// 将数据表（必须为一行）转换为实体
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="row">数据行</param>
        /// <returns></returns>
        public override T ToEntity<T>(DataRow row)
        {
            // A null row, or a row whose table has no rows, gives default(T), which is null for
            // the reference types ModelConverter accepts.
            if (row == null || row.Table.Rows.Count==0)
            {
                return default(T);
            }

            // Clone copies only the column schema and ItemArray copies this row's values into the
            // single new row, so ToEntityList converts just this row instead of the whole source
            // table, and the source table is left unchanged.
            DataTable dt = row.Table.Clone();
            dt.Rows.Add(row.ItemArray);
            List<T> entities = ToEntityList<T>(dt);
            if (entities.Count>0)
            {
                return entities[0];
            }
            return default(T);
        }

        /// <summary>
        /// 填充实体
        /// </summary>
        /// <param name="entity">代填充实体</param>
        /// <param name="row">待填充数据行</param>
        public override void FillEntity(object entity, DataRow row)
        {
            new NormalEntityDataTableConverter().FillEntity(entity, row);
        }
    }

    /// <summary>
    /// 模型转换器[List<T> - DataTable]
    /// </summary>
    public class ModelConverter
    {
        /// <summary>
        /// Name given to every emitted DynamicMethod; it only labels the method and does not need
        /// to be unique.
        /// </summary>
        private const string METHOD_NAME = "ToList";
        /// <summary>
        /// Per-instance cache from an entity type to its column-to-property map; access is guarded
        /// by locking on the dictionary itself.
        /// </summary>
        private volatile Dictionary<Type, TypeInfoDictionary> typeInfoDic;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ModelConverter()
        {
            typeInfoDic = new Dictionary<Type, TypeInfoDictionary>();
        }

        /// <summary>
        /// 将【DataTable】转换为【List[指定元素]】
        /// </summary>
        /// <typeparam name="T">转换目标类型</typeparam>
        /// <param name="table">待转换表格</param>
        /// <returns>列表结果</returns>
        public List<T> ConvertToList<T>(DataTable table) where T : class
        {
            // The work has three steps: build or reuse T's column map, emit a method that
            // constructs T and calls the setters for the columns this table actually has, then
            // invoke that method once per row, converting some numeric values first.
            List<T> result = new List<T>();

            Type type = typeof(T);
            TypeInfoDictionary tid = null;
            // The map for T is built once per instance under the lock. Every public property is
            // entered, keyed by its mapping attribute's DBColumnName (inherited attributes
            // included) or else by the property name, so a property without the attribute still
            // maps to a column of the same name.
            lock (typeInfoDic)
            {
                if (typeInfoDic.ContainsKey(type))
                {
                    tid = typeInfoDic[type];
                }

                if (tid == null)
                {
                    tid = new TypeInfoDictionary();
                    // GetConstructor(Type.EmptyTypes) finds only a public parameterless
                    // constructor; that constructor is what the emitted Newobj calls.
                    tid.typeCon = type.GetConstructor(Type.EmptyTypes);

                    Type attType = typeof(EntityPropMappingAttribute);
                    System.Reflection.PropertyInfo[] typePropertyArray = type.GetProperties();

                    foreach (System.Reflection.PropertyInfo typePropertyInfo in typePropertyArray)
                    {
                        object[] attArray = typePropertyInfo.GetCustomAttributes(attType, true);
                        EntityPropMappingAttribute epmAttr = null;
                        if (attArray != null && attArray.Length != 0)
                        {
                            // When several mapping attributes are returned, the last one decides
                            // the column name.
                            epmAttr = attArray[attArray.Length - 1] as EntityPropMappingAttribute;
                        }

                        if (epmAttr != null)
                        {
                            TypeInfo ti = new TypeInfo();
                            ti.PropertyInfo = typePropertyInfo;
                            ti.MappingColumnName = epmAttr.DBColumnName;
                            
                            tid.Add(epmAttr.DBColumnName, ti);
                        }
                        else
                        {
                            TypeInfo ti = new TypeInfo();
                            ti.PropertyInfo = typePropertyInfo;
                            ti.MappingColumnName = typePropertyInfo.Name;
                            
                            tid.Add(typePropertyInfo.Name, ti);
                        }
                    }

                    typeInfoDic.Add(type, tid);
                }
            }

            // Only mapped columns present in the table become parameters. index gives each its
            // argument position and paraTypeList holds the property types in the same order; for
            // example, matched columns Id and Name put Id at 0 with type int and Name at 1 with
            // type string.
            Dictionary<string,int> paraInfoDic = new Dictionary<string,int>();
            List<Type> paraTypeList = new List<Type>();
            int index = 0;
            // 创建参数映射，用于类型构造参数
            foreach (string columnName in tid.Keys)
            {
                if (table.Columns.Contains(columnName))
                {      
                    paraInfoDic.Add(columnName, index);
                    TypeInfo ti= tid[columnName];
                    paraTypeList.Add(ti.PropertyInfo.PropertyType);
                    index++;
                }
            }

            // The dynamic method takes the matched property types as parameters and returns T; it
            // is associated with T and skips JIT visibility checks.
            DynamicMethod dm = new DynamicMethod(METHOD_NAME, type, paraTypeList.ToArray(), type, true);
                ILGenerator ilGen = dm.GetILGenerator();

                //创建实体
                ilGen.DeclareLocal(type);
                // The new entity is kept in local 0 so it can be loaded again before each setter
                // call and finally returned.
                ilGen.Emit(OpCodes.Newobj, tid.typeCon);
                ilGen.Emit(OpCodes.Stloc_0);
                // 赋值属性
                foreach (string columnName in paraInfoDic.Keys)
                {
                    TypeInfo ti = tid[columnName];
                    ilGen.Emit(OpCodes.Ldloc_0);
                    // Ldarg uses each column's stored index, so the setters may be emitted in any
                    // key order and still read the right argument.
                    ilGen.Emit(OpCodes.Ldarg, paraInfoDic[columnName]);
                    ilGen.Emit(OpCodes.Callvirt, ti.PropertyInfo.GetSetMethod());
                }
                ilGen.Emit(OpCodes.Ldloc_0);
                ilGen.Emit(OpCodes.Ret);

                foreach (DataRow row in table.Rows)
                {
                    // Slots for NULL columns stay null; MethodBase.Invoke passes null for a
                    // value-typed parameter as that type's default, so a NULL in an int column
                    // sets 0 while a Nullable<int> property gets null.
                    object[] objct = new object[paraInfoDic.Count];
                                  
                    foreach (string columnName in paraInfoDic.Keys)
                    {
                        int oref = paraInfoDic[columnName];

                        if (row.IsNull(columnName) == false)     // 剔除空值。
                        {


                            if (tid.ContainsKey(columnName))
                            {

                                TypeInfo objprop = tid[columnName]; 
                                // The checks below convert column types that would not match the
                                // property type at Invoke; each check applies when the property is
                                // the named type or a Nullable whose full name contains it, and
                                // ends with continue. Here an int property reads a decimal column:
                                // decimal.ToInt32 truncates toward zero, so 3.7 becomes 3, and a
                                // value outside the int range throws OverflowException.
                                if (objprop.PropertyInfo.PropertyType.Name == typeof(int).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.Int32"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(decimal).Name)
                                    {
                                            // typeof(decimal) is not System.Data.SqlTypes.SqlDecimal
                                            if (row[columnName] == DBNull.Value) continue;
                                            objct[oref] = decimal.ToInt32((decimal)row[columnName]); continue;
                                    }
                                }
                                if (objprop.PropertyInfo.PropertyType.Name == typeof(int).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.Int32"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(double).Name)
                                    {
                                            if (row[columnName] == DBNull.Value) continue;
                                            // Casting a double column to int also truncates, so
                                            // 2.9 becomes 2.
                                            objct[oref] = (int)((double)row[columnName]); continue;
                                    }
                                }
                                if (objprop.PropertyInfo.PropertyType.Name == typeof(int).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.Int32"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(short).Name)
                                    {
                                            if (row[columnName] == DBNull.Value) continue;
                                            // A short column goes through its text and int.Parse:
                                            // 15 becomes "15" and then 15.
                                            objct[oref] = int.Parse(row[columnName].ToString()); continue;
                                    }
                                }
                                    if (objprop.PropertyInfo.PropertyType.Name == typeof(long).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.long"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(decimal).Name)
                                    {
                                            if (row[columnName] == DBNull.Value) continue;
                                            // A long property reads a decimal column through
                                            // decimal.ToInt64, which truncates the same way as
                                            // ToInt32.
                                            objct[oref] = decimal.ToInt64((decimal)row[columnName]); continue;
                                    }
                                }
                                if (objprop.PropertyInfo.PropertyType.Name == typeof(long).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.long"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(double).Name)
                                    {
                                            if (row[columnName] == DBNull.Value) continue;
                                            objct[oref] = (long)((double)row[columnName]); continue;
                                    }
                                }
                                // This check matches long and Nullable<Int64> properties read from
                                // decimal columns.
                                if (objprop.PropertyInfo.PropertyType.Name == typeof(long).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.Int64"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(decimal).Name)
                                    {
                                            if (row[columnName] == DBNull.Value) continue;
                                            objct[oref] = decimal.ToInt64((decimal)row[columnName]); continue;
                                    }
                                }
                                if (objprop.PropertyInfo.PropertyType.Name == typeof(decimal).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.Decimal"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(double).Name)
                                    {
                                            if (row[columnName] == DBNull.Value) continue;
                                            // A double column read into a decimal property goes
                                            // through its text, so 0.1 becomes 0.1m rather than
                                            // the binary expansion; an exponent such as 1E-07 is
                                            // read too. Both steps use the current culture.
                                            objct[oref] = decimal.Parse(row[columnName].ToString(), System.Globalization.NumberStyles.Float); continue;
                                    }
                                }
                                // A long or Nullable<Int64> property reads a double column; the
                                // cast drops the fraction.
                                if (objprop.PropertyInfo.PropertyType.Name == typeof(long).Name || objprop.PropertyInfo.PropertyType.FullName.Contains("System.Nullable") && objprop.PropertyInfo.PropertyType.FullName.Contains("System.Int64"))
                                {
                                    if (table.Columns[columnName].DataType.Name == typeof(double).Name)
                                    {
                                            if (row[columnName] == DBNull.Value) continue;
                                            objct[oref] = (long)((double)row[columnName]); continue;
                                    }
                                }
                            }
                            // Any other pair is passed as stored; if the column's type differs
                            // from the property type, Invoke rejects the argument with an
                            // ArgumentException.
                            objct[oref] = row[columnName];
                        }

                    }
                    // Invoke runs the emitted static method with a null target, and the object it
                    // returns is always a T.
                    result.Add(dm.Invoke(null, objct) as T);
                }
            
            return result;
        }
    }
}
