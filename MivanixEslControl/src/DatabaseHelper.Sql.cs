/*
 * Two sets of calls open connections in different ways. SqlTestConnection checks the details the
 * Data tab enters and keeps the connection string and type. GetSqlSchema and GetSqlTable can only
 * reopen that tested connection afterwards, and only for the same type. SqlSelect, SqlExecute and
 * SqlSaveChanges instead open a new connection from the saved settings on each call and dispose it
 * when done. Format picks the provider and the parameter style, while Dialect picks how names are
 * quoted. SqlSaveChanges turns the row states of a DataTable into parameterized INSERT, UPDATE and
 * DELETE statements that run in one transaction.
 */
#pragma warning disable CS0618 // System.Data.OracleClient is deprecated, but it is the framework's own Oracle provider
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Mivanix.EslControl.Properties;
using Mono.Data.Sqlite;
using MySqlConnector;
using Npgsql;

namespace Mivanix.EslControl
{
    public static partial class DatabaseHelper
    {
        /// <summary>
        /// These fields hold the outcome of the last SqlTestConnection and are read by
        /// SqlConnectionResult and OpenTestedConnection. lastTestError starts with a message, so
        /// asking for a result before any test gives false with a reason.
        /// </summary>
        static bool lastTestResult;
        static string lastTestError = "No connection tested";
        static string lastTestConnectionString;
        static DBaseType lastTestType;

        /// <summary>
        /// The format of the last tested connection; for ODBC the database behind the DSN, as far
        /// as its driver tells.
        /// </summary>
        public static DBaseType SqlConnectionType { get; private set; } = DBaseType.CSV;

        /// <summary>
        /// Opens a connection with these details and keeps the result for SqlConnectionResult. The
        /// server is not used by Oracle, SQLite and ODBC (the database box names the data source,
        /// data file or DSN); SQLite takes no user.
        /// </summary>
        public static void SqlTestConnection(string server, string database, string user, string password, DBaseType type)
        {
            // The result and connection string are reset first, so a test that fails cannot leave
            // an earlier working connection string for OpenTestedConnection. SqlConnectionType is
            // not reset and keeps the value from the last successful test.
            lastTestResult = false;
            lastTestConnectionString = null;
            lastTestType = type;
            // The Data tab saves an SQLite data file's name with ".sqlite3", as it is tested here.
            if (type == DBaseType.SQLite && !string.IsNullOrWhiteSpace(database) && !database.ToLower().EndsWith(".sqlite3"))
                database += ".sqlite3";
            try
            {
                // Fields that are missing are reported without trying to connect, and
                // lastTestResult stays false.
                string missing = MissingField(server, database, type);
                if (missing != null)
                {
                    lastTestError = missing;
                    return;
                }
                string connectionString = ConnectionString(type, server, database, user, password);
                using (DbConnection connection = NewConnection(type, connectionString))
                {
                    connection.Open();
                    // The ODBC driver name is only known once the connection is open. The cast
                    // holds because NewConnection returns an OdbcConnection for ODBC_DSN.
                    SqlConnectionType = type == DBaseType.ODBC_DSN ? OdbcBackend(((OdbcConnection)connection).Driver) : type;
                }
                // The connection string is stored only after Open succeeded, so
                // OpenTestedConnection never reuses details that failed.
                lastTestConnectionString = connectionString;
                lastTestResult = true;
                lastTestError = "";
            }
            catch (Exception ex)
            {
                // Any failure, including a bad connection string or a failed Open, ends here with
                // lastTestResult still false.
                lastTestError = ex.Message;
            }
        }

        /// <summary>Whether the last tested connection opened; error tells why not.</summary>
        public static bool SqlConnectionResult(out string error)
        {
            error = lastTestError;
            return lastTestResult;
        }

