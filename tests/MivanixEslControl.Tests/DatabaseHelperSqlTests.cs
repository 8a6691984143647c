/*
 * Runs DatabaseHelper's connection test and loading against database servers and a temporary
 * SQLite file. Each test first calls SqlTestConnection and reads the outcome with
 * SqlConnectionResult. After a passing test, GetSqlSchema and GetSqlTable work for that format.
 * AssertLoads then fills the Data tab's settings inside a DataScope and loads products and links
 * through ApplyConnectionSettings. The failing cases check the error text for a wrong password, a
 * missing file and no server address.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Mivanix.EslControl;
using Mivanix.EslControl.Properties;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// MariaDB and PostgreSQL as .ci/databases.sh sets them up on 127.0.0.1 (database, user and
    /// password "esltest"; ESL_TEST_DB_HOST/USER/PASSWORD override), and an SQLite file made here.
    /// </summary>
    [Collection("DatabaseHelper")]
    public class DatabaseHelperSqlTests
    {
        /// <summary>
        /// Each environment variable, when set, replaces the default given beside it.
        /// </summary>
        static string Env(string name, string value) => Environment.GetEnvironmentVariable(name) ?? value;
        static readonly string Host = Env("ESL_TEST_DB_HOST", "127.0.0.1");
        static readonly string User = Env("ESL_TEST_DB_USER", "esltest");
        static readonly string Password = Env("ESL_TEST_DB_PASSWORD", "esltest");

        /// <summary>
        /// Table and column names differ per server, with PostgreSQL's in lowercase. reason is part
        /// of the server's own message for a wrong password.
        /// </summary>
        [Theory]
        [InlineData(DBaseType.MySQL, "Products", "Links", "ID", "Access denied")]
        [InlineData(DBaseType.PostgreSQL, "products", "links", "id", "password authentication failed")]
        public void ServerConnectionTestsAndLoadsProductsAndLinks(DBaseType type, string products, string links, string idField, string reason)
        {
            // A wrong password comes first, so the failure text checked is the server's.
            DatabaseHelper.SqlTestConnection(Host, "esltest", User, "wrong", type);
            Assert.False(DatabaseHelper.SqlConnectionResult(out string error));
            Assert.Contains(reason, error);

            DatabaseHelper.SqlTestConnection(Host, "esltest", User, Password, type);
            Assert.True(DatabaseHelper.SqlConnectionResult(out error), error);
            AssertLoads(type, products, links, idField, () =>
            {
                Settings.Default.SqlServer = Host;
                Settings.Default.SqlDatabase = "esltest";
                Settings.Default.SqlUserId = User;
                // The password setting holds what EncryptString returns, not the plain text.
                // ToSecureString is called with null as its first argument.
                Settings.Default.SqlPassword = SecureStringExt.ToSecureString(null, Password).EncryptString();
            });
        }

        [Fact]
        public void SqliteFileConnectionTestsAndLoadsProductsAndLinks()
        {
            string file = Path.Combine(Path.GetTempPath(), "esltest-" + Guid.NewGuid().ToString("N") + ".sqlite3");
            try
            {
                // Tested before the file exists, so the connection test fails instead of creating
                // the file.
                DatabaseHelper.SqlTestConnection("", file, "", "", DBaseType.SQLite);
                Assert.False(DatabaseHelper.SqlConnectionResult(out string error));
                Assert.StartsWith("Data file not found", error);

                // Opening the SQLite connection creates the file. The one command makes both
                // tables with three products and two links, which AssertLoads expects.
                using (DbConnection connection = DatabaseHelper.NewConnection(DBaseType.SQLite, "Data Source=" + file))
                {
                    connection.Open();
                    using (DbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "CREATE TABLE Products (ID TEXT PRIMARY KEY, DESCRIPTION TEXT);"
                            + "INSERT INTO Products VALUES ('1001','Apple juice 1L'),('1002','Orange juice 1L'),('1003','Whole milk 1L');"
                            + "CREATE TABLE Links (ID TEXT, VARIANT TEXT, MAC TEXT PRIMARY KEY);"
                            + "INSERT INTO Links VALUES ('1001','V','B1600001'),('1003','I','B0900002');";
                        command.ExecuteNonQuery();
                    }
                }
                // Tested by its bare name, as the Data tab saves it with ".sqlite3".
                DatabaseHelper.SqlTestConnection("", file.Substring(0, file.Length - ".sqlite3".Length), "", "", DBaseType.SQLite);
                Assert.True(DatabaseHelper.SqlConnectionResult(out error), error);
                // A format switched to after the test has no tested connection.
                Assert.Equal("No MSSQL connection tested", Assert.Throws<InvalidOperationException>(() => DatabaseHelper.GetSqlSchema(DBaseType.MSSQL, "Tables")).Message);
                // The saved setting holds the full file name with its extension.
                AssertLoads(DBaseType.SQLite, "Products", "Links", "ID", () => Settings.Default.SqlDatabase = file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// After a good connection test: the Data tab's table and field lists fill from it, and with
        /// the settings the tab then saves, products and links load from its tables.
        /// </summary>
        static void AssertLoads(DBaseType type, string products, string links, string idField, Action connectionSettings)
        {
            // TABLE_NAME is read from each schema row, and the product table's columns must
            // include the ID field.
            var tables = DatabaseHelper.GetSqlSchema(type, "Tables").Rows.Cast<DataRow>().Select(r => r["TABLE_NAME"].ToString()).ToList();
            Assert.Contains(products, tables);
            Assert.Contains(links, tables);
            Assert.Contains(idField, DatabaseHelper.GetSqlTable(products, type).Columns.Cast<DataColumn>().Select(c => c.ColumnName));

            using (new DataScope())
            {
                Settings.Default.DbFormat = (int)type;
                connectionSettings();
                Settings.Default.SqlProductTable = products;
                Settings.Default.SqlLinkTable = links;
                Settings.Default.SqlIdField = idField;
                // The description column follows the ID column's case: lowercase for PostgreSQL,
                // uppercase otherwise.
                Settings.Default.SqlDescriptionField = idField == "id" ? "description" : "DESCRIPTION";
                Settings.Default.LoadOnlyLinkedProducts = false;
                // The links come in when their products are there.
                DataTable productsForLinks = null;
                // The handler records ProductTable when the link data change is raised, and
                // Assert.Same then shows that table was already the loaded one. The handler is
                // removed in finally so that no later test triggers it.
                EslControllerEventHandler linked = e => productsForLinks = DatabaseHelper.ProductTable;
                EslController.LinkDataChangedEvent += linked;
                try { DatabaseHelper.ApplyConnectionSettings(); }
                finally { EslController.LinkDataChangedEvent -= linked; }
                Assert.Same(DatabaseHelper.ProductTable, productsForLinks);

                // Three products and two links, the same rows the SQLite setup inserts.
                Assert.Equal(3, DatabaseHelper.ProductTable.Rows.Count);
                Assert.Equal("Whole milk 1L", Assert.Single(DatabaseHelper.GetProductData("1003", false))[DatabaseHelper.DescriptionField]);
                Assert.Equal(2, DatabaseHelper.LinkTable.Rows.Count);
                Assert.Equal("1001", DatabaseHelper.IndexedLinksByMac[new MAC_Address("B1600001").Int64].Single().UniqueId);
            }
        }

        [Fact]
        public void ConnectionTestWithoutServerAddressFailsAndSaysSo()
        {
            // A server name of only a space counts as none.
            DatabaseHelper.SqlTestConnection(" ", "esltest", User, Password, DBaseType.MySQL);
            Assert.False(DatabaseHelper.SqlConnectionResult(out string error));
            Assert.Equal("No server address given", error);
        }
    }
}
