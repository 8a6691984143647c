/*
 * Checks how DatabaseHelper reads and writes CSV product and link files: saving a product edit,
 * adding, reloading and removing a link, finding a product by ID, reading tab-separated input and
 * writing a layer column. DataScope gives each test its own copy of the repository's data folder
 * and sets the CSV settings on Settings.Default. Afterwards it puts the saved values back and
 * deletes the copy, so a test can change both files and settings. Each test reloads the tables it
 * reads from that copy before using them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Mivanix.EslControl;
using Mivanix.EslControl.Properties;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// Sets data settings for one test and puts them back afterwards; with a copy of the repo's
    /// sample data (data/) in a folder of its own as the input folder.
    /// </summary>
    internal sealed class DataScope : IDisposable
    {
        /// <summary>
        /// Every setting that these tests or DatabaseHelperSqlTests change, including the SQL ones,
        /// so one DataScope restores them all.
        /// </summary>
        static readonly string[] Names =
        {
            "DbFormat", "LogDbFormat", "OdbcFormat", "InputFolder", "FieldSeparator", "IdFieldNr", "DescriptionFieldNr", "CsvExtensions",
            "SqlServer", "SqlDatabase", "SqlUserId", "SqlPassword", "SqlProductTable", "SqlLinkTable", "SqlIdField", "SqlDescriptionField",
            "LoadOnlyLinkedProducts", "SqlLinkedProductTable", "ReadOnlyProductTable",
        };
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        public readonly string Folder;

        public DataScope()
        {
            // Values are read through the settings indexer by name and restored the same way in
            // Dispose.
            foreach (string name in Names)
                saved[name] = Settings.Default[name];
            Folder = Path.Combine(Path.GetTempPath(), "esl-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // Copies only the files at the top of data/, not any subfolders.
            foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot(), "data")))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            Settings.Default.DbFormat = 0;
            Settings.Default.InputFolder = Folder;
            Settings.Default.FieldSeparator = ';';
            Settings.Default.IdFieldNr = 0;
            Settings.Default.DescriptionFieldNr = 2;
            // Only these six are set here. The others in Names keep their current values until a
            // test sets them.
            Settings.Default.CsvExtensions = ".csv";
        }

        public void Dispose()
        {
            foreach (var pair in saved)
                Settings.Default[pair.Key] = pair.Value;
            Directory.Delete(Folder, true);
        }

        internal static string RepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries' folder to the first folder holding EslServer.slnx.
            while (!File.Exists(Path.Combine(dir.FullName, "EslServer.slnx")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>
    /// Shares the DatabaseHelper collection with the SQL tests, so the two classes don't run at the
    /// same time.
    /// </summary>
    [Collection("DatabaseHelper")]
    public class DatabaseHelperCsvTests
    {
        [Fact]
        public void ProductEditedInTheGridIsSavedToItsCsvFile()
        {
            using (var scope = new DataScope())
            {
                // The sample products file has four rows, and IdField and DescriptionField are
                // taken from its header.
                var products = DatabaseHelper.ReloadProductData();
                Assert.Equal(4, products.Rows.Count);
                Assert.Equal("ID", DatabaseHelper.IdField);
                Assert.Equal("DESCRIPTION", DatabaseHelper.DescriptionField);

                // The edit goes into the row GetProductData returns, and SaveData writes the
                // table, with that change, back to its file.
                DatabaseHelper.GetProductData("1002", false)[0][DatabaseHelper.DescriptionField] = "Orange juice; fresh 1L";
                DatabaseHelper.SaveData();

                string[] lines = File.ReadAllLines(Path.Combine(scope.Folder, "products.csv"));
                Assert.Equal(5, lines.Length);
                // A value holding the separator is written in double quotes, and the reload strips
                // them again. The other fields keep the sample file's values.
                Assert.Equal("1002;8712345678913;\"Orange juice; fresh 1L\";Drinks;2.79;2.29;18", lines[2]);
                Assert.Equal("Orange juice; fresh 1L", DatabaseHelper.ReloadProductData().Rows[1]["DESCRIPTION"]);
            }
        }

        [Fact]
        public void LinkAddedFromLinkBoxIsSavedReloadedAndRemoved()
        {
            using (var scope = new DataScope())
            {
                DatabaseHelper.ReloadLinks();
                var mac = new MAC_Address("B1600002");
                // LinkEsls with false adds the link to LinkTable, which is found by the label's
                // short text.
                EslLink.LinkEsls(new List<EslLink> { new EslLink("1002", EslVariant.EE290, mac, null) }, false);
                Assert.Equal("1002", DatabaseHelper.LinkTable.Rows.Find("B1600002")["ID"]);

                DatabaseHelper.ReloadLinks();
                // In the file the variant is written as V, and after the reload it reads as EE290.
                Assert.Contains("1002;V;B1600002", File.ReadAllLines(Path.Combine(scope.Folder, DatabaseHelper.LinkFileName)));
                EslLink link = DatabaseHelper.IndexedLinksByMac[mac.Int64].Single();
                Assert.Equal("1002", link.UniqueId);
                Assert.Equal("EE290", link.Variant);

                // LinkEsl with null product and variant and true removes the label's link, leaving
                // the two links the sample file had.
                EslLink.LinkEsl(null, null, mac, null, true);
                Assert.Null(DatabaseHelper.ReloadLinks().Rows.Find("B1600002"));
                Assert.False(DatabaseHelper.IndexedLinksByMac.ContainsKey(mac.Int64));
                Assert.Equal(2, DatabaseHelper.LinkTable.Rows.Count);
            }
        }

        [Fact]
        public void FindBoxFindsAProductByItsId()
        {
            using (new DataScope())
            {
                DatabaseHelper.ReloadProductData();
                Assert.True(DatabaseHelper.IndexedIDs.ContainsKey("1003"));
                var rows = DatabaseHelper.GetProductData("1003", false);
                // The ID index and GetProductData agree, and an unknown ID gives an empty result
                // rather than null.
                Assert.Equal("Whole milk 1L", Assert.Single(rows)[DatabaseHelper.DescriptionField]);
                Assert.Empty(DatabaseHelper.GetProductData("9999", false));
            }
        }

        [Fact]
        public void TabSeparatorStoredAsZeroReadsTabSeparatedFiles()
        {
            using (var scope = new DataScope())
            {
                // Mono reads a saved tab separator back as '\0'.
                Settings.Default.FieldSeparator = '\0';
                // The file is overwritten with a three-column tab file, so ID and description stay
                // in columns 0 and 2 as DataScope set them.
                File.WriteAllText(Path.Combine(scope.Folder, "products.csv"), "ID\tBARCODE\tDESCRIPTION\n2001\t871\tTea 20 bags\n");
                DatabaseHelper.ReloadProductData();
                Assert.Equal("Tea 20 bags", Assert.Single(DatabaseHelper.GetProductData("2001", false))["DESCRIPTION"]);
            }
        }

        [Fact]
        public void LayeringLetsALabelShowOneProductPerLayer()
        {
            using (var scope = new DataScope())
            {
                DatabaseHelper.ReloadLinks();
                // The sample link file has no layer column, so SupportsLayers stays false until
                // ManageLayering turns it on. The link in layer 2 then joins the label's existing
                // link to 1001 instead of replacing it.
                Assert.False(DatabaseHelper.SupportsLayers);
                Assert.True(DatabaseHelper.ManageLayering());
                var mac = new MAC_Address("B1600001");
                EslLink.LinkEsl("1002", EslVariant.EE290, mac, "2", false);

                DatabaseHelper.ReloadLinks();
                Assert.True(DatabaseHelper.SupportsLayers);
                Assert.Equal(new[] { "1001", "1002" }, DatabaseHelper.IndexedLinksByMac[mac.Int64].Select(l => l.UniqueId));
                // The new link is appended with its layer as a fourth field.
                Assert.Equal("1002;V;B1600001;2", File.ReadAllLines(Path.Combine(scope.Folder, DatabaseHelper.LinkFileName)).Last());
            }
        }
    }
}
