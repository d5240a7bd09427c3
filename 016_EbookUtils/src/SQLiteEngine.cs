using Microsoft.Data.Sqlite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Ebook.Utils
{
    /// <summary>
    /// Runs SQL on one SQLite file (SQLite3 Multiple Ciphers, so the connection string's Password=
    /// encrypts it) and maps rows to entities by their [Column] properties. Each call opens its own
    /// connection, so the DAO can be used from several threads. Values always go in as parameters.
    /// </summary>
    public class SQLiteEngine
    {
        private readonly string _connectionString;

        static SQLiteEngine()
        {
            // On Windows the native library of the process's architecture is loaded from the
            // runtimes folder the build copies it to; elsewhere it lies next to the assembly.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                LoadLibrary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "runtimes",
                    Environment.Is64BitProcess ? "win-x64" : "win-x86", "native", "sqlite3mc.dll"));
            }
        }

        public SQLiteEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Creates an empty database file; a non-empty password is set as its key.
        /// </summary>
        public static void CreateDB(string path, string password)
        {
            var builder = new SqliteConnectionStringBuilder { DataSource = path, Password = password };
            using (var connection = new SqliteConnection(builder.ToString()))
            {
                connection.Open();
            }
        }

        public int ExecuteSql(string sql)
        {
            return ExecuteNonQuery(sql, null);
        }

        public int ExecuteNonQuery(string sql, Hashtable prms)
        {
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, prms))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first row, or null when there is none.
        /// </summary>
        public T Get<T>(string sql, Hashtable prms) where T : new()
        {
            return GetList<T>(sql, prms).FirstOrDefault();
        }

        public List<T> GetList<T>(string sql, Hashtable prms) where T : new()
        {
            var list = new List<T>();
            using (var connection = Open())
            using (var command = CreateCommand(connection, sql, prms))
            using (var reader = command.ExecuteReader())
            {
                var columns = Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => i, StringComparer.OrdinalIgnoreCase);
                while (reader.Read())
                {
                    var item = new T();
                    foreach (var (property, column) in GetColumns(typeof(T)))
                    {
                        if (!columns.TryGetValue(column.Name, out var i) || reader.IsDBNull(i))
                        {
                            continue;
                        }
                        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        property.SetValue(item, type == typeof(DateTime) ? reader.GetDateTime(i) : Convert.ChangeType(reader.GetValue(i), type));
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        public int Insert<T>(T entity, string table)
        {
            return Write(entity, table, "INSERT");
        }

        public int Replace<T>(T entity, string table)
        {
            return Write(entity, table, "INSERT OR REPLACE");
        }

        public int InsertOrIgnore<T>(T entity, string table)
        {
            return Write(entity, table, "INSERT OR IGNORE");
        }

        /// <summary>
        /// Sets every column that is not a key, in the row the key columns select.
        /// </summary>
        public int Update<T>(T entity, string table)
        {
            var columns = GetColumns(typeof(T));
            var prms = GetParams(entity, columns);
            var set = columns.Select((c, i) => (c, i)).Where(x => !x.c.Column.IsPrimaryKey).Select(x => $"{x.c.Column.Name}=@p{x.i}");
            var where = columns.Select((c, i) => (c, i)).Where(x => x.c.Column.IsPrimaryKey).Select(x => $"{x.c.Column.Name}=@p{x.i}");
            return ExecuteNonQuery($"UPDATE {GetTable<T>(table)} SET {string.Join(",", set)} WHERE {string.Join(" AND ", where)}", prms);
        }

        private int Write<T>(T entity, string table, string verb)
        {
            var columns = GetColumns(typeof(T));
            var prms = GetParams(entity, columns);
            var names = string.Join(",", columns.Select(c => c.Column.Name));
            var values = string.Join(",", columns.Select((c, i) => "@p" + i));
            return ExecuteNonQuery($"{verb} INTO {GetTable<T>(table)} ({names}) VALUES ({values})", prms);
        }

        /// <summary>
        /// The caller's table text as it is (the DAO passes quoted names), or the entity's [Table].
        /// </summary>
        private static string GetTable<T>(string table)
        {
            return string.IsNullOrEmpty(table) ? typeof(T).GetCustomAttribute<TableAttribute>().Name : table;
        }

        private static Hashtable GetParams<T>(T entity, List<(PropertyInfo Property, ColumnAttribute Column)> columns)
        {
            var prms = new Hashtable();
            for (int i = 0; i < columns.Count; i++)
            {
                prms.Add("@p" + i, columns[i].Property.GetValue(entity));
            }
            return prms;
        }

        private static List<(PropertyInfo Property, ColumnAttribute Column)> GetColumns(Type type)
        {
            return type.GetProperties()
                .Select(p => (p, p.GetCustomAttribute<ColumnAttribute>()))
                .Where(x => x.Item2 != null)
                .ToList();
        }

        private SqliteConnection Open()
        {
            var connection = new SqliteConnection(_connectionString);
            connection.Open();
            return connection;
        }

        private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, Hashtable prms)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            if (prms != null)
            {
                foreach (DictionaryEntry prm in prms)
                {
                    command.Parameters.AddWithValue((string)prm.Key, prm.Value ?? DBNull.Value);
                }
            }
            return command;
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string path);
    }
}
