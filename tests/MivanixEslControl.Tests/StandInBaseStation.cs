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
    /// Runs stubs/EbsStandIn on free 127.0.0.1 ports, which it keeps when stopped and started
    /// again, and reads back what it holds. Both test projects use this one file.
    /// </summary>
    public sealed class StandInBaseStation : IDisposable
    {
        public const string StationMac = "3889DC00000000AA";
        private readonly string options;
        private readonly int inspectPort = FreePort();
        private Process process;

        public int Port { get; } = FreePort();

        /// <param name="options">the stand-in's options ("--labels", "3889DC0001600001", ...); they
        /// override its station MAC StationMac and its poll of 1 s</param>
        public StandInBaseStation(params string[] options)
        {
            this.options = string.Join(" ", options);
            Start();
        }

        public void Start()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "EslServer.slnx"))) dir = Path.GetDirectoryName(dir);
            string exe = Path.Combine(dir, "stubs", "EbsStandIn", "bin", "Debug", "net48", "EbsStandIn.exe");
            // Stdin stays a pipe: the stand-in ends when it closes, also if this process dies.
            Process started = process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {Port} --inspect {inspectPort} --poll 1 --mac {StationMac} {options}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            string line;
            while ((line = started.StandardOutput.ReadLine()) != null && !line.Contains("inspect ")) { }
            new Thread(() => started.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        /// <summary>One inspect request ("status", "image MAC ID", "firmware", "input MAC HEX"), answered as text.</summary>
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

        /// <summary>The status record of a kind ("label", "periph", "image") for a label, holding a text.</summary>
        public string Line(string kind, string mac, string contains = "")
        {
            return Inspect().Split('\n').FirstOrDefault(l => l.StartsWith(kind + " mac=" + mac + " ") && l.Contains(contains));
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

        public static void WaitFor(Func<bool> condition, string what)
        {
            if (!WaitFor(condition)) throw new TimeoutException("waited in vain for " + what);
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.StandardInput.Close();
                if (!process.WaitForExit(5000)) process.Kill();
            }
            process.Dispose();
        }
    }
}
