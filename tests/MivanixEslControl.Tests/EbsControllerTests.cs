using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    // Base stations added through EbsController, against the stand-in (stubs/EbsStandIn) on
    // 127.0.0.1; the row each station keeps in DatabaseHelper.BaseStationTable is what the Base
    // Stations tab shows.
    [Collection("EslNetworkController")]
    public class EbsControllerTests
    {
        static string Cell(DataRow row, EBS_COLUMN column) => row?[column.ToString()] as string;

        static DataRow WaitForRow(EslBaseStation ebs, Func<DataRow, bool> done, int seconds = 20)
        {
            DataRow row = null;
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
                if ((row = DatabaseHelper.ReadBaseStationRow(ebs)) != null && done(row)) return row;
            return row;
        }

        [Fact]
        public void AddedStationIsListedWithItsValuesAndFollowsTheStandInStoppingAndStarting()
        {
            using (var standIn = new EbsStandInRun("--mac", "3889DC0000123456", "--name", "Aisle7", "--channel", "20", "--pan", "4A21", "--lan", "0007"))
            {
                EslBaseStation ebs = EbsController.AddBaseStation(IPAddress.Loopback, (ushort)standIn.Port, EslBaseStationVariant.EBS30);
                try
                {
                    DataRow row = WaitForRow(ebs, r => Cell(r, EBS_COLUMN.NAME) != null && Cell(r, EBS_COLUMN.LAN_ID) != null && Cell(r, EBS_COLUMN.PAN_ID) != null);
                    Assert.Equal("38.89.DC.12.34.56", Cell(row, EBS_COLUMN.MAC));
                    Assert.Equal("IBMV0064", Cell(row, EBS_COLUMN.VERSION));
                    Assert.Equal("20", Cell(row, EBS_COLUMN.CHANNEL));
                    Assert.Equal("4A21", Cell(row, EBS_COLUMN.PAN_ID));
                    Assert.Equal("0007", Cell(row, EBS_COLUMN.LAN_ID));
                    Assert.Equal("Aisle7", Cell(row, EBS_COLUMN.NAME));
                    Assert.Equal("Connected", Cell(row, EBS_COLUMN.CONNECTED));

                    standIn.Stop();
                    Assert.Equal("Disconnected", Cell(WaitForRow(ebs, r => Cell(r, EBS_COLUMN.CONNECTED) == "Disconnected", 60), EBS_COLUMN.CONNECTED));
                    standIn.Start();
                    Assert.Equal("Connected", Cell(WaitForRow(ebs, r => Cell(r, EBS_COLUMN.CONNECTED) == "Connected", 60), EBS_COLUMN.CONNECTED));
                }
                finally
                {
                    EbsController.RemoveBaseStation(ebs);
                }
            }
        }

        [Fact]
        public void AppliedNameLanPanAndChannelReachTheStandInAndTheRow()
        {
            using (var standIn = new EbsStandInRun())
            {
                EslBaseStation ebs = EbsController.AddBaseStation(IPAddress.Loopback, (ushort)standIn.Port, EslBaseStationVariant.EBS30);
                try
                {
                    Assert.NotNull(Cell(WaitForRow(ebs, r => Cell(r, EBS_COLUMN.LAN_ID) != null && Cell(r, EBS_COLUMN.PAN_ID) != null), EBS_COLUMN.NAME));

                    // As the tab's Apply does.
                    ebs.Name = "Checkout";
                    ebs.Channel = 22;
                    ebs.PanId = 0x0B0C;
                    ebs.LanId = 0x0102;
                    EbsController.UpdateStatus(ebs, true);

                    DataRow row = WaitForRow(ebs, r => Cell(r, EBS_COLUMN.NAME) == "Checkout" && Cell(r, EBS_COLUMN.CHANNEL) == "22"
                        && Cell(r, EBS_COLUMN.PAN_ID) == "0B0C" && Cell(r, EBS_COLUMN.LAN_ID) == "0102", 30);
                    Assert.Equal(new[] { "Checkout", "22", "0B0C", "0102" },
                        new[] { Cell(row, EBS_COLUMN.NAME), Cell(row, EBS_COLUMN.CHANNEL), Cell(row, EBS_COLUMN.PAN_ID), Cell(row, EBS_COLUMN.LAN_ID) });
                    var station = standIn.Station();
                    Assert.Equal(new[] { "Checkout", "22", "0B0C", "0102" }, new[] { station["name"], station["channel"], station["pan"], station["lan"] });
                }
                finally
                {
                    EbsController.RemoveBaseStation(ebs);
                }
            }
        }
    }

    /// <summary>
    /// The stand-in base station as a child process on a free port, with its inspect port.
    /// </summary>
    internal sealed class EbsStandInRun : IDisposable
    {
        public readonly int Port = FreePort(), InspectPort = FreePort();
        private readonly string[] options;
        private Process process;

        public EbsStandInRun(params string[] options)
        {
            this.options = options;
            Start();
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string Exe()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string bin = Path.Combine(dir.FullName, "stubs", "EbsStandIn", "bin");
                if (!Directory.Exists(bin)) continue;
                foreach (string exe in Directory.GetFiles(bin, "EbsStandIn.exe", SearchOption.AllDirectories))
                    return exe;
            }
            throw new FileNotFoundException("EbsStandIn.exe not built (dotnet build stubs/EbsStandIn)");
        }

        public void Start()
        {
            var args = new List<string> { Exe(), "--port", Port.ToString(), "--inspect", InspectPort.ToString(), "--labels", "3889DC0001600001" };
            args.AddRange(options);
            // Stdin stays a pipe: the stand-in ends when it closes, also if this process dies.
            process = Process.Start(new ProcessStartInfo("mono", string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            var ready = new ManualResetEventSlim();
            process.OutputDataReceived += (s, e) => { if (e.Data?.Contains("listening") == true) ready.Set(); };
            process.BeginOutputReadLine();
            if (!ready.Wait(20000)) throw new TimeoutException("stand-in did not start");
        }

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        /// <summary>The "station" record of the inspect status, as key=value.</summary>
        public Dictionary<string, string> Station()
        {
            var values = new Dictionary<string, string>();
            using (var client = new TcpClient("127.0.0.1", InspectPort))
            using (var reader = new StreamReader(client.GetStream()))
            {
                var writer = new StreamWriter(client.GetStream()) { NewLine = "\n" };
                writer.WriteLine("status");
                writer.Flush();
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    if (!line.StartsWith("station ")) continue;
                    foreach (string pair in line.Substring(8).Split(' '))
                    {
                        int eq = pair.IndexOf('=');
                        if (eq > 0) values[pair.Substring(0, eq)] = pair.Substring(eq + 1);
                    }
                }
            }
            return values;
        }

        public void Dispose()
        {
            if (!process.HasExited) Stop();
            process.Dispose();
        }
    }
}
