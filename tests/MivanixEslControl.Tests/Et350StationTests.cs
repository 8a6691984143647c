using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// The ET350 (TBS350) station jobs, run through EslNetworkController against the stand-in of
    /// stubs/Et350StandIn (sshd on 127.0.0.1:22 and :2222, user pi), which .ci/run starts with its start.sh.
    /// What the station should report is read from what the stand-in holds in the user's home.
    /// </summary>
    [Collection("EslNetworkController")]
    public class Et350StationTests
    {
        /// <summary>
        /// The server runs on the same machine, so the tests read and compare its files directly
        /// from this home folder.
        /// </summary>
        private const string Home = "/home/pi";

        private static string Held(string file) => File.ReadAllText(Path.Combine(Home, "ET350_linux", file));

        /// <summary>
        /// Returns the text after "key=" on the first matching line. For key name and the line
        /// name=X, Substring(5) gives X. If no line matches, First throws.
        /// </summary>
        private static string HeldConf(string key) =>
            Held("station.conf").Split('\n').First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);

        /// <summary>
        /// Each line is split on spaces; the first field is the MAC as 16 uppercase hex digits
        /// (X16), and field 3 holds the label's image id.
        /// </summary>
        private static string[] HeldLabel(ulong mac) =>
            Held("labels").Split('\n').Select(l => l.Split(' ')).First(f => f[0] == mac.ToString("X16"));

        /// <summary>
        /// The first line of the installed program file is the version the station reports.
        /// </summary>
        private static string InstalledVersion() => Held("lib_cpp/ET350").Split('\n')[0];

        /// <summary>Sets the stand-in user's password (as root, as .ci/run runs); "" empties it.</summary>
        private static void SetPassword(string password)
        {
            // With -e chpasswd stores the field as given, and an empty field is the empty password.
            var info = new ProcessStartInfo("chpasswd", password == "" ? "-e" : "") { UseShellExecute = false, RedirectStandardInput = true };
            using (Process process = Process.Start(info))
            {
                process.StandardInput.WriteLine("pi:" + password);
                // Closing input lets chpasswd see the end of its input and exit, so WaitForExit
                // returns.
                process.StandardInput.Close();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        private static EslBaseStation Connect(ushort port = 22)
        {
            using (var probe = new TcpClient())
            {
                // The probe connection is only opened and disposed, to check that a server is
                // listening.
                try { probe.Connect(IPAddress.Loopback, port); }
                catch (SocketException) { Assert.Fail("no ET350 stand-in on 127.0.0.1:" + port + ": run stubs/Et350StandIn/start.sh"); }
            }
            // No MAC is passed; it is learned after connecting, so the wait requires MAC, Name and
            // Version along with the connection.
            var ebs = EslNetworkController.AddBaseStation(IPAddress.Loopback, null, port, EslBaseStationVariant.TBS350);
            Assert.True(StandInBaseStation.WaitFor(() => ebs.Connected && ebs.MAC != null && ebs.Name != null && ebs.Version != null));
            return ebs;
        }

        [Fact]
        public void AddedStationConnectsAndReportsItsMacNameAndVersionAndItsUploadWorkerEndsWhenRemoved()
        {
            var ebs = Connect();
            // The private sftpClient field is read by reflection so its worker thread can still be
            // checked after the station is removed.
            var uploads = (ET350_SFTPClient)typeof(ET350_BaseStation).GetField("sftpClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ebs);
            try
            {
                Assert.Equal(HeldConf("mac"), ebs.MAC.ToLongString());
                Assert.Equal(HeldConf("name"), ebs.Name);
                Assert.Equal(InstalledVersion(), ebs.Version);
                Assert.Contains(ebs, EslNetworkController.BaseStations);
            }
            finally { EslNetworkController.RemoveBaseStation(ebs); }
            // The worker thread must end within the timeout argument of 5 once the station is
            // removed.
            Assert.True(StandInBaseStation.WaitFor(() => !uploads.SftpSessionThread.IsAlive, 5));
        }

        [Fact]
        public void LabelsAppearAndAnImageIsUploadedIntoTheLabelsFolderAndShown()
        {
            var ebs = Connect();
            string folder = Path.Combine(Path.GetTempPath(), "et350-image-" + Guid.NewGuid().ToString("N"));
            try
            {
                // Each non-empty line of the labels file gives a MAC, parsed from hex in its first
                // field.
                var macs = Held("labels").Split('\n').Where(l => l.Length > 0).Select(l => Convert.ToUInt64(l.Split(' ')[0], 16)).ToList();
                EslLabel esl = null;
                foreach (var mac in macs)
                    Assert.True(StandInBaseStation.WaitFor(() => { lock (EslNetworkController.EslList) return EslNetworkController.EslList.TryGetValue(mac, out esl); }));
                Assert.IsType<ET350_Label>(esl);
                Assert.Equal(EslVariant.ET350, esl.Variant);

                // The image folder as the station shows it: slshow.txt names the image file.
                string name = Path.GetFileName(folder) + ".png";
                byte[] png = Encoding.ASCII.GetBytes("stand-in image " + name);
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, name), png);
                File.WriteAllText(Path.Combine(folder, "slshow.txt"), name + "\n");
                // The new id is the current one mod 200 plus 1, so for a nonnegative field it
                // always differs from it: 17 gives 18, and 200 gives 1.
                byte id = (byte)(int.Parse(HeldLabel(esl.MAC.Int64)[3]) % 200 + 1);

                // ImagePath is the folder, not the file; the whole folder is uploaded, with
                // slshow.txt naming the image.
                esl.AddImage(new EslImage { ImageId = id, ImagePath = folder });
                Assert.True(esl.StartImageUpdate(true));

                // The upload lands in ET350/Images, under a folder named by the label's long MAC.
                string landed = Path.Combine(Home, "ET350", "Images", esl.MAC.ToLongString(), name);
                Assert.True(StandInBaseStation.WaitFor(() => esl.Status == EslStatus.IMAGE_UPDATE_COMPLETED));
                Assert.Equal(png, File.ReadAllBytes(landed));
                // The labels file must then record the new id in field 3, and the label object
                // must report it too.
                Assert.Equal(id.ToString(), HeldLabel(esl.MAC.Int64)[3]);
                Assert.Equal(id, esl.ImageId);
            }
            finally
            {
                EslNetworkController.RemoveBaseStation(ebs);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ALinkedLabelsProductImageIsUploadedWithItsSlideShow()
        {
            var ebs = Connect();
            try
            {
                using (new ImageScope("S", 480, 320))
                {
                    // The label on the first line of the labels file is the one linked.
                    var mac = new MAC_Address(Held("labels").Split('\n')[0].Split(' ')[0]);
                    Assert.True(StandInBaseStation.WaitFor(() => EslImageUpdater.EslList.GetItem(mac) != null));
                    // A description of this run only: the station cannot show its image from an earlier run.
                    DatabaseHelper.IndexedIDs["1002"].Values[0][2] = "Orange juice " + Guid.NewGuid().ToString("N");
                    // One second before the link; the wait below accepts only files written after
                    // it, so an upload from an earlier run does not count.
                    var linked = DateTime.UtcNow.AddSeconds(-1);
                    EslLink.LinkEsl("1002", null, mac, null, false);

                    // Uploaded now (the folder may hold an earlier upload): the image and slshow.txt naming it.
                    string folder = Path.Combine(Home, "ET350", "Images", mac.ToLongString());
                    Assert.True(StandInBaseStation.WaitFor(() => new[] { mac + ".png", "slshow.txt" }.All(f => File.GetLastWriteTimeUtc(Path.Combine(folder, f)) > linked)));
                    // slshow.txt must name the image file, which is named by the MAC's ToString.
                    Assert.Equal(mac + ".png", File.ReadAllText(Path.Combine(folder, "slshow.txt")).Trim());
                    // Unlinked again so later runs start with the label unlinked.
                    EslLink.LinkEsl(null, null, mac, null, true);
                }
            }
            finally
            {
                EslNetworkController.RemoveBaseStation(ebs);
            }
        }

        [Fact]
        public void FirmwareFileIsUploadedAndTheStationLoadsIt()
        {
            var ebs = Connect();
            // The digits after the first four are raised by one and wrapped, so IBCV0042 becomes
            // IBCV0043 and IBCV9999 becomes IBCV0001.
            string version = "IBCV" + (int.Parse(InstalledVersion().Substring(4)) % 9999 + 1).ToString("D4");
            string file = Path.Combine(Path.GetTempPath(), version + ".bin");
            // The first line of the file is the version, and InstalledVersion reads that same line
            // back once the file replaces the station program.
            byte[] firmware = Encoding.ASCII.GetBytes(version + "\nstand-in station program\n");
            File.WriteAllBytes(file, firmware);
            var states = new List<FirmwareUpdateState>();
            try
            {
                // The progress callback may run on another thread, so states is locked here and
                // while it is read.
                ebs.BeginFirmwareUpdate(file, (p, state, progress) => { lock (states) states.Add(state); });

                Assert.True(StandInBaseStation.WaitFor(() => { lock (states) return states.Contains(FirmwareUpdateState.UploadFirmwareComplete); }));
                // Uploaded into ET350/, copied over the station program, and the station rebooted
                // into it: it reports the new version.
                Assert.True(StandInBaseStation.WaitFor(() => ebs.Connected && ebs.Version == version, 60));
                Assert.Equal(firmware, File.ReadAllBytes(Path.Combine(Home, "ET350_linux", "lib_cpp", "ET350")));
            }
            finally
            {
                EslNetworkController.RemoveBaseStation(ebs);
                File.Delete(file);
            }
        }

        [Fact]
        public void AStationOnAnotherPortIsLoggedIntoAndUploadedToAtThatPort()
        {
            // The stand-in's sshd logs each connection with the port it came to.
            string log = "/usr/local/lib/et350-standin/sshd.log";
            // Counts the connections that the sshd log shows on port 2222; the difference from
            // before covers only this test's connections.
            int Connections() => File.ReadAllLines(log).Count(l => l.Contains("Connection from") && l.Contains(" on 127.0.0.1 port 2222"));
            int before = Connections();
            var ebs = Connect(2222);
            string file = Path.Combine(Path.GetTempPath(), "broadcaster.bin");
            byte[] content = Encoding.ASCII.GetBytes("stand-in broadcaster " + Guid.NewGuid());
            File.WriteAllBytes(file, content);
            // A file with this name must land in ET350/ under its own name, not over the station
            // program.
            string landed = Path.Combine(Home, "ET350", "broadcaster.bin");
            var states = new List<FirmwareUpdateState>();
            try
            {
                ebs.BeginFirmwareUpdate(file, (p, state, progress) => { lock (states) states.Add(state); });

                Assert.True(StandInBaseStation.WaitFor(() => { lock (states) return states.Contains(FirmwareUpdateState.UploadFirmwareComplete); }));
                Assert.Equal(content, File.ReadAllBytes(landed));
                // The probe of Connect, the station's shell and its SFTP session.
                Assert.True(Connections() - before >= 3);
            }
            finally
            {
                EslNetworkController.RemoveBaseStation(ebs);
                File.Delete(file);
                File.Delete(landed);
            }
        }

        [Fact]
        public void WrongPasswordIsReportedAndTheStationStaysListedUnconnected()
        {
            using (var log = new LoggedMessages())
            {
                // The station's password is no longer the (empty) one the program hands over.
                SetPassword("changed");
                EslBaseStation ebs = null;
                try
                {
                    // AddBaseStation returns despite the failed login. The log is read right after
                    // without waiting, so both exceptions must be logged before it returns.
                    ebs = EslNetworkController.AddBaseStation(IPAddress.Loopback, null, 22, EslBaseStationVariant.TBS350);

                    var logged = log.ToList();
                    Assert.Contains(logged, m => m.StartsWith("Exception:") && m.Contains("Permission denied"));
                    Assert.Contains(logged, m => m.StartsWith("Exception:") && m.Contains("Connection attempt failed (127.0.0.1)"));
                    Assert.False(ebs.Connected);
                    Assert.Contains(ebs, EslNetworkController.BaseStations);
                }
                finally
                {
                    // ebs stays null if AddBaseStation throws, so the removal is skipped.
                    if (ebs != null) EslNetworkController.RemoveBaseStation(ebs);
                    // The empty password is restored in finally so that later tests can log in.
                    SetPassword("");
                }
            }
        }
    }
}