        /// <summary>
        /// A schema collection ("Tables", "Views") of the last tested connection, limited to the
        /// user's tables where the provider lists more.
        /// </summary>
        public static DataTable GetSqlSchema(DBaseType type, string collection)
        {
            // This throws the last test's error if that test failed, or throws if a different type
            // was tested.
            using (DbConnection connection = OpenTestedConnection(type))
            {
                // Only the "Tables" collection is restricted, using the provider's table-type
                // restriction (the fourth value), so that views and system tables are left out.
                bool tables = collection.Equals("Tables", StringComparison.OrdinalIgnoreCase);
                switch (type)
                {
                    case DBaseType.MySQL:
                        if (tables)
                            return connection.GetSchema(collection, new[] { null, connection.Database, null, "BASE TABLE" });
                        // MySqlConnector takes no restrictions for views: it lists those of every database.
                        DataTable views = connection.GetSchema(collection);
                        // The database name's apostrophes are doubled for the DataTable.Select
                        // filter. For example, a database named o'db gives TABLE_SCHEMA <>
                        // 'o''db'.
                        foreach (DataRow row in views.Select("TABLE_SCHEMA <> '" + connection.Database.Replace("'", "''") + "'"))
                            views.Rows.Remove(row);
                        return views;
                    case DBaseType.MSSQL:
                        // SQL Server, SQLite and Firebird each spell the table type differently in
                        // their restriction values, as the cases below show.
                        return tables ? connection.GetSchema(collection, new[] { null, null, null, "BASE TABLE" }) : connection.GetSchema(collection);
                    case DBaseType.SQLite:
                        return tables ? connection.GetSchema(collection, new[] { null, null, null, "table" }) : connection.GetSchema(collection);
                    case DBaseType.Firebird:
                        return tables ? connection.GetSchema(collection, new[] { null, null, null, "TABLE" }) : connection.GetSchema(collection);
                    default:
                        return connection.GetSchema(collection);
                }
            }
        }

        /// <summary>The columns of a table of the last tested connection (no rows).</summary>
        public static DataTable GetSqlTable(string table, DBaseType type)
        {
            using (DbConnection connection = OpenTestedConnection(type))
            {
                // WHERE 1 = 0 returns no rows, but the reader still supplies the column names and
                // types.
                DataTable result = Select(connection, null, "SELECT * FROM " + TableName(table) + " WHERE 1 = 0");
                result.TableName = table;
                return result;
            }
        }

        static DbConnection OpenTestedConnection(DBaseType type)
        {
            // This check and the type check below keep schema browsing tied to the connection that
            // was actually tested.
            if (!lastTestResult)
                throw new InvalidOperationException(lastTestError);
            if (type != lastTestType)
                throw new InvalidOperationException("No " + type + " connection tested");
            DbConnection connection = NewConnection(type, lastTestConnectionString);
            connection.Open();
            return connection;
        }

        static string MissingField(string server, string database, DBaseType type)
        {
            // Only these three types need a server. Firebird falls back to localhost in
            // ConnectionString, and Oracle, SQLite and ODBC name their source in the database
            // field.
            if ((type == DBaseType.MSSQL || type == DBaseType.MySQL || type == DBaseType.PostgreSQL) && string.IsNullOrWhiteSpace(server))
                return "No server address given";
            if (string.IsNullOrWhiteSpace(database))
                return type == DBaseType.ODBC_DSN ? "No DSN given" : type == DBaseType.SQLite ? "No data file given" : "No database given";
            // A relative file name is checked against the current directory, and the message shows
            // the full path that was looked up.
            if (type == DBaseType.SQLite && !File.Exists(database))
                return "Data file not found: " + Path.GetFullPath(database);
            return null;
        }

        static string ConnectionString(DBaseType type, string server, string database, string user, string password)
        {
            switch (type)
            {
                case DBaseType.MSSQL:
                    var mssql = new SqlConnectionStringBuilder { DataSource = server, InitialCatalog = database, ConnectTimeout = 10 };
                    // With no user name given, SQL Server logs in with the Windows account through
                    // integrated security.
                    if (string.IsNullOrEmpty(user))
                        mssql.IntegratedSecurity = true;
                    else
                    {
                        mssql.UserID = user;
                        mssql.Password = password;
                    }
                    return mssql.ConnectionString;
                case DBaseType.MySQL:
                    return new MySqlConnectionStringBuilder { Server = server, Database = database, UserID = user, Password = password, ConnectionTimeout = 10 }.ConnectionString;
                case DBaseType.Oracle:
                    return new OracleConnectionStringBuilder { DataSource = database, UserID = user, Password = password }.ConnectionString;
                case DBaseType.SQLite:
                    // The full path fixes the data file at the current directory as it is when the
                    // string is built. FailIfMissing stops SQLite from creating an empty file.
                    return new SqliteConnectionStringBuilder { DataSource = Path.GetFullPath(database), FailIfMissing = true }.ConnectionString;
                case DBaseType.PostgreSQL:
                    return new NpgsqlConnectionStringBuilder { Host = server, Database = database, Username = user, Password = password, Timeout = 10 }.ConnectionString;
                case DBaseType.ODBC_DSN:
                    var odbc = new OdbcConnectionStringBuilder { Dsn = database };
                    // UID and PWD are added only when a user is given; otherwise the string names
                    // just the DSN.
                    if (!string.IsNullOrEmpty(user))
                    {
                        odbc["UID"] = user;
                        odbc["PWD"] = password;
                    }
                    return odbc.ConnectionString;
                case DBaseType.Firebird:
                    return new FbConnectionStringBuilder { DataSource = string.IsNullOrEmpty(server) ? "localhost" : server, Database = database, UserID = user, Password = password }.ConnectionString;
                default:
                    throw new NotSupportedException(type + " is no SQL format");
            }
        }

