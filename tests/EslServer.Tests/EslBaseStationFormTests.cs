/*
 * Drives the Base Stations tab (EslBaseStationForm) through its own controls against a
 * StandInBaseStation process on loopback, then checks both the list's cells and the values the
 * station reports through Value. TabHost runs the tab in a window on an STA thread of its own. The
 * tests reach its controls only through Ui, poll with WaitFor until the list row or the station
 * shows the expected state, and open modal dialogs with Click so no UI call blocks on them. Each
 * TabHost snapshots the controller's stations when made and removes those added since when
 * disposed. Netns builds two Linux network namespaces with a TCP relay for the discovery test, and
 * IntelHex writes the file the firmware test loads.
 */
using System;
using System.Collections.Generic;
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
using MivanixEslControl.Tests;
using Xunit;

namespace EslServer.Tests
{
    // The Base Stations tab as a user works it, against the stand-in base station
    // (stubs/EbsStandIn) on 127.0.0.1. The tab keys its rows by IP address, so these tests run
    // with the others that add stations, one at a time.
    [Collection("EslNetworkController")]
    public class EslBaseStationFormTests
    {
        /// <summary>
        /// Column indexes into the cell arrays WaitForCells returns, so each test reads a cell by
        /// its meaning rather than by its position.
        /// </summary>
        const int Ip = (int)EBS_COLUMN.IP, Mac = (int)EBS_COLUMN.MAC, Name = (int)EBS_COLUMN.NAME, Lan = (int)EBS_COLUMN.LAN_ID,
            Pan = (int)EBS_COLUMN.PAN_ID, Channel = (int)EBS_COLUMN.CHANNEL, Version = (int)EBS_COLUMN.VERSION, Status = (int)EBS_COLUMN.CONNECTED;
        /// <summary>
        /// Counter that StandIn increments once per call, so each station gets its own MAC: the
        /// first call yields 3889DC0000E00001, the second 3889DC0000E00002.
        /// </summary>
        static int stations;

        /// <summary>A stand-in base station with one label and a MAC of its own: the list has a row per MAC.</summary>
        static StandInBaseStation StandIn(params string[] options) =>
            new StandInBaseStation(new[] { "--mac", string.Format("3889DC0000E0{0:X4}", ++stations), "--labels", "3889DC00016E0001" }.Concat(options).ToArray());

        /// <summary>
        /// The station is added by typing its address, its row fills from what it reports, and the
        /// Connected cell follows the station process as it is stopped and started again.
        /// </summary>
        [Fact]
        public void StationAddedByAddressIsListedAndItsStatusFollowsTheStandIn()
        {
            // The options come after StandIn's generated --mac, and the assertion below expects
            // this second MAC in the list.
            using (var standIn = StandIn("--mac", "3889DC0000E07A07", "--name", "Aisle7", "--channel", "20", "--pan", "4A21", "--lan", "0007"))
            using (var tab = new TabHost())
            {
                tab.Add("127.0.0.1", standIn.Port);
                // The row appears before all its cells are filled, so the wait holds until the
                // name, LAN and PAN cells are non-empty.
                string[] cells = tab.WaitForCells(c => c[Name] == "Aisle7" && c[Lan] != "" && c[Pan] != "");
                Assert.Equal(new[] { "127.0.0.1", "38.89.DC.E0.7A.07", "IBMV0064", "20", "4A21", "0007", "Connected" },
                    new[] { cells[Ip], cells[Mac], cells[Version], cells[Channel], cells[Pan], cells[Lan], cells[Status] });

                // Allows 60 seconds for the tab to notice the lost connection and again for it to
                // notice the reconnect.
                standIn.Stop();
                Assert.Equal("Disconnected", tab.WaitForCells(c => c[Status] == "Disconnected", 60)[Status]);
                standIn.Start();
                Assert.Equal("Connected", tab.WaitForCells(c => c[Status] == "Connected", 60)[Status]);
            }
        }

