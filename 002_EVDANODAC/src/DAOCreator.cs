/*
 * Resolves a data access interface T to a concrete class for a given dialect and returns a new
 * instance of it. Resolution is cached in a static dictionary keyed by the interface full name and
 * the dialect. On a miss, the calling assembly is scanned, each type implementing the interface is
 * instantiated to read its ThisDBVersion, and matches are cached under a lock. The overload taking
 * a transaction also assigns it to the created object, so that object's helpers run inside it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace EVDANO.DAC
{
    /// <summary>
    /// 数据库层构造工厂
    /// </summary>
    internal class DAOCreator
    {
        #region 缓存DAO类型
        /// <summary>
        /// Maps "InterfaceFullName|dialect" keys to the implementing type; it is shared by all
        /// threads and guarded by SyncObj.
        /// </summary>
        private static Dictionary<string, Type> DictType = new Dictionary<string, Type>();

        /// <summary>
        /// The single lock object for every read and write of DictType.
        /// </summary>
        private static Object SyncObj = new Object();
        #endregion

        #region 缓存机制
        /// <summary>
        /// 根据类名与数据库适配类型，创建数据库访问实例
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dbVersion"></param>
        /// <returns></returns>
        public static T CreateDataMap<T>(EnumDialect dbVersion, DbTransactionEx transaction)
        {
            T rn = default(T);

            string interfaceName = typeof(T).FullName;
            // Cached per interface and database version.
            string key = interfaceName + "|" + dbVersion;
            Type t = GetDataType(key);
            //内部存在的话，t必然存在，这里主要是预防可能采用多程序集跨界
            if (t == null)
            {
                //还没构建，直接搜索该解决方案下的所有类
                Assembly currentExcuteAssembly = Assembly.GetCallingAssembly();
                // GetCallingAssembly gives the assembly of the method that called CreateDataMap,
                // so implementations are found only in that caller's assembly.
                Type[] arrType = currentExcuteAssembly.GetTypes();
                foreach (Type _t in arrType)
                {
                    // Matches by interface full name; types that do not implement T return null
                    // and are skipped.
                    Type _i = _t.GetInterface(interfaceName);
                    if (_i != null)
                    {
                        // A throwaway instance is made only to read its ThisDBVersion, so each
                        // candidate needs a public parameterless constructor.
                        DAOBase daoMap = Activator.CreateInstance(_t) as DAOBase;
                        if (daoMap != null)
                        {
                            if (daoMap.ThisDBVersion == dbVersion)
                            {
                                // Re-checks under the lock because another thread may have cached
                                // the same key since GetDataType ran; the first type stored for a
                                // key is kept.
                                lock (SyncObj)
                                {
                                    if (!DictType.ContainsKey(key))
                                        DictType.Add(key, _t);
                                }
                                t = _t;
                            }
                        }
                        else
                        {
                            // Any type implementing T that does not derive from DAOBase aborts the
                            // lookup with an exception, even if a valid match exists elsewhere in
                            // the assembly.
                            throw new Exception($"类型{_t.FullName}未继承{typeof(DAOBase).FullName}");
                        }

                    }
                }

            }
            if (t != null)
            {
                // The resolved type is instantiated afresh on every call; only the Type is cached,
                // never an instance.
                object o = Activator.CreateInstance(t);
                if (o != null)
                    rn = (T)o;
            }

            // No implementation for this version leaves the result null, as in the overload below.
            if (rn != null)
                (rn as DAOBase).Transaction = transaction;

            return rn;
        }
        /// <summary>
        /// Resolves the type the same way as the overload above but leaves Transaction unset, so
        /// the returned object builds its helpers from connection settings.
        /// </summary>
        public static T CreateDataMap<T>(EnumDialect dbVersion)
        {
            T rn = default(T);

            string interfaceName = typeof(T).FullName;
            // Cached per interface and database version.
            string key = interfaceName + "|" + dbVersion;
            Type t = GetDataType(key);
            //内部存在的话，t必然存在，这里主要是预防可能采用多程序集跨界
            if (t == null)
            {
                //还没构建，直接搜索该解决方案下的所有类
                Assembly currentExcuteAssembly = Assembly.GetCallingAssembly();
                Type[] arrType = currentExcuteAssembly.GetTypes();
                foreach (Type _t in arrType)
                {
                    Type _i = _t.GetInterface(interfaceName);
                    if (_i != null)
                    {
                        DAOBase daoMap = Activator.CreateInstance(_t) as DAOBase;
                        if (daoMap != null)
                        {
                            if (daoMap.ThisDBVersion == dbVersion)
                            {
                                lock (SyncObj)
                                {
                                    if (!DictType.ContainsKey(key))
                                        DictType.Add(key, _t);
                                }
                                t = _t;
                            }
                        }
                        else
                        {
                            throw new Exception($"类型{_t.FullName}未继承{typeof(DAOBase).FullName}");
                        }

                    }
                }

            }
            if (t != null)
            {
                object o = Activator.CreateInstance(t);
                if (o != null)
                    rn = (T)o;
            }


            return rn;
        }
        /// <summary>
        /// 寻找类型
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        private static Type GetDataType(string name)
        {
            // Returns null rather than throwing for an unknown key, which is what sends
            // CreateDataMap into the assembly scan.
            lock (SyncObj)
            {
                if (DictType.ContainsKey(name))
                {
                    return DictType[name];
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        private static void AddType(Type type, string name)
        {
            // Adds only when absent, so the first registration for a key is never overwritten.
            lock (SyncObj)
            {
                if (!DictType.ContainsKey(name))
                {
                    DictType.Add(name, type);
                }
            }
        }
        #endregion
    }
}
