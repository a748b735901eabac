/*
 * Holds one shared store of converter objects, keyed by type, in two separate maps: one for
 * converting to tables and one for converting to entities. Callers store a converter once per type
 * and fetch it later. Values are kept as object, so the caller must cast them back.
 */
using System;
using System.Collections.Concurrent;

namespace EVDANO.DAC.EntityDataTableConverter
{
    internal class EmitConverterCache
    {
        private static EmitConverterCache _instance = new EmitConverterCache();
        static object lockobj = new object();

        ConcurrentDictionary<Type, object> CacheToTable = new ConcurrentDictionary<Type, object>();
        /// <summary>
        /// Because the maps are separate, one type can have a converter cached in each direction.
        /// </summary>
        ConcurrentDictionary<Type, object> CacheToEntity = new ConcurrentDictionary<Type, object>();
        public static EmitConverterCache Current
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EmitConverterCache();
                }

                return _instance;
            }
        }
        EmitConverterCache()
        {
        }
        /// <summary>
        /// The first converter stored for a type wins; later puts for the same type are ignored
        /// silently.
        /// </summary>
        public void Put_ToTable<T>(object converter)
        {
            lock (lockobj)
            {
                if (!CacheToTable.ContainsKey(typeof(T)))
                {
                    CacheToTable.TryAdd(typeof(T), converter);
                }
            }
        }

        public void Put_ToEntity<T>(object converter)
        {
            lock (lockobj)
            {
                if (!CacheToEntity.ContainsKey(typeof(T)))
                {
                    CacheToEntity.TryAdd(typeof(T), converter);
                }
            }
        }

        public object Get_ToTable<T>() where T : class
        {
            object result = null;
            // If nothing is stored for T, result stays null and null is returned.
            CacheToTable.TryGetValue(typeof(T), out result);
            return result;
        }

        public object Get_ToEntity<T>() where T : class
        {
            object result = null;
            CacheToEntity.TryGetValue(typeof(T), out result);
            return result;
        }
    }
}