        /// <summary>
        /// Values typed into the edit boxes and applied must show up both in the list row and in
        /// what the station itself reports.
        /// </summary>
        [Fact]
        public void AppliedNameIdsAndChannelReachTheStandInAndTheList()
        {
            using (var standIn = StandIn())
            using (var tab = new TabHost())
            {
                tab.Add("127.0.0.1", standIn.Port);
                // Apply acts on the selected row, so the row is selected only once the values it
                // shows have arrived.
                tab.Select(c => c[Lan] != "" && c[Pan] != "" && c[Version] != "");
                // All edits and the click run in one UI call, so Apply sees every new value at
                // once.
                tab.Ui(() =>
                {
                    tab.Find<TextBox>("LocalNameTextBox").Text = "Checkout";
                    tab.Find<NumericUpDown>("numericUpDownChannel").Value = 22;
                    tab.Find<TextBox>("PanIdTextBox").Text = "0B0C";
                    tab.Find<TextBox>("LanIdTextBox").Text = "0102";
                    tab.Find<Button>("ApplyButton").PerformClick();
                });

                string[] cells = tab.WaitForCells(c => c[Name] == "Checkout" && c[Channel] == "22" && c[Pan] == "0B0C" && c[Lan] == "0102", 30);
                Assert.Equal(new[] { "Checkout", "22", "0B0C", "0102" }, new[] { cells[Name], cells[Channel], cells[Pan], cells[Lan] });
                // Each key is read from the station's own "station " report, which shows the
                // values reached the station and not just the list.
                Assert.Equal(new[] { "Checkout", "22", "0B0C", "0102" }, new[] { "name", "channel", "pan", "lan" }.Select(key => standIn.Value("station ", key)));
            }
        }