        internal static DbConnection NewConnection(DBaseType type, string connectionString)
        {
            switch (type)
            {
                case DBaseType.MSSQL: return new SqlConnection(connectionString);
                case DBaseType.MySQL: return new MySqlConnection(connectionString);
                case DBaseType.Oracle: return new OracleConnection(connectionString);
                case DBaseType.SQLite: return new SqliteConnection(connectionString);
                case DBaseType.PostgreSQL: return new NpgsqlConnection(connectionString);
                case DBaseType.ODBC_DSN: return new OdbcConnection(connectionString);
                case DBaseType.Firebird: return new FbConnection(connectionString);
                default: throw new NotSupportedException(type + " is no SQL format");
            }
        }

        /// <summary>The database behind an ODBC driver, from the driver's file name.</summary>
        static DBaseType OdbcBackend(string driver)
        {
            // The first match wins, so the order of the tests matters. For example,
            // psqlodbc35w.dll gives PostgreSQL and sqlite3odbc.dll gives SQLite. A name that
            // matches nothing stays ODBC_DSN.
            driver = (driver ?? "").ToLowerInvariant();
            if (driver.Contains("sqlsrv") || driver.Contains("msodbcsql") || driver.Contains("sqlncli")) return DBaseType.MSSQL;
            if (driver.Contains("myodbc") || driver.Contains("maodbc") || driver.Contains("mysql") || driver.Contains("mariadb")) return DBaseType.MySQL;
            if (driver.Contains("psql") || driver.Contains("postgres")) return DBaseType.PostgreSQL;
            if (driver.Contains("sqlite")) return DBaseType.SQLite;
            if (driver.Contains("fb") || driver.Contains("firebird")) return DBaseType.Firebird;
            if (driver.Contains("ora")) return DBaseType.Oracle;
            return DBaseType.ODBC_DSN;
        }

        /// <summary>A connection to the database the settings name, opened.</summary>
        static DbConnection OpenConnection()
        {
            // The stored password is decrypted on every call. The caller owns the opened
            // connection and must dispose it.
            DBaseType type = Format;
            DbConnection connection = NewConnection(type, ConnectionString(type, Settings.Default.SqlServer, Settings.Default.SqlDatabase,
                Settings.Default.SqlUserId, Settings.Default.SqlPassword.DecryptString().ToInsecureString()));
            connection.Open();
            return connection;
        }

        /// <summary>The SQL dialect in force: ODBC speaks the one of the database behind the DSN.</summary>
        static DBaseType Dialect
        {
            // For ODBC, the number saved in OdbcFormat is taken as a DBaseType. Quote therefore
            // uses the backend's own quoting, for example brackets for a DSN that points at SQL
            // Server.
            get { return Format == DBaseType.ODBC_DSN ? (DBaseType)(int)Settings.Default.OdbcFormat : Format; }
        }

        static string Quote(string name)
        {
            switch (Dialect)
            {
                // A closing quote inside a name is doubled, so a column named a]b becomes [a]]b]
                // in SQL Server and a`b becomes `a``b` in MySQL.
                case DBaseType.MSSQL: return "[" + name.Replace("]", "]]") + "]";
                case DBaseType.MySQL: return "`" + name.Replace("`", "``") + "`";
                default: return "\"" + name.Replace("\"", "\"\"") + "\"";
            }
        }

        /// <summary>
        /// A table name as written in the settings: a plain name (letters, digits, '_', '.') stays
        /// unquoted, so the database folds its case as it does for its own names.
        /// </summary>
        static string TableName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new InvalidOperationException("No table configured");
            // dbo.Links stays as it is, so schema-qualified names keep working. A name such as
            // link table is quoted, which also keeps its exact case.
            return name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.') ? name : Quote(name);
        }

        static string ParameterMarker(int index)
        {
            // ODBC binds "?" markers by position, so values must be in the same order as the
            // markers. Oracle uses :p0 and the others use @p0, matching the names that Command
            // gives the parameters.
            return Format == DBaseType.ODBC_DSN ? "?" : Format == DBaseType.Oracle ? ":p" + index : "@p" + index;
        }

