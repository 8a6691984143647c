using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// Runs stubs/EbsStandIn on free 127.0.0.1 ports and reads back what it holds.
    /// </summary>
    public sealed class StandInBaseStation : IDisposable
    {
        public const string StationMac = "3889DC00000000AA";
        private readonly Process process;
        private readonly int inspectPort;

        public int Port { get; }

        public StandInBaseStation(params string[] labels)
        {
            Port = FreePort();
            inspectPort = FreePort();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "EslServer.slnx"))) dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "EbsStandIn", "bin", "Debug", "net48", "EbsStandIn.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {Port} --inspect {inspectPort} --poll 1 --mac {StationMac}" +
                (labels.Length > 0 ? " --labels " + string.Join(",", labels) : ""))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("inspect ")) { }
            new Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        /// <summary>One inspect request ("status", "image MAC ID", "firmware"), answered as text.</summary>
        public string Inspect(string request = "status")
        {
            using (var client = new TcpClient("127.0.0.1", inspectPort))
            using (var stream = client.GetStream())
            {
                var writer = new StreamWriter(stream) { AutoFlush = true };
                writer.WriteLine(request);
                return new StreamReader(stream).ReadToEnd();
            }
        }

        /// <summary>The value of key in the first status record that starts with prefix (e.g. "label mac=...").</summary>
        public string Value(string prefix, string key)
        {
            string record = Inspect().Split('\n').FirstOrDefault(l => l.StartsWith(prefix));
            return record?.Split(' ').Select(f => f.Split(new[] { '=' }, 2)).FirstOrDefault(kv => kv[0] == key)?[1];
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > until) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(5000)) process.Kill();
        }
    }
}