        [Fact]
        public void ResetEnergyScanRfTestAndReactivationRunFromTheTab()
        {
            // A static setting; it is set before the tab is created and stays set for the tests
            // run after this one.
            Mivanix.EslControl.Properties.Settings.Default.EnableRfTestMode = true;
            using (var standIn = StandIn())
            using (var tab = new TabHost())
            {
                tab.Add("127.0.0.1", standIn.Port);
                tab.Select(c => c[Channel] != "");

                // Energy scan: a modal dialog lists what the stand-in measures per channel, its one
                // label on its own channel.
                tab.WaitFor(() => standIn.Value("label ", "state") == "associated" ? "1" : null, 10);
                // Click queues the press without waiting, because the scan dialog is modal and a
                // blocking Ui call would not return until it closed.
                tab.Click("buttonScan");
                RfScan scan = tab.WaitForForm<RfScan>();
                // The dialog fills its list after it opens, so the poll returns null until the
                // first item is there.
                string[][] rows = tab.WaitFor(() => tab.Ui(() =>
                {
                    var lv = (ListView)scan.Controls.Find("lvChannels", true)[0];
                    return lv.Items.Count == 0 ? null : lv.Items.Cast<ListViewItem>().Select(i => new[] { i.Text, i.SubItems[1].Text }).ToArray();
                }), 10);
                tab.Ui(() => scan.Close());
                string channel = standIn.Value("station ", "channel");
                // Expects channels 11 to 26 with 8 on each, except the station's own channel,
                // which shows 24; with the station on channel 20 the rows read "11 8" … "20 24" …
                // "26 8".
                Assert.Equal(Enumerable.Range(11, 16).Select(ch => ch + " " + (ch.ToString() == channel ? 8 + 16 : 8)), rows.Select(r => r[0] + " " + r[1]));
                Assert.StartsWith("00", standIn.Value("scan ", "data"));

                // RF test: start, then stop (the tab stops it with a reset).
                tab.Click("RfTestButton");
                RfTestDialog rfTest = tab.WaitForForm<RfTestDialog>();
                // The same button starts the echo test and, pressed again, stops it.
                tab.Ui(() => ((Button)rfTest.Controls.Find("btnStartEcho", true)[0]).PerformClick());
                Assert.Equal("1", tab.WaitFor(() => standIn.Value("rftest ", "active") == "1" ? "1" : null, 10));
                tab.Ui(() => ((Button)rfTest.Controls.Find("btnStartEcho", true)[0]).PerformClick());
                // The stop reaches the station as its first RESET command.
                Assert.Equal("1", tab.WaitFor(() => standIn.Value("commands ", "RESET"), 10));
                tab.Ui(() => rfTest.Close());

                // Reset, once the station is back from the one above.
                tab.WaitForCells(c => c[Status] == "Disconnected", 15);
                // The reset sent when the RF test stopped drops the connection, so the test waits
                // for the disconnect and then the reconnect before it resets again.
                tab.WaitForCells(c => c[Status] == "Connected", 30);
                tab.Ui(() => tab.Find<Button>("buttonReset").PerformClick());
                // The count is now 2: the reset from the RF test plus this one.
                Assert.Equal("2", tab.WaitFor(() => standIn.Value("commands ", "RESET") == "2" ? "2" : null, 10));
                tab.WaitForCells(c => c[Status] == "Disconnected", 15);
                tab.WaitForCells(c => c[Status] == "Connected", 30);

                // Reactivation, once the station is back, from its dialog for the selected station: EE290 labels for 5 minutes.
                tab.Click("ReactivateButton");
                // The dialog is found by its type name among the open forms.
                Form reactivate = tab.WaitFor(() => tab.Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "ReactivateBox")), 10);
                tab.Ui(() =>
                {
                    ((ComboBox)reactivate.Controls.Find("comboBoxVariant", true)[0]).SelectedItem = "EE290";
                    ((NumericUpDown)reactivate.Controls.Find("numericUpDownTime", true)[0]).Value = 5;
                    ((Button)reactivate.Controls.Find("buttonStart", true)[0]).PerformClick();
                });
                // Once the station reports reactivation as active, its recorded data is checked
                // for the prefix expected from the dialog's settings.
                Assert.Equal("1", tab.WaitFor(() => standIn.Value("reactivate ", "active") == "1" ? "1" : null, 10));
                Assert.StartsWith("0556", standIn.Value("reactivate ", "data"));
                tab.Ui(() => reactivate.Close());
            }
        }

        /// <summary>
        /// Loads a generated Intel-hex image through the same call the tab uses, and checks that
        /// the progress bar moves through intermediate values to 100 and that the station ends on
        /// the file's version.
        /// </summary>
        [Fact]
        public void FirmwareFromAnIntelHexFileRunsToTheEndWithProgress()
        {
            // A fresh GUID in the name keeps runs from sharing a file; the finally block deletes
            // it whatever the outcome.
            string hex = Path.Combine(Path.GetTempPath(), "ebs-fw-" + Guid.NewGuid().ToString("N") + ".hex");
            // 0x1000 bytes counting 0 to 255 over and over from address 0x800, with the version
            // text written over the bytes from 0x890.
            File.WriteAllLines(hex, IntelHex(0x800, Enumerable.Range(0, 0x1000).Select(i => (byte)i).ToArray(), 0x890, "IBMV0065"));
            try
            {
                using (var standIn = StandIn())
                using (var tab = new TabHost())
                {
                    tab.Add("127.0.0.1", standIn.Port);
                    // Waits for the Version cell, the value the update is checked against at the
                    // end.
                    tab.Select(c => c[Version] != "");

                    // What the "..." button does with the file it is given.
                    var progress = (FirmwareUpdateProgress)Delegate.CreateDelegate(typeof(FirmwareUpdateProgress), tab.Tab,
                        typeof(EslBaseStationForm).GetMethod("UpdateProgress", BindingFlags.Instance | BindingFlags.NonPublic));
                    // The progress delegate is bound to the tab's private UpdateProgress through
                    // reflection, so progress reaches the tab just as it does from the file
                    // button.
                    EslNetworkController.FindBaseStation(IPAddress.Loopback).BeginFirmwareUpdate(hex, progress);

                    // Keeps each value that differs from the last one seen, so a run of the same
                    // value counts once.
                    var seen = new List<int>();
                    tab.WaitFor(() =>
                    {
                        int value = tab.Ui(() => tab.Find<ProgressBar>("progressBar1").Value);
                        if (seen.LastOrDefault() != value) seen.Add(value);
                        return value == 100 ? "done" : null;
                    }, 60, 20);
                    // Polling every 20 ms for up to 60 seconds is meant to catch at least one
                    // value strictly between 0 and 100.
                    Assert.Contains(seen, v => v > 0 && v < 100);
                    Assert.Equal(new[] { "1", "IBMV0065" }, new[] { standIn.Value("firmware ", "executed"), standIn.Value("station ", "version") });
                }
            }
            finally { File.Delete(hex); }
        }

        /// <summary>
        /// Discovery lists the station, and copying the entry from the Find dialog adds a row that
        /// then connects.
        /// </summary>
        [Fact]
        public void FindDiscoversAStationAndAddsIt()
        {
            // Discovery broadcasts on every interface, so it runs only between two network
            // namespaces made here: the tab in A, the library's Locator answering in B.
            using (var standIn = StandIn("--name", "Aisle9"))
            using (var net = new Netns())
            {
                // The relay makes the station's loopback port reachable at B's address, so the
                // address Locator announces from B can actually be connected to.
                var relay = net.Relay(standIn.Port);
                // Runs on a thread inside B, so Locator answers there, announcing B's address and
                // the station's port.
                net.InB(() => Locator.Init(new EbsBaseStation(net.AddressB, null, (ushort)standIn.Port, EslBaseStationVariant.EBS30)));
                // The tab runs in A, and its rows are keyed by the station's address in B rather
                // than by loopback.
                using (var tab = new TabHost(net.A) { Key = net.AddressB.ToString() })
                {
                    tab.Click("FindButton");
                    DiscoverBox find = tab.WaitForForm<DiscoverBox>();
                    var list = (ListBox)find.Controls.Find("discoverListBox", true)[0];
                    // The trailing space keeps a port such as 5000 from matching an entry for port
                    // 50001.
                    string entry = net.AddressB + ":" + standIn.Port + " ";
                    // The index is boxed because WaitFor needs a reference type, with null meaning
                    // the entry is not there yet.
                    var index = (int)tab.WaitFor(() =>
                    {
                        int i = tab.Ui(() => list.Items.Cast<object>().Select(o => o.ToString()).ToList().FindIndex(t => t.StartsWith(entry)));
                        return i >= 0 ? (object)i : null;
                    }, 20);
                    tab.Ui(() =>
                    {
                        list.SelectedIndex = index;
                        ((Button)find.Controls.Find("CopyButton", true)[0]).PerformClick();
                    });

                    string[] cells = tab.WaitForCells(c => c[Name] == "Aisle9" && c[Status] == "Connected", 30);
                    // The first four cells minus the MAC column must hold B's address, the port
                    // and the model.
                    Assert.Equal(new[] { net.AddressB.ToString(), standIn.Port.ToString(), "EBS30" }, cells.Take(4).Where((c, i) => i != Mac));
                }
            }
        }

        /// <summary>
        /// An address that is not an IP adds no row and no controller entry, and the Delete key on
        /// a row removes the station and disconnects it.
        /// </summary>
        [Fact]
        public void AddressThatIsNoIpIsRefusedAndTheStationIsRemoved()
        {
            using (var standIn = StandIn())
            using (var tab = new TabHost())
            {
                // This local hides the static counter; it holds the controller's station count
                // before the bad add.
                int stations = EslNetworkController.BaseStations.Count;
                tab.Add("not-an-ip", standIn.Port);
                // A refusal leaves nothing to wait for, so a fixed pause gives any row time to
                // appear before the count is checked.
                Thread.Sleep(1500);
                Assert.Equal(0, tab.Ui(() => tab.List.Items.Count));
                Assert.Equal(stations, EslNetworkController.BaseStations.Count);

                tab.Add("127.0.0.1", standIn.Port);
                tab.Select(c => c[Mac] != "");
                // Captured before the delete, so the test can check this very object is gone from
                // the controller.
                EslBaseStation ebs = EslNetworkController.FindBaseStation(IPAddress.Loopback);
                // The Delete key on the list.
                tab.Ui(() => typeof(EslBaseStationForm).GetMethod("OnLvBaseStation_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(tab.Tab, new object[] { tab.List, new KeyEventArgs(Keys.Delete) }));

                // Checked straight after the handler returns, so the removal from the controller
                // happens inside the key handler.
                Assert.DoesNotContain(ebs, EslNetworkController.BaseStations);
                Thread.Sleep(1500);
                Assert.Equal(0, tab.Ui(() => tab.List.Items.Count));
                // The station reports "0" once the tab has dropped its connection.
                Assert.Equal("0", standIn.Value("station ", "connected"));
            }
        }

        /// <summary>An Intel-hex file: data at address, the version text at versionAddress.</summary>
        static IEnumerable<string> IntelHex(int address, byte[] data, int versionAddress, string version)
        {
            // A sorted map from address to byte, so the records come out in address order and the
            // version text simply overwrites data bytes at the same addresses.
            var image = new SortedDictionary<int, byte>();
            for (int i = 0; i < data.Length; i++) image[address + i] = data[i];
            for (int i = 0; i < version.Length; i++) image[versionAddress + i] = (byte)version[i];
            // The last address that holds a byte; the final record is cut short at it instead of
            // running past the image.
            int top = image.Keys.Last();
            for (int a = image.Keys.First(); a <= top; a += 16)
            {
                // Addresses in a record with no byte in the image become 0xFF.
                byte[] chunk = Enumerable.Range(a, Math.Min(16, top - a + 1)).Select(x => image.TryGetValue(x, out byte b) ? b : (byte)0xFF).ToArray();
                // Byte count, the address's low 16 bits, then record type 0 for data; the high
                // bits are dropped, so the image must stay below 0x10000.
                byte[] rec = new byte[] { (byte)chunk.Length, (byte)(a >> 8), (byte)a, 0 }.Concat(chunk).ToArray();
                // The checksum is the two's complement of the byte sum: the first record 10 0800
                // 00 with bytes 00 to 0F sums to 0x90, so it ends in 70.
                yield return ":" + string.Concat(rec.Select(b => b.ToString("X2"))) + ((byte)-rec.Sum(b => b)).ToString("X2");
            }
            // The end-of-file record.
            yield return ":00000001FF";
        }
    }

    /// <summary>
    /// The Base Stations tab in a window on a UI thread of its own; the test works it through Ui().
    /// </summary>
    internal sealed class TabHost : IDisposable
    {
        /// <summary>
        /// Set on the window's thread before Shown fires, so it is ready once the constructor
        /// returns.
        /// </summary>
        public EslBaseStationForm Tab;
        private Form window;
        /// <summary>
        /// The thread that runs the message loop; Dispose joins it after the window closes.
        /// </summary>
        private readonly Thread thread;

        /// <summary>
        /// The controller's stations when this host was made; Dispose removes only the stations
        /// that were added after.
        /// </summary>
        private readonly List<EslBaseStation> before;
        /// <summary>
        /// The key of the list row that WaitForCells and Select look up; the tab keys its rows by
        /// IP address.
        /// </summary>
        public string Key = "127.0.0.1";

        /// <param name="netns">a network namespace for the tab's thread (and the threads it starts)</param>
        public TabHost(string netns = null)
        {
            // The snapshot is taken under a lock on the controller's list, so it does not run
            // while that list is being changed.
            lock (EslNetworkController.BaseStations)
                before = EslNetworkController.BaseStations.ToList();
            UiThread.Invoke(() => 0);
            var shown = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                // Entered before the window exists, so the tab and any threads it starts live in
                // that namespace.
                if (netns != null) Netns.Enter(netns);
                window = new Form { Width = 1000, Height = 700 };
                Tab = new EslBaseStationForm { Dock = DockStyle.Fill };
                window.Controls.Add(Tab);
                window.Shown += (s, e) => shown.Set();
                Application.Run(window);
            }) { IsBackground = true };
            // WinForms needs a single-threaded apartment; being a background thread, it also does
            // not keep the process alive.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks until the window is shown, because Ui cannot invoke on a window whose handle
            // does not exist yet.
            if (!shown.Wait(30000)) throw new TimeoutException("tab not shown");
        }

        /// <summary>
        /// The tab's station list, the ListView whose rows WaitForCells reads.
        /// </summary>
        public ListView List => Find<ListView>("lvBaseStations");

        /// <summary>
        /// Searches nested controls as well, and takes the first control of that name; a missing
        /// name throws.
        /// </summary>
        public T Find<T>(string name) where T : Control => (T)Tab.Controls.Find(name, true)[0];

        /// <summary>
        /// Invoke runs f on the window's thread and blocks until it returns, so control access
        /// never happens off that thread.
        /// </summary>
        public T Ui<T>(Func<T> f) => (T)window.Invoke(f);

        public void Ui(Action a) => window.Invoke(a);

        /// <summary>Clicks without waiting, for a button that opens a modal dialog.</summary>
        public void Click(string button) => clicks.Add(window.BeginInvoke((Action)(() => Find<Button>(button).PerformClick())));

        /// <summary>The clicks made; the window is closed once their dialogs have returned, or its thread keeps running.</summary>
        private readonly List<IAsyncResult> clicks = new List<IAsyncResult>();

        /// <summary>
        /// Calls f until it returns non-null; the deadline is checked only after a null result, so
        /// f always runs at least once.
        /// </summary>
        public T WaitFor<T>(Func<T> f, int seconds, int pollMs = 100) where T : class
        {
            for (var end = DateTime.Now.AddSeconds(seconds); ; Thread.Sleep(pollMs))
            {
                T value = f();
                if (value != null) return value;
                if (DateTime.Now > end) throw new TimeoutException();
            }
        }

        /// <summary>
        /// Returns the first open form of that type within 10 seconds, reading
        /// Application.OpenForms on the UI thread.
        /// </summary>
        public T WaitForForm<T>() where T : Form => WaitFor(() => Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault()), 10);

        /// <summary>Types the address and port, picks the model and clicks Add.</summary>
        public void Add(string ip, int port) => Ui(() =>
        {
            // The model is picked first, then the address, port and the click, all in one UI call.
            Find<ComboBox>("ModelComboBox").SelectedItem = "EBS30";
            Find<TextBox>("IpAddressTextBox").Text = ip;
            Find<TextBox>("PortNumberTextBox").Text = port.ToString();
            Find<Button>("AddButton").PerformClick();
        });

        /// <summary>The cell texts of the station at Key, once done says so.</summary>
        public string[] WaitForCells(Func<string[], bool> done, int seconds = 20)
        {
            // Holds the last cells read, so a timeout message shows how far the row got.
            string[] last = null;
            try
            {
                return WaitFor(() => Ui(() =>
                {
                    // Looks the row up by key; it is null until the station's row exists.
                    ListViewItem item = List.Items[Key];
                    last = item?.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
                    return last != null && done(last) ? last : null;
                }), seconds);
            }
            catch (TimeoutException)
            {
                throw new TimeoutException("list row: " + (last == null ? "none" : string.Join("|", last)));
            }
        }

        /// <summary>Selects the station's row once its cells are filled in.</summary>
        public void Select(Func<string[], bool> filled)
        {
            // Only a connected row counts as filled, on top of the caller's own condition.
            WaitForCells(c => c[(int)EBS_COLUMN.CONNECTED] == "Connected" && filled(c));
            Ui(() => List.Items[Key].Selected = true);
        }

        public void Dispose()
        {
            // Each queued click completes only when its modal dialog has returned; waiting up to
            // 10 seconds each lets the window close with nothing still running on it.
            foreach (var click in clicks)
                click.AsyncWaitHandle.WaitOne(10000);
            Ui(() =>
            {
                // The list is copied before removing, because RemoveBaseStation changes the
                // collection being read.
                foreach (EslBaseStation ebs in EslNetworkController.BaseStations.Except(before).ToList())
                    EbsController.RemoveBaseStation(ebs);
                // Runs the tab's closing handler directly, so it does its cleanup before the
                // window is closed.
                Tab.EslBaseStationForm_Closing();
                window.Close();
            });
            // Closing the window ends Application.Run, after which the thread should exit.
            if (!thread.Join(10000))
                throw new TimeoutException("the tab's window thread still runs");
        }
    }

    /// <summary>
    /// Two network namespaces joined by a veth pair, 10.231.N.1 in A and 10.231.N.2 in B. Mono reads
    /// an interface's state from /sys/class/net, which shows this machine's interfaces, so the
    /// interface in A takes the name of one that is up here, or Mono would see it as not up.
    /// </summary>
    internal sealed class Netns : IDisposable
    {
        /// <summary>
        /// Plain libc calls: open gives a file descriptor for the namespace, setns moves the
        /// calling thread into it, and close releases the descriptor.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        static extern int setns(int fd, int nstype);
        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        static extern int open(string path, int flags);
        [System.Runtime.InteropServices.DllImport("libc")]
        static extern int close(int fd);

        /// <summary>
        /// Names of the two namespaces, also passed to Enter.
        /// </summary>
        public readonly string A, B;
        /// <summary>
        /// The address in B, 10.231.N.2; the relay listens there and the discovered row is keyed by
        /// it.
        /// </summary>
        public readonly IPAddress AddressB;
        /// <summary>
        /// Every relay listener, stopped in Dispose so the accept loops end.
        /// </summary>
        private readonly List<TcpListener> listeners = new List<TcpListener>();

        public Netns()
        {
            // N comes from the process ID and always falls in 1 to 250: process 1234 gives 1234 %
            // 250 + 1 = 235, hence eslA235, eslB235 and 10.231.235.2.
            int n = Process.GetCurrentProcess().Id % 250 + 1;
            A = "eslA" + n;
            B = "eslB" + n;
            AddressB = IPAddress.Parse("10.231." + n + ".2");
            // The first interface other than lo whose operstate reads "up"; First throws when
            // there is none.
            string up = Directory.GetDirectories("/sys/class/net").Select(Path.GetFileName)
                .First(i => i != "lo" && File.ReadAllText("/sys/class/net/" + i + "/operstate").Trim() == "up");
            // Makes both namespaces and a veth pair, moves one end into each, renames A's end
            // after the host interface that is up, puts both ends on 10.231.N.0/24, and brings
            // them and both loopbacks up.
            foreach (string command in new[] {
                "netns add " + A, "netns add " + B, "link add eslva" + n + " type veth peer name eslvb" + n,
                "link set eslva" + n + " netns " + A, "link set eslvb" + n + " netns " + B,
                "-n " + A + " link set eslva" + n + " name " + up, "-n " + A + " addr add 10.231." + n + ".1/24 dev " + up,
                "-n " + B + " addr add " + AddressB + "/24 dev eslvb" + n,
                "-n " + A + " link set " + up + " up", "-n " + B + " link set eslvb" + n + " up",
                "-n " + A + " link set lo up", "-n " + B + " link set lo up" })
                Ip(command);
        }

        static void Ip(string args)
        {
            // Standard error is read to the end before WaitForExit, so a full pipe cannot stall
            // the command while the code waits on it.
            using (var p = Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("ip " + args + ": " + error);
            }
        }

        /// <summary>Moves the calling thread (and the threads it starts later) into a namespace.</summary>
        public static void Enter(string name)
        {
            // ip netns add keeps a named namespace under /var/run/netns; flag 0 opens it
            // read-only.
            int fd = open("/var/run/netns/" + name, 0);
            // 0x40000000 is CLONE_NEWNET, so setns changes only the calling thread's network
            // namespace.
            if (fd < 0 || setns(fd, 0x40000000) != 0) throw new InvalidOperationException("setns " + name);
            close(fd);
        }

        /// <summary>Runs f on a thread in B.</summary>
        public void InB(Action f)
        {
            Exception error = null;
            // A new thread is used so the caller's thread stays in its own namespace; an exception
            // in f is caught there and rethrown on the caller.
            var t = new Thread(() => { try { Enter(B); f(); } catch (Exception e) { error = e; } });
            t.Start();
            t.Join();
            if (error != null) throw error;
        }

        /// <summary>Passes connections to B's address and port on to 127.0.0.1:port here.</summary>
        public TcpListener Relay(int port)
        {
            TcpListener listener = null;
            // Created inside B, so the listener is bound in B's namespace.
            InB(() => { listener = new TcpListener(AddressB, port); listener.Start(); });
            listeners.Add(listener);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Each accepted connection gets a new connection to the station on the
                        // same port.
                        TcpClient inside = listener.AcceptTcpClient(), outside = new TcpClient("127.0.0.1", port);
                        // One thread per direction copies until its source ends, then closes the
                        // other side.
                        foreach (var (from, to) in new[] { (inside, outside), (outside, inside) })
                            new Thread(() => { try { from.GetStream().CopyTo(to.GetStream()); } catch { } to.Close(); }) { IsBackground = true }.Start();
                    }
                }
                catch { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        public void Dispose()
        {
            foreach (var l in listeners) l.Stop();
            // B is deleted even when deleting A fails.
            try { Ip("netns del " + A); } finally { Ip("netns del " + B); }
        }
    }
}
