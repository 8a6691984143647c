/*
 * Tests EslController's stop and start. Stop must leave EslNetworkController.EslList empty even
 * when a label has no base station. A logged message must reach DatabaseHelper.LogMessageTable.
 * UpdatePhpConfigFiles must skip an empty folder name, log a folder that does not exist, and write
 * config.php with the SQL settings as single-quoted PHP strings. The two classes sit in different
 * xUnit collections, so each runs one at a time with the other tests of its own collection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Mivanix.EslControl;
using Mivanix.EslControl.Properties;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>Closing the program: it waits until EslNetworkController.EslList is empty.</summary>
    [Collection("EslNetworkController")]
    public class EslControllerStopTests
    {
        [Fact]
        public void StopLeavesNoLabelInEslListAlsoOfNoStation()
        {
            // Without its start-up, which reloads DatabaseHelper's tables under other tests.
            var controller = (EslController)FormatterServices.GetUninitializedObject(typeof(EslController));
            // The list is locked, as the other tests here lock it. The key is the label's MAC as a
            // number, the same value its MAC_Address is built from, and the label is created with
            // no base station.
            lock (EslNetworkController.EslList)
                EslNetworkController.EslList[0x3889DC0001600001] = new RfEslLabel(new MAC_Address(0x3889DC0001600001));

            // The assertion comes straight after the call with no wait, so Stop must have emptied
            // the list before it returns.
            controller.Stop();

            Assert.Empty(EslNetworkController.EslList);
        }
    }

    /// <summary>What the EslController brings up at start, and the PHP web app's config.</summary>
    [Collection("DatabaseHelper")]
    public class EslControllerStartTests
    {
        [Fact]
        public void LogOfTheRunReachesTheLogTabsTable()
        {
            // The instance is not kept; only its construction before LogMessage matters here.
            new EslController();
            // A new GUID makes the line unique, so no row from an earlier run or test can satisfy
            // the check.
            string line = "Start test " + Guid.NewGuid();

            EslController.LogMessage(line);

            Assert.Contains(DatabaseHelper.LogMessageTable.Rows.Cast<DataRow>(), row => row["MESSAGE"].ToString() == line);
        }

        [Fact]
        public void NoWebAppFolderLogsNothingAndAMissingOneIsLogged()
        {
            using (var log = new LoggedMessages())
            {
                // An empty folder name: the first assertion requires that nothing naming folder ""
                // is logged for it.
                EslController.UpdatePhpConfigFiles("");
                // A temp path ending in a new GUID that is never created, so the folder is missing
                // and must be logged.
                EslController.UpdatePhpConfigFiles(Path.Combine(Path.GetTempPath(), "no-php-" + Guid.NewGuid()));
                Assert.DoesNotContain(log.ToList(), m => m.Contains("folder \"\""));
                Assert.Contains(log.ToList(), m => m.Contains("PHP config: folder"));
            }
        }

        [Fact]
        public void PhpConfigHoldsTheSqlSettingsAsPhpStrings()
        {
            string[] names = { "OdbcFormat", "SqlServer", "SqlDatabase", "SqlPassword", "SqlProductTable" };
            // The five settings are read through the indexer by name and restored in finally,
            // because Settings.Default is shared with the other tests.
            var saved = names.ToDictionary(n => n, n => Settings.Default[n]);
            string folder = Path.Combine(Path.GetTempPath(), "php-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                // The assertions expect OdbcFormat 2 to be written as $DbType = 'mysql'.
                Settings.Default.OdbcFormat = 2;
                Settings.Default.SqlServer = "127.0.0.1";
                // The verbatim string holds one backslash, which config.php must hold doubled:
                // 'shop\\esl'.
                Settings.Default.SqlDatabase = @"shop\esl";
                // The password is stored encrypted, so config.php must hold it decrypted, with its
                // apostrophe escaped: it's becomes 'it\'s'.
                Settings.Default.SqlPassword = SecureStringExt.ToSecureString(null, "it's").EncryptString();
                Settings.Default.SqlProductTable = "products";

                EslController.UpdatePhpConfigFiles(folder);

                string php = File.ReadAllText(Path.Combine(folder, "config.php"));
                Assert.StartsWith("<?php", php);
                Assert.Contains("$DbType = 'mysql';", php);
                Assert.Contains("$SqlServer = '127.0.0.1';", php);
                Assert.Contains(@"$SqlDatabase = 'shop\\esl';", php);
                Assert.Contains(@"$SqlPassword = 'it\'s';", php);
                Assert.Contains("$SqlProductTable = 'products';", php);
            }
            finally
            {
                foreach (var setting in saved)
                    Settings.Default[setting.Key] = setting.Value;
                // The folder is deleted recursively because it holds the written config.php.
                Directory.Delete(folder, true);
            }
        }
    }
}
