/*
 * Exercises the label screens against a base station process run on the loopback address.
 * LabelStandIn is the shared xUnit collection fixture: it registers that station with
 * EslNetworkController and waits until each of its five labels has info. Tests in the
 * "LabelStandIn" collection receive the fixture through their constructor. Each test runs on
 * UiThread, builds a form, drives its private controls through Ui.Get, then uses Ui.Wait to pump
 * messages until the form or the station's log (LabelStandIn.Line) shows the result. Each test
 * changes the state of a different label MAC, and Ui.Answer confirms message boxes so clicks never
 * block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using Mivanix.EslControl.Properties;
using MivanixEslControl.Tests;
using Xunit;

namespace EslServer.Tests
{
    /// <summary>
    /// The stand-in base station (stubs/EbsStandIn, built beforehand) on 127.0.0.1 with labels
    /// polling every 2 s, added to EslNetworkController.
    /// </summary>
    public sealed class LabelStandIn : IDisposable
    {
        /// <summary>
        /// One label per test, so the state one test leaves on its label (deactivated,
        /// reprogrammed) cannot change what another test sees; the deactivation test checks that
        /// List stays associated.
        /// </summary>
        public const string List = "3889DC0001600011", Factory = "00124B1600000012", RfTest = "3889DC0001600013",
            Deactivate = "3889DC0001600014", Reactivate = "3889DC0001600015";
        /// <summary>
        /// The station process is started with a 2 s poll interval and exactly these five labels;
        /// the fixture owns it and disposes it last.
        /// </summary>
        readonly StandInBaseStation standIn = new StandInBaseStation("--poll", "2", "--labels", string.Join(",", List, Factory, RfTest, Deactivate, Reactivate));
        /// <summary>
        /// The controller's entry for the station, passed to ReactivateBox and removed again in
        /// Dispose.
        /// </summary>
        public readonly EslBaseStation Ebs;

        public LabelStandIn()
        {
            // Registers the station on the loopback address at the port its process listens on.
            Ebs = EslNetworkController.AddBaseStation(IPAddress.Loopback, new MAC_Address(0x3889DC00000000AB), (ushort)standIn.Port, EslBaseStationVariant.EBS30);
            // Construction blocks until every label is in EslList with HasInfo, up to Ui.Wait's 30
            // s each; a missing label fails the fixture with "timed out".
            foreach (string mac in new[] { List, Factory, RfTest, Deactivate, Reactivate })
                Ui.Wait(() => Label(mac)?.HasInfo == true);
        }

        /// <summary>
        /// Converts the hex MAC to its Int64 key and returns the label, or null while the
        /// controller does not know it yet, so callers can poll with ?.
        /// </summary>
        public static EslLabel Label(string mac)
        {
            // Reads under a lock on the dictionary itself, so the lookup is serialized with any
            // code that locks the same object.
            lock (EslNetworkController.EslList)
                return EslNetworkController.EslList.TryGetValue(new MAC_Address(mac).Int64, out EslLabel esl) ? esl : null;
        }

        /// <summary>
        /// Searches the station's output for a line of the given kind for the MAC that contains the
        /// text; tests treat null as not yet seen and poll with Ui.Wait.
        /// </summary>
        public string Line(string kind, string mac, string contains = "") => standIn.Line(kind, mac, contains);

        /// <summary>
        /// Unregisters the station from the controller first, then stops its process.
        /// </summary>
        public void Dispose()
        {
            EslNetworkController.RemoveBaseStation(Ebs);
            standIn.Dispose();
        }
    }

    /// <summary>
    /// Every class marked [Collection("LabelStandIn")] shares one LabelStandIn, and
    /// DisableParallelization keeps these tests from running alongside other collections while they
    /// change the global controller and Settings.Default.
    /// </summary>
    [CollectionDefinition("LabelStandIn", DisableParallelization = true)]
    public class LabelStandInCollection : ICollectionFixture<LabelStandIn> { }

    /// <summary>Drives forms as a user would, on the thread that made them.</summary>
    static class Ui
    {
        /// <summary>Keeps the thread's messages flowing until the condition holds.</summary>
        public static void Wait(Func<bool> condition, int seconds = 30)
        {
            // The condition is tested before any pumping, so a condition already true returns at
            // once; on timeout Assert.True throws inside the calling test.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // DoEvents runs pending messages of the calling thread, so forms made on it keep
                // handling events while the test waits; the 20 ms sleep keeps the loop from
                // spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Get<T>(object form, string field)
        {
            // A wrong field name gives a null FieldInfo and a NullReferenceException; a wrong T
            // gives an InvalidCastException.
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Answers every message box that opens with the given button.</summary>
        public static System.Windows.Forms.Timer Answer(DialogResult answer)
        {
            // A Windows Forms timer ticks through the message loop of the thread that made it, so
            // it also fires inside Ui.Wait or a modal box's loop; callers stop it by disposing it.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList takes a copy of OpenForms first, because setting DialogResult closes a
                // box and changes the collection during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    box.DialogResult = answer;
            };
            timer.Start();
            return timer;
        }
    }

    [Collection("LabelStandIn")]
    public class EslLabelScreenTests
    {
        readonly LabelStandIn standIn;

        public EslLabelScreenTests(LabelStandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void TheEslsTabListsALabelOfTheBaseStationWithItsColumns()
        {
            UiThread.Run(() =>
            {
                using (var host = new Form())
                {
                    // The tab is built with a null argument and hosted in a plain form that it
                    // fills.
                    var tab = new EslLabelForm(null) { Dock = DockStyle.Fill };
                    host.Controls.Add(tab);
                    host.Show();
                    // The filter is only typed once the List label is in the updater's list, so
                    // there is a row to find.
                    Ui.Wait(() => EslImageUpdater.EslList.ContainsKey(new MAC_Address(LabelStandIn.List)));
                    // The user types part of the MAC into the filter box.
                    Ui.Get<TextBox>(tab, "textBoxFilterValue").Text = "1600011";
                    var list = Ui.Get<ListViewEx>(tab, "lvEslLabels");
                    // Of the five labels, only List has "1600011" in its MAC, so exactly one row
                    // must remain.
                    Ui.Wait(() => list.VirtualListSize == 1);
                    ListViewItem row = list.Items[0];
                    // The MAC column shows the short form "B1600011", not the full 16 hex digits.
                    Assert.Equal("B1600011", row.SubItems[(int)ESL_COLUMNS.MacAddress].Text);
                    Assert.EndsWith("EE290", row.SubItems[(int)ESL_COLUMNS.Variant].Text);
                    Assert.Equal("<Label Not Linked>", row.SubItems[(int)ESL_COLUMNS.Description].Text);

                    // The header menu shows or hides the variant column; the tab stores the columns shown.
                    string shown = Settings.Default.EslVisibleColumns;
                    var variant = list.Columns[(int)ESL_COLUMNS.Variant];
                    // The test records the starting visibility and asserts a change either way, so
                    // it passes whichever columns earlier runs left visible.
                    bool wasVisible = variant.Visible;
                    list.ColumnMenu().MenuItems[(int)ESL_COLUMNS.Variant].PerformClick();
                    Assert.NotEqual(wasVisible, variant.Visible);
                    // The setting is a comma-separated list of column IDs; a column is visible
                    // exactly when its ID is listed.
                    Assert.Equal(variant.Visible, Settings.Default.EslVisibleColumns.Split(',').Contains(variant.ColumnID.ToString()));
                    // Restores and persists the earlier column list, so the toggle does not leak
                    // into later tests or runs.
                    Settings.Default.EslVisibleColumns = shown;
                    Settings.Default.Save();
                    // The tab's closing handler is called directly before the host form is
                    // disposed.
                    tab.EslLabelForm_Closing();
                }
            });
        }

        [Fact]
        public void ReactivateBoxReactivatesADeactivatedLabel()
        {
            UiThread.Run(() =>
            {
                // The string form is both the action's argument and the entry expected in the
                // reactivated list.
                string[] mac = { new MAC_Address(LabelStandIn.Reactivate).ToString() };
                // An empty Errors list means the deactivation was accepted; the station log then
                // confirms it before the box starts.
                Assert.Empty(EslAction.Action(ESL_ACTION.ESL_ACTION_DEACTIVATE, mac, null).Errors);
                Ui.Wait(() => standIn.Line("label", LabelStandIn.Reactivate, " state=deactivated ") != null);

                var start = new MAC_Address(LabelStandIn.Reactivate);
                // Start and end of the range are the same MAC, so only this label is covered.
                using (var box = new ReactivateBox(standIn.Ebs, start, start, EslVariant.EE290))
                {
                    box.Show();
                    Ui.Get<Button>(box, "buttonStart").PerformClick();
                    // The status text is set by the click itself, so it is checked at once;
                    // reactivation is then awaited in the list and in the station log.
                    Assert.Equal("Reactivation started", Ui.Get<Label>(box, "labelStatus").Text);
                    Ui.Wait(() => Ui.Get<ListBox>(box, "listBoxReactivated").Items.Contains(mac[0]));
                    Ui.Wait(() => standIn.Line("label", LabelStandIn.Reactivate, " state=associated ") != null);
                }
            });
        }

        [Fact]
        public void EnterMacBoxRefusesAMalformedMacAndTheLabelTakesAValidOne()
        {
            UiThread.Run(() =>
            {
                var esl = LabelStandIn.Label(LabelStandIn.Factory);
                // Answers Yes to any message box raised during the clicks, so PerformClick never
                // blocks on a modal box.
                using (var answer = Ui.Answer(DialogResult.Yes))
                using (var box = new EnterMacBox("Enter new MAC address", esl))
                {
                    box.Show();
                    var text = Ui.Get<TextBox>(box, "textBoxMacAddress");
                    var ok = Ui.Get<Button>(box, "buttonOk");
                    // 'Z' is not a hex digit: the box keeps MAC null and stays open.
                    text.Text = "Z1234567";
                    ok.PerformClick();
                    Assert.Null(box.MAC);
                    Assert.True(box.Visible);

                    // The short form "B1600019" is accepted and becomes 0x3889DC0001600019, and
                    // the box hides itself.
                    text.Text = "B1600019";
                    ok.PerformClick();
                    Assert.Equal(0x3889DC0001600019UL, box.MAC.Int64);
                    Assert.False(box.Visible);
                    // Programs the Factory label with the entered MAC through the same action path
                    // the screens use.
                    Assert.Empty(EslAction.Action(ESL_ACTION.ESL_ACTION_PROGRAM_MAC, new[] { esl.MAC.ToString() }, new[] { box.MAC.ToString() }).Errors);
                }
                // Waits, after the box is disposed, until the station reports a label under the
                // new MAC.
                Ui.Wait(() => standIn.Line("label", "3889DC0001600019") != null);
            });
        }

        [Fact]
        public void RfTestDialogRunsATransmitTestOnALabel()
        {
            UiThread.Run(() =>
            {
                // The channel comes from Settings.Default rather than a dialog control, so it is
                // set before the dialog is built.
                Settings.Default.RfTestChannel = 11;
                using (var dialog = new RfTestDialog(LabelStandIn.Label(LabelStandIn.RfTest)))
                {
                    dialog.Show();
                    Ui.Get<RadioButton>(dialog, "radioButtonTx").Checked = true;
                    Ui.Get<NumericUpDown>(dialog, "numericUpDownDuration").Value = 5;
                    Ui.Get<Button>(dialog, "btnStartEcho").PerformClick();
                    // Channel 11, 5 s, mode 0 (transmit).
                    Ui.Wait(() => standIn.Line("periph", LabelStandIn.RfTest, " cmd=RF_TEST data=0B000500") != null);
                    var status = Ui.Get<ToolStripStatusLabel>(dialog, "toolStripStatusLabel");
                    // The status text changes only after the dialog has handled the started test,
                    // hence a wait rather than an assert.
                    Ui.Wait(() => status.Text == Strings.LabelTestStarted);
                }
            });
        }

        [Fact]
        public void DeactivateBoxDeactivatesThePollingLabelsOfItsRangeAndCountsThem()
        {
            UiThread.Run(() =>
            {
                // The deactivation run goes by poll events; the barcode scanner ports are
                // the ones the system lists, so a pseudo-terminal cannot stand in for one here.
                Settings.Default.DeactivateRangeStart = Settings.Default.DeactivateRangeEnd = new MAC_Address(LabelStandIn.Deactivate).ToString();
                using (var answer = Ui.Answer(DialogResult.Yes))
                using (var box = new DeactivateBox())
                {
                    box.Show();
                    Ui.Get<Button>(box, "startDeactivateButton").PerformClick();
                    Ui.Wait(() => standIn.Line("label", LabelStandIn.Deactivate, " state=deactivated ") != null);
                    // The box counts deactivated labels in this text box; one label in range gives
                    // "1".
                    Ui.Wait(() => Ui.Get<TextBox>(box, "textBoxDeactivated").Text == "1");
                    // List lies outside the range and must still be associated.
                    Assert.NotNull(standIn.Line("label", LabelStandIn.List, " state=associated "));
                    box.Close();
                }
            });
        }
    }
}
