/*
 * Builds and caches the reflection metadata (EntityInfo) that maps a class to a table and its
 * properties to columns. GetEntityInfo looks a type up in EntityInfoCache and runs Analise only on
 * a miss, storing the result. The static constructor supplies the optional schema prefix that
 * Analise hands to each new EntityInfo.
 */
using System;
using System.Reflection;
using System.Configuration;

namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// DomainEntity分析器
    /// </summary>
    public class EntityAnaliser
    {
        /// <summary>
        /// Reads the DefaultSchema app setting once and appends a dot, so "dbo" becomes "dbo."; a
        /// missing, empty or whitespace-only setting leaves DefaultSchema null.
        /// </summary>
        static EntityAnaliser() { 
            var sDefSchema = ConfigurationManager.AppSettings["DefaultSchema"];
            if (!string.IsNullOrEmpty(sDefSchema) && !string.IsNullOrEmpty(sDefSchema.Trim())) {
                DefaultSchema = sDefSchema + ".";
            }
        }

        public static string DefaultSchema {
            get;
            private set;
        }

        /// <summary>
        /// 获取实体结构信息
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static EntityInfo GetEntityInfo(Type type) {
            EntityInfo info = EntityInfoCache.Current.Get(type);
            // A null result from Analise is cached too, but a miss is detected by null, so such
            // types are analysed again on every call.
            if (info == null) {
                info = Analise(type);
                EntityInfoCache.Current.Put(type, info);
            }
            return info;
        }

        private static EntityInfo Analise(Type type) {
            // Interfaces, structs and abstract classes yield null, which ToEntityList and
            // ToDataTable treat as having no mapping.
            if (!type.IsClass ||
                type.IsAbstract
                ) {
                return null;
            }

            //1. 获取class的特性，并保存
            EntityAttribute[] entityAttrs = type.GetCustomAttributes(
                typeof(EntityAttribute), true) as EntityAttribute[];    

            EntityInfo entityInfo = new EntityInfo();
            // The schema must be set before AddAttributes below, because EntityInfo.AddAttribute
            // copies it into the table-mapping attribute.
            if (!string.IsNullOrEmpty ( DefaultSchema ) ) {
                entityInfo.DefaultSchema = DefaultSchema;
            }

            entityInfo.TypeEntity = type;
            // Without any entity attribute, the class name serves as both table name and display
            // name.
            if (entityAttrs.Length == 0) {
                entityInfo.MappingInfo = new EntityTableMappingInfo(type.Name) { Display = type.Name };
            } else {
                entityInfo.AddAttributes(entityAttrs);
            }

            //2. 获取所有属性信息, 及属性特性
            foreach (PropertyInfo pi in type.GetProperties()) {
                // Every public property becomes a field entry, mapped or not; IsDBField then
                // records whether its attributes produced column mapping info.
                EntityPropAttribute[] propAttrs = pi.GetCustomAttributes(
                    typeof(EntityPropAttribute), true) as EntityPropAttribute[];

                //生成属性信息                
                EntityPropertyInfo entityPropInfo = new EntityPropertyInfo();
                entityPropInfo.Property = pi;
                entityPropInfo.AddAttributes(propAttrs);
                entityPropInfo.IsDBField = entityPropInfo.MappingInfo != null;
                entityInfo.Fields.Add(entityPropInfo);
            }

            return entityInfo;
        }
    }
}