        static DbCommand Command(DbConnection connection, DbTransaction transaction, string sql, IList<object> values)
        {
            DbCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = sql;
            for (int i = 0; i < values.Count; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = Format == DBaseType.Oracle || Format == DBaseType.ODBC_DSN ? "p" + i : "@p" + i;
                // Null values go to the database as DBNull, so they are stored as SQL NULL.
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>
        /// The rows of a query as a plain table (every column editable, no constraints).
        /// </summary>
        static DataTable Select(DbConnection connection, DbTransaction transaction, string sql, params object[] values)
        {
            using (DbCommand command = Command(connection, transaction, sql, values))
            using (DbDataReader reader = command.ExecuteReader())
            {
                var table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add(UniqueColumnName(table, reader.GetName(i)), reader.GetFieldType(i));
                // A single buffer is reused for every row, because Rows.Add copies the values into
                // a new row.
                var row = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(row);
                    table.Rows.Add(row);
                }
                // AcceptChanges marks the loaded rows as Unchanged. A later GetChanges then
                // returns only the edits made after loading, which is what SqlSaveChanges writes
                // back.
                table.AcceptChanges();
                return table;
            }
        }

        static DataTable SqlSelect(string sql, params object[] values)
        {
            using (DbConnection connection = OpenConnection())
                return Select(connection, null, sql, values);
        }

        static void SqlExecute(string sql, params object[] values)
        {
            using (DbConnection connection = OpenConnection())
            using (DbCommand command = Command(connection, null, sql, values))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes the added, changed and deleted rows of a table to the SQL table of that name, in
        /// one transaction; rows are found by their original key values. A changed row sets only
        /// the columns that changed.
        /// </summary>
        static void SqlSaveChanges(DataTable table, string tableName, params string[] keys)
        {
            // GetChanges returns a copy holding only the added, modified and deleted rows, with
            // their row states and original values.
            DataTable changes = table.GetChanges();
            if (changes == null)
                return;
            string target = TableName(tableName);
            using (DbConnection connection = OpenConnection())
            using (DbTransaction transaction = connection.BeginTransaction())
            {
                foreach (DataRow row in changes.Rows)
                {
                    var values = new List<object>();
                    string sql;
                    if (row.RowState == DataRowState.Added)
                    {
                        // Columns that hold DBNull are left out of the INSERT, so the database
                        // fills in its column default, such as the empty default of the Layer
                        // column that ManageLayering adds.
                        var columns = changes.Columns.Cast<DataColumn>().Where(c => !(row[c] is DBNull)).ToList();
                        values.AddRange(columns.Select(c => row[c]));
                        sql = "INSERT INTO " + target + " (" + string.Join(", ", columns.Select(c => Quote(c.ColumnName)))
                            + ") VALUES (" + string.Join(", ", columns.Select((c, i) => ParameterMarker(i))) + ")";
                    }
                    else
                    {
                        string set = "";
                        if (row.RowState == DataRowState.Modified)
                        {
                            // A Modified row whose values all equal their originals (for example,
                            // edited and then set back) produces no statement.
                            var columns = changes.Columns.Cast<DataColumn>()
                                .Where(c => !Equals(row[c, DataRowVersion.Original], row[c, DataRowVersion.Current])).ToList();
                            if (columns.Count == 0)
                                continue;
                            values.AddRange(columns.Select(c => row[c]));
                            set = string.Join(", ", columns.Select((c, i) => Quote(c.ColumnName) + " = " + ParameterMarker(i)));
                        }
                        // Key markers are numbered after the SET markers. For example, a changed
                        // ID with keys MAC and Layer gives SET ID = @p0 WHERE MAC = @p1 AND Layer
                        // = @p2, with the values [new ID, original MAC, original Layer].
                        int first = values.Count;
                        string where = string.Join(" AND ", keys.Select((k, i) => Quote(k) + " = " + ParameterMarker(first + i)));
                        // Original key values are used so that a row whose key was edited still
                        // finds its stored row. Deleted rows only have original values.
                        values.AddRange(keys.Select(k => row[k, DataRowVersion.Original]));
                        sql = row.RowState == DataRowState.Deleted
                            ? "DELETE FROM " + target + " WHERE " + where
                            : "UPDATE " + target + " SET " + set + " WHERE " + where;
                    }
                    using (DbCommand command = Command(connection, transaction, sql, values))
                        command.ExecuteNonQuery();
                }
                // Nothing is committed unless every statement succeeds. If one throws, the
                // transaction is disposed without Commit and its work is rolled back.
                transaction.Commit();
            }
        }
    }
}
