/*
 * Keeps one process-wide store of DbSchemaInfo objects, keyed by connection string, driver and
 * dialect. Put adds an entry only when its key is absent, so the first info stored for a key is
 * kept. Get returns null for an unknown key. Clear asks each stored info to clear itself.
 */
using EVDANO.DAC;
using System.Collections.Concurrent;

namespace EVDANO.DAC.DbSchema
{
    internal class DbSchemaCache
    {
        private ConcurrentDictionary<string, DbSchemaInfo> cache = new ConcurrentDictionary<string, DbSchemaInfo>();
        public DbSchemaCache() { }
        private static DbSchemaCache _instance = null;
        private static object padlock = new object();
        private static object insertLock = new object();

        public static DbSchemaCache Current
        {
            // The outer null test skips locking once the instance exists; the inner test stops two
            // threads that both saw null from each creating an instance.
            get
            {
                if (_instance == null)
                {
                    lock (padlock)
                    {
                        if (_instance == null)
                            _instance = new DbSchemaCache();
                    }
                }
                return _instance;
            }
        }

        public void Put(DbSchemaInfo info)
        {
            string key = GenerateKey(info.ConnectionString, info.Driver, info.Dialect);
            if (!cache.ContainsKey(key))
            {
                lock (insertLock)
                {
                    // Checked again under the lock so that a caller who passed the first check
                    // does not add the same key twice.
                    if (!cache.ContainsKey(key))
                    {
                        cache.TryAdd(key, info);
                    }
                }
            }
        }

        public DbSchemaInfo Get(string connString, EnumDbDriver driver, EnumDialect dialect)
        {
            string key = GenerateKey(connString, driver, dialect);
            if (!cache.ContainsKey(key))
            {
                return null;
            }

            return cache[key];
        }

        private string GenerateKey(string connString, EnumDbDriver driver, EnumDialect dialect)
        {
            // For example, connection string "Server=a" with driver D and dialect L gives the key
            // "Server=a && D && L".
            return connString + " && " + driver.ToString() + " && " + dialect.ToString();
        }

        public void Clear()
        {
            // Entries stay in the dictionary, so Get still returns the same objects after Clear.
            foreach (var info in cache.Values)
            {
                info.Clear();
            }
        }
    }
}
