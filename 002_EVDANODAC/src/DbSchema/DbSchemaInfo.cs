/*
 * Holds a database's schema, its tables and their columns, loaded lazily through a
 * dialect-specific reader, and writes it to or reads it back from a gzip-compressed XML file. The
 * constructor builds the reader from the connection values. GetUserTables, GetUserTable,
 * GetUserTableColumns and Save each fill the table or column cache on first use and reuse it until
 * Clear drops it. GetSchemaInfo shares one instance per connection through DbSchemaCache, while
 * Load builds a new instance whose caches come straight from the file, so reading them sends no
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;
using System.Xml.Schema;
using System.Data.Common;

namespace EVDANO.DAC.DbSchema
{
    /// <summary>
    /// 数据库Schema结构信息
    /// </summary>
    public class DbSchemaInfo
    {
        /// <summary>
        /// Reader for the dialect, made by DbSchemaProviderHelper.GetProvider in the constructor;
        /// an unsupported dialect throws NotSupportedException there.
        /// </summary>
        DbSchemaDAO provider;
        /// <summary>
        /// 初始化
        /// </summary>
        internal DbSchemaInfo()
            : this(DACHelper.ConnectionString, DACHelper.Driver, DACHelper.DialectType)
        {
        }

        internal DbSchemaInfo(string connString, EnumDbDriver driver, EnumDialect dialect)
        {
            this.ConnectionString = connString;
            this.Driver = driver;
            this.Dialect = dialect;
            provider = DbSchemaProviderHelper.GetProvider(connString, driver, dialect);
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// 连接驱动
        /// </summary>
        public EnumDbDriver Driver { get; private set; }

        /// <summary>
        /// SQL方言
        /// </summary>
        public EnumDialect Dialect { get; private set; }

        /// <summary>
        /// Null until first read; the table and column caches fill independently, so one may be
        /// loaded while the other is still null.
        /// </summary>
        DbSchemaTableCollection _usertables;
        DbSchemaColumnCollection _usertablecolumns;

        #region 公开方法
        /// <summary>
        /// 清除当前加载的数据
        /// </summary>
        public void Clear()
        {
            // After this the next read queries the database again; the connection values and the
            // reader are kept.
            this._usertables = null;
            this._usertablecolumns = null;
        }
        /// <summary>
        /// 获取用户定义的表结构
        /// </summary>
        public DbSchemaTableCollection GetUserTables()
        {
            if (_usertables == null)
            {
                _usertables = new DbSchemaTableCollection(provider.GetUserTables());
            }
            return _usertables;
        }
        /// <summary>
        /// 获取指定的表
        /// </summary>
        public DbSchemaTable GetUserTable(String tableName)
        {
            if (_usertables == null)
            {
                _usertables = new DbSchemaTableCollection(provider.GetUserTables());
            }
            // The name lookup is done by DbSchemaTableCollection.GetTable on the cached list, not
            // by a new query.
            return _usertables.GetTable(tableName);
        }
        /// <summary>
        /// 获取用户定义的表列结构
        /// </summary>
        public DbSchemaColumnCollection GetUserTableColumns(String tableName)
        {
            if (_usertablecolumns == null)
            {
                _usertablecolumns = new DbSchemaColumnCollection(provider.GetUserTableColumns());
            }
            // The columns of every table are loaded once; filtering by table name happens in
            // memory on each call.
            DbSchemaColumnCollection datas = _usertablecolumns.GetColumns(tableName);
            // Sorted ascending by Position so columns come back in table order; most readers give
            // 1-based positions but the SQLite one gives 0-based, and only the order matters here.
            datas.Sort(new MyCompare());
            return datas;
        }
        internal class MyCompare : IComparer<DbSchemaColumn>
        {
            /// <summary>
            /// Compares Position only; for example 3 against 5 gives -1, so the column at 3 comes
            /// first.
            /// </summary>
            public int Compare(DbSchemaColumn x, DbSchemaColumn y)
            {
                if (x.Position > y.Position)
                {
                    return 1;
                }
                else if (x.Position < y.Position)
                {
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// 将当前对象保存到文件
        /// </summary>
        public void Save(String path)
        {
            // Root children in order: ConnectionString, Driver and Dialect as text, then
            // UserTables and UserTablesColumn holding the serialized collections; Load reads these
            // same element names.
            XmlDocument xda = new XmlDocument();
            XmlElement root = xda.CreateElement("root"); xda.AppendChild(root);
            {
                XmlElement elem = xda.CreateElement("ConnectionString");
                elem.InnerText = this.ConnectionString;
                root.AppendChild(elem);
            }
            {
                XmlElement elem = xda.CreateElement("Driver");
                elem.InnerText = this.Driver.ToString();
                root.AppendChild(elem);
            }
            {
                XmlElement elem = xda.CreateElement("Dialect");
                elem.InnerText = this.Dialect.ToString();
                root.AppendChild(elem);
            }
            {
                //保存[用户表]信息
                if (_usertables == null)
                {
                    // Reads the tables from the database if they have not been loaded yet, so
                    // saving may send queries.
                    _usertables = new DbSchemaTableCollection(provider.GetUserTables());
                }
                // The serializer output has no XML declaration, so it can be set as the element's
                // inner XML.
                String xml_tables = this.XmlSerialize(_usertables);
                XmlElement elem = xda.CreateElement("UserTables"); elem.InnerXml = xml_tables;
                root.AppendChild(elem);
            }

            {
                //保存[用户表字段]信息
                if (_usertablecolumns == null)
                {
                    _usertablecolumns = new DbSchemaColumnCollection(provider.GetUserTableColumns());
                }
                String xml_columns = this.XmlSerialize(_usertablecolumns);
                XmlElement elem = xda.CreateElement("UserTablesColumn"); elem.InnerXml = xml_columns;
                root.AppendChild(elem);
            }

            //写入压缩流到文件
            String xmlstr = xda.InnerXml;
            byte[] xmlbys = Encoding.UTF8.GetBytes(xmlstr);
            byte[] gzipbys = null;
            using (var ms_zip = new MemoryStream())
            {
                // leaveOpen is true so that closing the gzip stream, which flushes the last
                // compressed block, leaves the MemoryStream readable for ToArray.
                using (GZipStream gzipStream = new GZipStream(ms_zip, CompressionMode.Compress, true))
                {
                    gzipStream.Write(xmlbys, 0, xmlbys.Length);
                    gzipStream.Close();
                    // Must come after Close; an array taken before the flush would lack the tail
                    // of the compressed data.
                    gzipbys = ms_zip.ToArray();
                }
            }
            File.WriteAllBytes(path, gzipbys);
        }

        /// <summary>
        /// 默认连接的数据库Schema，同一连接返回同一对象
        /// </summary>
        public static DbSchemaInfo GetSchemaInfo()
        {
            return GetSchemaInfo(DACHelper.ConnectionString, DACHelper.Driver, DACHelper.DialectType);
        }

        /// <summary>
        /// 指定连接的数据库Schema，同一连接返回同一对象
        /// </summary>
        public static DbSchemaInfo GetSchemaInfo(string connString, EnumDbDriver driver, EnumDialect dialect)
        {
            // Looks up by all three values; on a miss it builds a new instance, puts it, and
            // returns what the cache gives back for the same key rather than the new object
            // itself.
            DbSchemaInfo info = DbSchemaCache.Current.Get(connString, driver, dialect);
            if (info == null)
            {
                DbSchemaCache.Current.Put(new DbSchemaInfo(connString, driver, dialect));
                info = DbSchemaCache.Current.Get(connString, driver, dialect);
            }
            return info;
        }

        /// <summary>
        ///  读取保存的数据库Schema文件
        /// </summary>
        public static DbSchemaInfo Load(String path)
        {
            // Reverses Save: it decompresses in 1024-byte chunks until Read returns 0, decodes the
            // bytes as UTF-8 and then parses the XML.
            byte[] compressedBuffer = File.ReadAllBytes(path);
            var compressedStream = new MemoryStream(compressedBuffer);
            GZipStream gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress);
            MemoryStream ms = new MemoryStream();
            byte[] buffer = new byte[1024];
            while (true)
            {
                int read_cnt = gzipStream.Read(buffer, 0, buffer.Length);
                if (read_cnt <= 0) break;
                ms.Write(buffer, 0, read_cnt);
            }
            gzipStream.Close();
            compressedStream.Close();

            String xmlstr = Encoding.UTF8.GetString(ms.ToArray());
            XmlDocument xda = new XmlDocument();
            xda.LoadXml(xmlstr);
            var s_connstr = xda.SelectSingleNode("root/ConnectionString").InnerText;
            var s_driver = xda.SelectSingleNode("root/Driver").InnerText;
            var s_dialect = xda.SelectSingleNode("root/Dialect").InnerText;

            // Enum.Parse throws ArgumentException if the saved name is not a member of the enum.
            EnumDbDriver driverType = (EnumDbDriver)Enum.Parse(typeof(EnumDbDriver), s_driver);
            EnumDialect dialect = (EnumDialect)Enum.Parse(typeof(EnumDialect), s_dialect);

            // The constructor still builds a reader for the saved dialect, so the file must name a
            // dialect that GetProvider supports; the instance is not added to DbSchemaCache.
            DbSchemaInfo dbschemaInfo = new DbSchemaInfo(s_connstr, driverType, dialect);

            //处理[用户表]
            String xml_tables = xda.SelectSingleNode("root/UserTables").InnerXml;
            String xml_tablecolumns = xda.SelectSingleNode("root/UserTablesColumn").InnerXml;
            // Assigning both caches means later reads use the file's data rather than querying the
            // database.
            dbschemaInfo._usertablecolumns = XmlDeserialize<DbSchemaColumnCollection>(xml_tablecolumns);
            dbschemaInfo._usertables = XmlDeserialize<DbSchemaTableCollection>(xml_tables);

            return dbschemaInfo;
        }
        /// <summary>
        ///  序列化
        /// </summary>
        /// <typeparam name="T">泛型类</typeparam>
        /// <param name="obj">对象</param>
        /// <returns>XML字符串</returns>
        String XmlSerialize<T>(T obj)
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            try
            {
                XmlWriterSettings xws = new XmlWriterSettings();
                xws.OmitXmlDeclaration = true;
                StringBuilder sb = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(sb, xws))
                {
                    ser.Serialize(writer, obj);
                }
                return sb.ToString();
            }
            catch (InvalidOperationException)
            {
                throw;
            }
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T">泛型类</typeparam>
        /// <param name="xml">Xml 字符串</param>
        /// <returns>返回泛型对象</returns>
        static T XmlDeserialize<T>(String xml)
            where T : class
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(T));
            // 创建StreamReader对象来读取数据
            StringReader sr = new StringReader(xml);
            XmlTextReader xtr = new XmlTextReader(sr);
            // DTDs are refused and the resolver is cleared, so the embedded XML cannot bring in a
            // DTD or resolve outside resources while it is deserialized.
            xtr.DtdProcessing = DtdProcessing.Prohibit;
            xtr.XmlResolver = null;

            object obj = mySerializer.Deserialize(xtr);

            //关闭正在使用的流对象
            xtr.Close();
            sr.Close();

            return obj as T;
        }
        #endregion
    }
}
