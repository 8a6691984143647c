/*
 * Tests the main window, the Settings tab's Apply and the login box's user check. Controller()
 * gives MainForm an EslController made by GetUninitializedObject, so no constructor of it runs,
 * and Field reads private controls by reflection. The window test creates and reads its form only
 * through UiThread.Invoke, on the thread that owns it. The web service test applies a free port,
 * fetches the root page and restores the settings in finally. The password test adds a row to the
 * user table and removes it in finally.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using EslServer;
using Mivanix.EslControl;
using Xunit;

namespace EslServer.Tests
{
    /// <summary>
    /// The main window, its Settings tab and the login box. They make windows, so they need a
    /// display (xvfb-run -a dotnet test). In the EslNetworkController collection, as they start
    /// and stop the one web service and the network layer.
    /// </summary>
    [Collection("EslNetworkController")]
    public class ProgramStartTests
    {
        /// <summary>A controller without its start-up, which reloads DatabaseHelper's tables under other tests.</summary>
        private static EslController Controller() => (EslController)FormatterServices.GetUninitializedObject(typeof(EslController));

        /// <summary>
        /// Reads a private instance field by name; a wrong name gives a null FieldInfo and a
        /// NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        [Fact]
        public void MainWindowOpensWithItsSixTabsAndClosingDisposesIt()
        {
            // The shown form is handed back to the test thread, and every later read goes back
            // through Invoke.
            var form = UiThread.Invoke(() => { var f = new MainForm(Controller()); f.Show(); return f; });
            var pages = UiThread.Invoke(() => form.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().ToList());

            // Six tab pages; the log and settings tabs are the fifth and sixth, at indexes 4 and
            // 5.
            Assert.Equal(6, pages.Count);
            Assert.IsType<LogForm>(pages[4].Controls[0]);
            Assert.IsType<ConfigForm>(pages[5].Controls[0]);

            // Invoke needs a result, hence the dummy 0.
            UiThread.Invoke(() => { form.Close(); return 0; });
            // Disposal is polled for up to 30 s, then asserted once more so a timeout fails.
            DateTime until = DateTime.Now.AddSeconds(30);
            while (!UiThread.Invoke(() => form.IsDisposed) && DateTime.Now < until)
                Thread.Sleep(100);
            Assert.True(UiThread.Invoke(() => form.IsDisposed));
        }

        [Fact]
        public void ApplyOnTheSettingsTabMovesTheWebServiceToTheNewPort()
        {
            var settings = Mivanix.EslControl.Properties.Settings.Default;
            int oldPort = settings.WebServicePort;
            bool oldEnabled = settings.WebServiceEnabled, oldXml = settings.WebServiceProtocolXml;
            // Port 0 lets the system pick a free port; stopping the listener releases it for the
            // web service to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            try
            {
                var config = new ConfigForm(new MainForm(Controller()));
                Field<CheckBox>(config, "checkBoxWebServiceEnabled").Checked = true;
                Field<RadioButton>(config, "radioButtonJson").Checked = true;
                Field<NumericUpDown>(config, "numericUpDownWebServicePort").Value = port;

                // The private Apply handler is called directly with a null sender.
                typeof(ConfigForm).GetMethod("buttonApply_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(config, new object[] { null, EventArgs.Empty });

                Assert.Equal(port, settings.WebServicePort);
                // With no proxy, the request goes straight to localhost.
                using (var client = new WebClient { Proxy = null })
                    Assert.Contains("ONLINE (port " + port + ")", client.DownloadString("http://localhost:" + port + "/"));
            }
            finally
            {
                // The service is stopped before the old settings are written back.
                EslWebService.Stop();
                settings.WebServicePort = oldPort;
                settings.WebServiceEnabled = oldEnabled;
                settings.WebServiceProtocolXml = oldXml;
                settings.Save();
            }
        }

        [Fact]
        public void PasswordBoxTakesOnlyAUserOfTheUserTableWithItsPassword()
        {
            // The permissions column holds the flags' integer value as a decimal string.
            DataRow row = DatabaseHelper.UserTable.Rows.Add("anna", "secret", ((int)(PermissionFlags.EditLinks | PermissionFlags.CanSave)).ToString());
            try
            {
                using (var box = new PasswordBox(null))
                {
                    // The password match is case-sensitive; the user name match is not, and User
                    // reports the stored spelling "anna".
                    Assert.False(box.CheckUser("anna", "Secret"));
                    Assert.True(box.CheckUser("Anna", "secret"));
                    Assert.Equal("anna", box.User);
                    Assert.Equal(PermissionFlags.EditLinks | PermissionFlags.CanSave, box.Permissions);
                }
            }
            finally
            {
                DatabaseHelper.UserTable.Rows.Remove(row);
            }
        }
    }
}
