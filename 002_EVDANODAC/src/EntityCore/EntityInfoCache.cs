/*
 * Process-wide cache that maps an entity Type to its EntityInfo metadata. The single instance is
 * built when the class initializes and is reached through Current. Put stores the first EntityInfo
 * given for a type and ignores later ones, and Get returns the stored entry or null.
 */
using System;
using System.Collections.Concurrent;

namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// 实体元数据信息缓存
    /// </summary>
    internal class EntityInfoCache
    {
        private EntityInfoCache() { this.Cache = new ConcurrentDictionary<Type, EntityInfo>(); }

        private static EntityInfoCache _instance = new EntityInfoCache();

        /// <summary>
        /// One cache per process, created with the class.
        /// </summary>
        public static EntityInfoCache Current
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EntityInfoCache();
                }

                return _instance;
            }
        }

        private ConcurrentDictionary<Type, EntityInfo> Cache { get; set; }

        public void Put(Type type, EntityInfo eInfo)
        {
            if (!this.Cache.ContainsKey(type))
            {
                lock (this.Cache)
                {
                    if (!this.Cache.ContainsKey(type))
                    {
                        this.Cache.TryAdd(type, eInfo);
                    }
                }
            }
        }
        public EntityInfo Get(Type type)
        {
            EntityInfo tmp = null;
            // TryGetValue leaves tmp null when the type is absent, so callers get null for
            // uncached types.
            this.Cache.TryGetValue(type, out tmp);
            return tmp;
        }
    }
}
