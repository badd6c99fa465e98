using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorteRo.Database
{
    /// <summary>
    /// A database file and its tables, in the LINQ-to-SQL shape that DorteRo's code is written against, in its plainest
    /// form (no SQL engine): the file is JSON, {"Version": n, "&lt;table&gt;": {"NextKey": k, "Rows": [...]}, ...}.
    /// A context reads the file when it is first queried and again whenever another context has written it since;
    /// rows it already holds keep their objects. SubmitChanges writes the inserted, deleted (matched by key) and
    /// changed rows back and gives inserted rows their keys.
    /// </summary>
    internal abstract class FileDataContext : IDisposable
    {
        private static readonly object s_fileLock = new object();
        internal static readonly JsonSerializer s_serializer = JsonSerializer.CreateDefault();

        private readonly string m_strDbPath;
        private readonly List<ITable> m_tables = new List<ITable>();
        private int m_nVersion = -1;

        protected FileDataContext(string strDbPath)
        {
            m_strDbPath = strDbPath;
        }

        protected Table<T> AddTable<T>(string strKeyName) where T : class
        {
            Table<T> table = new Table<T>(this, strKeyName);
            m_tables.Add(table);
            return table;
        }

        /// <summary>
        /// Called after the rows were read or written, to set the references between them.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        internal void Refresh()
        {
            lock (s_fileLock)
            {
                if (m_nVersion >= 0 && ReadVersion() == m_nVersion)
                {
                    return;
                }

                JObject root = ReadFile(m_strDbPath);
                foreach (ITable table in m_tables)
                {
                    table.Load((JArray)GetTable(root, table.Name)["Rows"]);
                }
                m_nVersion = (int)root["Version"];
            }
            OnLoaded();
        }

        public void SubmitChanges()
        {
            lock (s_fileLock)
            {
                JObject root = ReadFile(m_strDbPath);
                int nVersion = (int)root["Version"];
                foreach (ITable table in m_tables)
                {
                    table.Submit(GetTable(root, table.Name));
                }

                root["Version"] = nVersion + 1;
                File.WriteAllText(m_strDbPath, root.ToString(Formatting.None));

                // Read again at the next query if another context wrote the file in between.
                m_nVersion = (m_nVersion == nVersion) ? nVersion + 1 : -1;
            }
            OnLoaded();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Creates the database file with the given tables, or adds the tables that an existing file lacks.
        /// </summary>
        internal static void AdjustDb(string strDbPath, params string[] strTables)
        {
            lock (s_fileLock)
            {
                JObject root = File.Exists(strDbPath) ? ReadFile(strDbPath) : new JObject(new JProperty("Version", 0));
                foreach (string strTable in strTables)
                {
                    if (root[strTable] == null)
                    {
                        root[strTable] = new JObject(new JProperty("NextKey", 1), new JProperty("Rows", new JArray()));
                    }
                }
                File.WriteAllText(strDbPath, root.ToString(Formatting.None));
            }
        }

        private static JObject ReadFile(string strDbPath)
        {
            using (JsonTextReader reader = new JsonTextReader(File.OpenText(strDbPath)) { DateParseHandling = DateParseHandling.None })
            {
                return JObject.Load(reader);
            }
        }

        private int ReadVersion()
        {
            using (JsonTextReader reader = new JsonTextReader(File.OpenText(m_strDbPath)))
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName && (string)reader.Value == "Version")
                    {
                        return reader.ReadAsInt32() ?? -1;
                    }
                }
            }
            return -1;
        }

        private static JObject GetTable(JObject root, string strTable)
        {
            JObject table = root[strTable] as JObject;
            if (table == null)
            {
                throw new InvalidDataException(string.Format("The database has no table {0}", strTable));
            }
            return table;
        }
    }

    internal interface ITable
    {
        string Name { get; }
        void Load(JArray jsonRows);
        void Submit(JObject table);
    }

    /// <summary>
    /// One table of a FileDataContext: its rows, queried with LINQ, and the rows to insert or delete on SubmitChanges.
    /// </summary>
    internal sealed class Table<T> : IQueryable<T>, ITable where T : class
    {
        private readonly FileDataContext m_context;
        private readonly PropertyInfo m_keyProperty;
        private readonly IQueryable<T> m_query;
        private List<T> m_rows = new List<T>();
        private Dictionary<int, T> m_rowsByKey = new Dictionary<int, T>();
        private readonly Dictionary<T, string> m_originals = new Dictionary<T, string>();
        private readonly List<T> m_inserts = new List<T>();
        private readonly List<T> m_deletes = new List<T>();

        internal Table(FileDataContext context, string strKeyName)
        {
            m_context = context;
            m_keyProperty = typeof(T).GetProperty(strKeyName);
            m_query = new EnumerableQuery<T>(Query());
        }

        /// <summary>
        /// The rows for LINQ queries (read again at each query), as a plain sequence and not the table itself:
        /// EnumerableQuery would read an IQueryable's expression, which is this query again.
        /// </summary>
        private IEnumerable<T> Query()
        {
            foreach (T row in this)
            {
                yield return row;
            }
        }

        public string Name
        {
            get { return typeof(T).Name; }
        }

        /// <summary>
        /// The rows as last read, without reading the file again.
        /// </summary>
        internal List<T> Rows
        {
            get { return m_rows; }
        }

        public void InsertOnSubmit(T entity)
        {
            if (!m_inserts.Contains(entity))
            {
                m_inserts.Add(entity);
            }
        }

        public void DeleteOnSubmit(T entity)
        {
            if (!m_inserts.Remove(entity))
            {
                m_deletes.Add(entity);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            m_context.Refresh();
            return m_rows.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        Type IQueryable.ElementType
        {
            get { return typeof(T); }
        }

        Expression IQueryable.Expression
        {
            get { return m_query.Expression; }
        }

        IQueryProvider IQueryable.Provider
        {
            get { return m_query.Provider; }
        }

        public void Load(JArray jsonRows)
        {
            List<T> rows = new List<T>();
            Dictionary<int, T> rowsByKey = new Dictionary<int, T>();
            foreach (JObject jsonRow in jsonRows)
            {
                int nKey = (int)jsonRow[m_keyProperty.Name];
                T entity;
                if (!m_rowsByKey.TryGetValue(nKey, out entity))
                {
                    entity = jsonRow.ToObject<T>(FileDataContext.s_serializer);
                    m_originals[entity] = ToJson(entity).ToString(Formatting.None);
                }
                rows.Add(entity);
                rowsByKey[nKey] = entity;
            }

            foreach (KeyValuePair<int, T> pair in m_rowsByKey)
            {
                if (!rowsByKey.ContainsKey(pair.Key))
                {
                    m_originals.Remove(pair.Value);
                }
            }
            m_rows = rows;
            m_rowsByKey = rowsByKey;
        }

        public void Submit(JObject table)
        {
            JArray jsonRows = (JArray)table["Rows"];

            foreach (T entity in m_deletes)
            {
                int nKey = GetKey(entity);
                jsonRows.Where(r => (int)r[m_keyProperty.Name] == nKey).ToList().ForEach(r => r.Remove());

                T row;
                if (m_rowsByKey.TryGetValue(nKey, out row))
                {
                    m_rows.Remove(row);
                    m_rowsByKey.Remove(nKey);
                    m_originals.Remove(row);
                }
            }

            foreach (T entity in m_rows)
            {
                JObject jsonRow = ToJson(entity);
                string strRow = jsonRow.ToString(Formatting.None);
                if (strRow == m_originals[entity])
                {
                    continue;
                }

                int nKey = GetKey(entity);
                JToken oldRow = jsonRows.FirstOrDefault(r => (int)r[m_keyProperty.Name] == nKey);
                if (oldRow != null)
                {
                    oldRow.Replace(jsonRow);
                }
                m_originals[entity] = strRow;
            }

            int nNextKey = (int)table["NextKey"];
            foreach (T entity in m_inserts)
            {
                m_keyProperty.SetValue(entity, nNextKey++);
                JObject jsonRow = ToJson(entity);
                jsonRows.Add(jsonRow);
                m_rows.Add(entity);
                m_rowsByKey[GetKey(entity)] = entity;
                m_originals[entity] = jsonRow.ToString(Formatting.None);
            }
            table["NextKey"] = nNextKey;

            m_inserts.Clear();
            m_deletes.Clear();
        }

        private int GetKey(T entity)
        {
            return (int)m_keyProperty.GetValue(entity);
        }

        private static JObject ToJson(T entity)
        {
            return JObject.FromObject(entity, FileDataContext.s_serializer);
        }
    }
}
