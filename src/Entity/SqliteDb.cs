using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Entity
{
    /// <summary>
    /// 带密码的 SQLite 数据库：打开、建表、完整性检查、参数化查询
    /// </summary>
    public class SqliteDb
    {
        public string Path { get; private set; }
        /// <summary>
        /// Read only by Connect, which puts it into the connection string.
        /// </summary>
        private readonly string password;

        public SqliteDb(string path, string password)
        {
            Path = path;
            this.password = password;
        }

        /// <summary>
        /// 打开数据库（不存在则创建），检查完整性后执行建表语句
        /// </summary>
        public static SqliteDb Open(string path, string password, string schema)
        {
            // GetDirectoryName gives an empty string for a bare file name, so no folder is created
            // and the path resolves against the current directory.
            string dir = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            SqliteDb db = new SqliteDb(path, password);
            string result;
            try
            {
                // This first connection creates the file if it is absent. Any open or read failure
                // arrives as SQLiteException and is rewrapped with the same prefix that a non-ok
                // result gets.
                result = Convert.ToString(db.ExecuteScalar("PRAGMA integrity_check"));
            }
            catch (SQLiteException ex)
            {
                throw new Exception("integrity check failed: " + ex.Message, ex);
            }
            if (result != "ok")
                throw new Exception("integrity check failed: " + result);
            // The schema runs on every Open, so its statements must tolerate tables that already
            // exist.
            db.ExecuteNonQuery(schema);
            return db;
        }

        /// <summary>
        /// The caller owns the returned open connection and must dispose it.
        /// </summary>
        public SQLiteConnection Connect()
        {
            SQLiteConnection connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Path, Password = password }.ToString());
            connection.Open();
            return connection;
        }

        private static SQLiteCommand Command(SQLiteConnection connection, string sql, object[] args)
        {
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            // Argument i binds to @pi, with null sent as DBNull.Value: ("... @p0, @p1", 5, null)
            // binds 5 and DBNull.Value.
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        /// <summary>
        /// 参数依次对应 @p0、@p1 ...
        /// </summary>
        public int ExecuteNonQuery(string sql, params object[] args)
        {
            using (SQLiteConnection connection = Connect())
            using (SQLiteCommand command = Command(connection, sql, args))
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar(string sql, params object[] args)
        {
            using (SQLiteConnection connection = Connect())
            using (SQLiteCommand command = Command(connection, sql, args))
                return command.ExecuteScalar();
        }

        public DataTable Query(string sql, params object[] args)
        {
            using (SQLiteConnection connection = Connect())
            using (SQLiteCommand command = Command(connection, sql, args))
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                DataTable table = new DataTable();
                // Fill loads every row before the connection is disposed, so the table stays
                // usable after return.
                adapter.Fill(table);
                return table;
            }
        }
    }
}
