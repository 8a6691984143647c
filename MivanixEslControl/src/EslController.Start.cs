using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;

namespace Mivanix.EslControl
{
    public partial class EslController
    {
        /// <summary>The PHP web app's configuration file that UpdatePhpConfigFiles writes.</summary>
        internal const string PhpConfigFileName = "config.php";

        /// <summary>
        /// Brings up what the screens read from the start: the log file, and the data
        /// (DatabaseHelper hooks its log tables to the log and loads the links, products and status
        /// tables; its errors are logged); then the external triggers start firing.
        /// </summary>
        public EslController()
        {
            try
            {
                string logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mivanix");
                Directory.CreateDirectory(logFolder);
                EslNetworkController.LogFile = Path.Combine(logFolder, "EslServer.log");
            }
            catch (Exception ex)
            {
                LogException("Log file: " + ex.Message);
            }
            DatabaseHelper.Start();
            StartTriggers();
            LogMessage("ESL Server started");
        }

        /// <summary>
        /// Writes the PHP web app's config.php into its folder: the database the web app reads
        /// (OdbcFormat as a PDO driver name, the ODBC DSN when one is set) with the SQL server,
        /// database, user and password, and the table and field names, each as a PHP variable
        /// named after its setting.
        /// </summary>
        public static void UpdatePhpConfigFiles(string folder)
        {
            try
            {
                // No folder: no web application is used.
                if (string.IsNullOrEmpty(folder))
                    return;
                if (!Directory.Exists(folder))
                {
                    LogException("PHP config: folder \"" + folder + "\" does not exist");
                    return;
                }
                var settings = Properties.Settings.Default;
                // By DBaseType: CSV, MSSQL, MySQL, Oracle, SQLite, PostgreSQL, ODBC, Firebird.
                string[] drivers = { "", "sqlsrv", "mysql", "oci", "sqlite", "pgsql", "odbc", "firebird" };
                int format = (int)settings.OdbcFormat;

                var php = new StringBuilder();
                php.Append("<?php\n");
                php.Append("// Written by the ESL Server from its database settings; changes here are overwritten.\n");
                AppendPhp(php, "DbType", format >= 0 && format < drivers.Length ? drivers[format] : "");
                AppendPhp(php, "OdbcDSN", settings.OdbcDSN);
                AppendPhp(php, "SqlServer", settings.SqlServer);
                AppendPhp(php, "SqlDatabase", settings.SqlDatabase);
                AppendPhp(php, "SqlUserId", settings.SqlUserId);
                AppendPhp(php, "SqlPassword", string.IsNullOrEmpty(settings.SqlPassword) ? "" : settings.SqlPassword.DecryptString().ToInsecureString());
                foreach (string name in settings.Properties.Cast<SettingsProperty>().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal))
                {
                    if (name.StartsWith("Sql") && (name.EndsWith("Table") || name.EndsWith("Field")))
                        AppendPhp(php, name, Convert.ToString(settings[name]));
                }
                php.Append("?>\n");

                File.WriteAllText(Path.Combine(folder, PhpConfigFileName), php.ToString(), new UTF8Encoding(false));
                LogMessage("PHP config written to " + Path.Combine(folder, PhpConfigFileName));
            }
            catch (Exception ex)
            {
                LogException("PHP config: " + ex.Message);
            }
        }

        /// <summary>A PHP single-quoted string keeps all but \ and ', which are escaped.</summary>
        private static void AppendPhp(StringBuilder php, string name, string value)
        {
            php.Append('$').Append(name).Append(" = '")
               .Append((value ?? "").Replace("\\", "\\\\").Replace("'", "\\'"))
               .Append("';\n");
        }
    }
}
