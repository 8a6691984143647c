/*
 * Starts the Python NFC server stub on a free port with a user name and password, and points the
 * NFC settings at it. It loads the links inside a DataScope and uploads the redirect URLs twice:
 * once with a wrong password, which must store nothing, and once with the right one. It then reads
 * back what the server stored. The four settings are restored in finally because Settings.Default
 * is shared by the whole process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Mivanix.EslControl;
using Mivanix.EslControl.Properties;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>The Data tab's NFC Update All: the loaded links' redirect URLs reach the NFC server (stubs/NfcStandIn).</summary>
    [Collection("DatabaseHelper")]
    public class NfcRedirectTests
    {
        [Fact]
        public void EachLinkedLabelsUrlArrivesWithItsProductIdAndAWrongPasswordUploadsNothing()
        {
            string[] names = { "NfcServerAddress", "NfcUserName", "NfcPassword", "NfcRedirectURL" };
            // The four values are saved so the finally block can put them back.
            var saved = names.ToDictionary(n => n, n => Settings.Default[n]);
            int port = StandInBaseStation.FreePort();
            var server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(DataScope.RepoRoot(), "stubs", "NfcStandIn", "nfc_server.py")}\" {port} shop secret")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            var log = new LoggedMessages();
            try
            {
                // Reading the first output line waits until the server is listening, before any
                // request is made.
                server.StandardOutput.ReadLine();
                string address = $"http://127.0.0.1:{port}/";
                Settings.Default.NfcServerAddress = address;
                Settings.Default.NfcUserName = "shop";
                Settings.Default.NfcRedirectURL = "https://shop.example/product/%ID%";
                using (new DataScope())
                {
                    DatabaseHelper.ReloadLinks();
                    var links = DatabaseHelper.IndexedLinksByMac.Values.SelectMany(l => l).ToList();

                    // The password setting holds the encrypted form.
                    Settings.Default.NfcPassword = SecureStringExt.ToSecureString(null, "wrong").EncryptString();
                    EslDatabaseWatcher.UploadNfcRedirectLinks(links, null, true);
                    Assert.True(StandInBaseStation.WaitFor(() => log.ToList().Any(m => m.Contains("NFC server login failed"))));
                    // An empty response from the server shows that the failed login uploaded
                    // nothing.
                    Assert.Equal("", new WebClient().DownloadString(address));

                    Settings.Default.NfcPassword = SecureStringExt.ToSecureString(null, "secret").EncryptString();
                    int done = 0;
                    // The progress callback reports a percentage, and 100 marks the end of the
                    // upload.
                    EslDatabaseWatcher.UploadNfcRedirectLinks(links, p => done = p, true);
                    Assert.True(StandInBaseStation.WaitFor(() => done == 100));
                }
                // The server lists one line per label, with its short MAC and the URL with %ID%
                // replaced by that link's product id.
                Assert.Equal("B0900001 https://shop.example/product/1003\nB1600001 https://shop.example/product/1001\n", new WebClient().DownloadString(address));
            }
            finally
            {
                log.Dispose();
                // The server is killed even on failure, so the Python process does not outlive the
                // test.
                server.Kill();
                foreach (var setting in saved)
                    Settings.Default[setting.Key] = setting.Value;
            }
        }
    }
}
