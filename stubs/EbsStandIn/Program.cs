// Stand-in for a radio base station and its labels, for tests and tries on this machine; not the
// real device.
//
// It plays one EBS radio base station (TCP, 127.0.0.1 only) and the labels given on the command
// line, using the exchange that MivanixEslControl (EbsBaseStation.cs, RfEslLabel.cs) writes
// and reads. It is written from that code only and does not reference it. What it reports comes
// from what it was sent and what it holds: there are no recorded answers.
//
// Frame: [type][cmd][len][data][crcLo][crcHi]. Type 'B' is a base station command, 'E' a label
// command whose data starts with the 8-byte big-endian MAC (len counts it). The CRC16 covers all
// bytes before it: polynomial 0x8005, initial 0, MSB first, no reflection, no final xor.
//
// Usage:
//   mono EbsStandIn.exe --port 16002 --labels 3889DC0000010056,3889DC0000020041:R
//     [--mac 3889DC00000000AA] [--version IBMV0064] [--channel 15] [--pan 1234] [--lan 0001]
//     [--name EbsStandIn] [--poll 5] [--lqi 200] [--inspect 16003] [--ignore-stdin]
//   --pan/--lan are hex. A label MAC is 16 hex digits with an accepted prefix (3889DC, 00124B,
//   001AB6 or 00126A0000) and a variant: an EslVariant code where the library's
//   EslVariantByAddress reads it (bits 20-27 after 3889DC, e.g. 3889DC0001600001 = 0x16 EE290,
//   3889DC0003600001 = EE290R; bits 32-39 after 00124B), or else a variant letter in the last
//   byte (3889DC0000010056: 0x56 'V' = EE29x; 'A' = EE214, 'T' = EE15x ...). An optional suffix
//   sets the colour bits of the INFO variant byte: :B black (0x40), :R red (0x60), :Y red+yellow
//   (0xC0), :N red+NFC (0x80), :P black+power (0x00); by default they follow the code's colour
//   bits, black for a letter.
//   It exits on SIGTERM, SIGINT, or end of stdin when stdin is a pipe, socket or terminal (not
//   watched for /dev/null, a file or no stdin, nor with --ignore-stdin).
//
// Labels: once the library has asked for the PAN id on a connection (or for REPORT_ALL_ESLS),
// each active label sends ASSOCIATE [01 ch panHi panLo] and an INFO report, then POLL [lqi]
// every poll interval (INFO tag 04, which the library can set).
//
// Inspect (--inspect PORT): connect, send one line, read until the server closes.
//   "status" (or no line within 1 s): key=value records, one per line, last line "end":
//     station mac= version= channel= pan= lan= name= min= max= dynpoll= radio= heap_free=
//             connected= configured= connections= crc_errors=
//     commands <NAME>=<count> ...                 (base station commands received)
//     firmware name= blocks= bytes= sha256= executed=
//     rftest data= active=   reactivate data= active=   scan data=
//     label mac= letter= type= state= image_id= refreshes= boot= rev= lqi= poll= lan= reset= fw=
//           info=<tag>:<hex>,...                  (the settings it holds, INFO tags)
//     image mac= id= x= y= w= h= fmt= packets= bytes= complete= sha256= verify=
//     periph mac= cmd= data=                      (last LED/sound/NFC/input... command kept)
//     nfc mac= bytes= hex=
//     (pan, lan, info values and data are hex; image ids and counts decimal)
//   "input <MAC> <hex>" -> the label sends INPUT_EVENT with those bytes (a button press or NFC
//     read on the label), answered "sent" or "none".
//   "image <MAC> <id>" -> the image's bytes in hex (payload after the packet headers, in
//     sequence order; id decimal, 0x80 masks as 128+); "firmware" -> the firmware bytes in hex.
// Every event is also logged on stdout, one line each.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace EbsStandIn
{
    class ImageBuf
    {
        public readonly SortedDictionary<int, byte[]> Packets = new SortedDictionary<int, byte[]>();
        public bool Complete;
        public byte[] VerifyData = new byte[0];

        static int U16(byte[] d, int o) => (d[o] << 8) | d[o + 1];

        // Packet 0 is [id][seq][x][y][w][h][fmt] (12 bytes); file formats 3, 4, 5 add a 4-byte
        // size and a 13-byte name. Other packets are [id][seq] (3 bytes).
        static int HeaderSize(int seq, byte[] p) =>
            seq != 0 ? 3 : (p.Length > 11 && p[11] >= 3 && p[11] <= 5 ? 29 : 12);

        public byte[] Bytes()
        {
            var ms = new MemoryStream();
            foreach (var kv in Packets)
            {
                int h = Math.Min(HeaderSize(kv.Key, kv.Value), kv.Value.Length);
                ms.Write(kv.Value, h, kv.Value.Length - h);
            }
            return ms.ToArray();
        }

        public string Header()
        {
            if (!Packets.TryGetValue(0, out var p) || p.Length < 12) return "x=- y=- w=- h=- fmt=-";
            return $"x={U16(p, 3)} y={U16(p, 5)} w={U16(p, 7)} h={U16(p, 9)} fmt={p[11]}";
        }
    }

    class Label
    {
        public ulong Mac;
        public byte TypeBits = 0x40;
        public bool Associated, Deactivated;
        public string Away;                          // "ch/pan" when moved to another station
        public DateTime AssocAt = DateTime.MaxValue, NextPoll, FirmwareDoneAt = DateTime.MaxValue;
        public byte Lqi, ImageId;
        public ushort Rev = 150, Boot = 1;
        public int Refreshes, LastReset = -1;
        public string Fw = "-";
        public SortedDictionary<byte, byte[]> Settings;
        public readonly Dictionary<byte, ImageBuf> Images = new Dictionary<byte, ImageBuf>();
        public readonly SortedDictionary<byte, byte[]> Periph = new SortedDictionary<byte, byte[]>();
        public byte[] Nfc = new byte[0];
        public byte[] Sync; public DateTime SyncAt;
        public byte[] LanId;                         // INFO tag 0x13, once the library set it
        public byte? WhiteListCount;                 // INFO tag 0x14
        public byte Letter;                          // variant letter, (model & 0x1F) | 0x40
        public string State => Deactivated ? "deactivated" : Away != null ? "away:" + Away : Associated ? "associated" : "idle";
    }

    static class Program
    {
        static readonly object Gate = new object();
        const int Heap = 65536;

        // station state
        static byte[] StMac;
        static string Version = "IBMV0064", Name = "EbsStandIn";
        static byte Channel = 15, DynPoll = 1, Radio = 0;
        static ushort Pan = 0x1234, Lan = 0x0001, MinLoad = 0, MaxLoad = 500;
        static int PollDefault = 5;
        static byte LqiDefault = 200;
        static readonly List<byte[]> Firmware = new List<byte[]>();
        static int FwLastSeq = -1;
        static bool FwExecuted;
        static byte[] RfTest = new byte[0], React = new byte[0], Scan = new byte[0];
        static DateTime RfUntil = DateTime.MinValue, ReactUntil = DateTime.MinValue;
        static int CrcErrors, Connections;
        static readonly SortedDictionary<string, int> Counts = new SortedDictionary<string, int>();
        static readonly List<Label> Labels = new List<Label>();

        // connection state
        static TcpListener Listener, InspectListener;
        static TcpClient Client;
        static NetworkStream Stream;
        static bool Configured, Exiting;
        static DateTime DropAt = DateTime.MaxValue;

        static readonly Dictionary<int, string> BNames = new Dictionary<int, string> {
            {0x00,"BOOT_EVENT"},{0x01,"RS232_SETUP"},{0x02,"RESET"},{0x03,"VERSION"},{0x04,"RF_CHANNEL"},
            {0x05,"PAN_ID"},{0x06,"LOCAL_NAME"},{0x07,"MAC_ADDRESS"},{0x08,"PURGE"},{0x09,"ENERGY_SCAN"},
            {0x0A,"SOFTWARE_DATA"},{0x0B,"SOFTWARE_EXECUTE"},{0x0C,"ACTIVATE"},{0x0D,"RF_TEST"},
            {0x0E,"MEMORY_STATS"},{0x0F,"MIN_MAX_ESL_COUNT"},{0x10,"ACKNOWLEDGED"},{0x20,"REPORT_ALL_ESLS"},
            {0x21,"LAN_ID"},{0x22,"ENABLE_ENCRYPTION"},{0x23,"DYNAMIC_POLL_INT_CMD"},{0x24,"PING"},
            {0x25,"SELECT_RADIO_CMD"}};
        static readonly Dictionary<int, string> ENames = new Dictionary<int, string> {
            {0x00,"POLL"},{0x01,"ASSOCIATE"},{0x02,"INFO"},{0x03,"RESET"},{0x04,"ACTIVE_POLL_INTERVAL"},
            {0x05,"INPUT_EVENT"},{0x07,"IMAGE_UPDATE_REQ"},{0x08,"IMAGE_DATA"},{0x09,"IMAGE_CLEAR"},
            {0x0A,"IMAGE_REFRESH"},{0x0B,"LED_CONTROL_CMD"},{0x0D,"FIRMWARE_UPDATE_REQ_OLD"},
            {0x0F,"FIRMWARE_UPDATE_DONE"},{0x13,"RF_TEST"},{0x14,"ERROR_REPORT"},{0x15,"STORE_IMAGE"},
            {0x16,"VERIFY_IMAGE"},{0x17,"VERIFY_N_REFRESH"},{0x19,"ADDR_CHANGE"},{0x1A,"REACTIVATE_EVENT"},
            {0x1B,"SOUND_CONTROL_CMD"},{0x1C,"VIBRATE_CONTROL_CMD"},{0x20,"PURGE_CMD"},
            {0x21,"FIRMWARE_UPDATE_REQ"},{0x24,"MIDI_SOUND_CMD"},{0x25,"SYNC_REQUEST_CMD"},
            {0x27,"NFC_WRITE_CMD"},{0x28,"NFC_SETTINGS_CMD"}};
        // INFO tags a label takes as settings, with their value sizes (RfEslLabel.ApplySettings).
        static readonly Dictionary<byte, int> SettingSize = new Dictionary<byte, int> {
            {0x03,2},{0x04,2},{0x05,1},{0x08,2},{0x0A,1},{0x0B,2},{0x0C,1},{0x0D,1},{0x0F,4},{0x17,1}};

        static string BName(int c) => BNames.TryGetValue(c, out var n) ? n : "B_" + c.ToString("X2");
        static string EName(int c) => ENames.TryGetValue(c, out var n) ? n : "E_" + c.ToString("X2");
        static string Hex(byte[] b) => b == null ? "" : BitConverter.ToString(b).Replace("-", "");
        static string Sha(byte[] b) { using (var s = SHA256.Create()) return Hex(s.ComputeHash(b)).ToLowerInvariant(); }
        static byte[] U16(int v) => new[] { (byte)(v >> 8), (byte)v };
        static byte[] U32(long v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static byte[] Be64(ulong v) => U32((long)(v >> 32)).Concat(U32((long)(v & 0xFFFFFFFF))).ToArray();
        static int ToU16(byte[] d, int o) => (d[o] << 8) | d[o + 1];
        static void Log(string s) => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + s);

        static ushort Crc16(byte[] b, int n)
        {
            int crc = 0;
            for (int i = 0; i < n; i++)
            {
                crc ^= b[i] << 8;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x8005) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return (ushort)crc;
        }

        static int Main(string[] args)
        {
            int port = 1002, inspect = 0;
            bool ignoreStdin = false;
            string labels = "", mac = "3889DC00000000AA";
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string v = i + 1 < args.Length ? args[i + 1] : null;
                    switch (args[i])
                    {
                        case "--port": port = int.Parse(v); i++; break;
                        case "--inspect": inspect = int.Parse(v); i++; break;
                        case "--labels": labels = v; i++; break;
                        case "--mac": mac = v; i++; break;
                        case "--version": Version = v; i++; break;
                        case "--channel": Channel = byte.Parse(v); i++; break;
                        case "--pan": Pan = ushort.Parse(v, NumberStyles.HexNumber); i++; break;
                        case "--lan": Lan = ushort.Parse(v, NumberStyles.HexNumber); i++; break;
                        case "--name": Name = v; i++; break;
                        case "--poll": PollDefault = int.Parse(v); i++; break;
                        case "--lqi": LqiDefault = byte.Parse(v); i++; break;
                        case "--ignore-stdin": ignoreStdin = true; break;
                        default: throw new ArgumentException("unknown option " + args[i]);
                    }
                }
                if (mac.Length != 16) throw new ArgumentException("--mac needs 16 hex digits");
                StMac = Be64(ulong.Parse(mac, NumberStyles.HexNumber));
                if (Channel < 11 || Channel > 26) throw new ArgumentException("--channel must be 11..26");
                foreach (string item in labels.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    Labels.Add(ParseLabel(item.Trim()));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("EbsStandIn: " + e.Message);
                return 2;
            }

            Listener = new TcpListener(IPAddress.Loopback, port);
            Listener.Start();
            Log($"listening 127.0.0.1:{port} mac={Hex(StMac)} version={Version} labels={Labels.Count}");
            if (inspect != 0)
            {
                InspectListener = new TcpListener(IPAddress.Loopback, inspect);
                InspectListener.Start();
                Log($"inspect 127.0.0.1:{inspect}");
                StartThread(InspectLoop);
            }
            WatchSignals();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; Exit("SIGINT"); };
            if (!ignoreStdin && StdinWorthWatching())
                StartThread(() => { while (Console.In.ReadLine() != null) { } Exit("stdin closed"); });
            StartThread(Ticker);
            AcceptLoop();
            return 0;
        }

        static Label ParseLabel(string item)
        {
            string[] parts = item.Split(':');
            if (parts[0].Length != 16) throw new ArgumentException("label MAC needs 16 hex digits: " + item);
            ulong m = ulong.Parse(parts[0], NumberStyles.HexNumber);
            bool ok = m >> 40 == 0x3889DC || m >> 40 == 0x124B || m >> 24 == 0x126A0000 || m >> 40 == 0x1AB6;
            if (!ok) throw new ArgumentException("label MAC prefix not accepted by the library: " + item);
            // The variant: first where the library's EslVariantByAddress reads an EslVariant code
            // (bits 20-27 for 3889DC, bits 32-39 for 00124B), else a letter in the last byte.
            int code = m >> 40 == 0x3889DC ? (int)(m >> 20) & 0xFF : m >> 40 == 0x124B ? (int)(m >> 32) & 0xFF : 0;
            var l = new Label { Mac = m, Lqi = LqiDefault, Settings = DefaultSettings() };
            if (Models.Contains(code & 0x1F))
            {
                l.Letter = (byte)((code & 0x1F) | 0x40);
                int colour = code & 0xE0; // EslVariant bits: 0x20 red, 0x40 yellow, 0x80 power
                l.TypeBits = (byte)(colour == 0x60 ? 0xC0 : colour == 0xA0 ? 0x20 : (colour & 0x60) != 0 ? 0x60 : colour == 0x80 ? 0x00 : 0x40);
            }
            else if ((byte)m >= 0x41 && (byte)m <= 0x5F)
                l.Letter = (byte)m;
            else
                throw new ArgumentException("label MAC carries no variant (EslVariant code in bits 20-27, or a letter 0x41..0x5F in the last byte): " + item);
            if (parts.Length > 1)
            {
                switch (parts[1].ToUpperInvariant())
                {
                    case "B": l.TypeBits = 0x40; break;
                    case "R": l.TypeBits = 0x60; break;
                    case "Y": l.TypeBits = 0xC0; break;
                    case "N": l.TypeBits = 0x80; break;
                    case "P": l.TypeBits = 0x00; break;
                    default: throw new ArgumentException("label type must be B, R, Y, N or P: " + item);
                }
            }
            return l;
        }

        // Model numbers (EslVariant & 0x1F) that EslVariant defines.
        static readonly int[] Models = { 0x01, 0x02, 0x04, 0x05, 0x06, 0x08, 0x09, 0x0B, 0x0C, 0x0D, 0x0E, 0x10, 0x11, 0x12, 0x13, 0x14, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1E };

        static SortedDictionary<byte, byte[]> DefaultSettings() => new SortedDictionary<byte, byte[]> {
            {0x03, U16(30)}, {0x04, U16(PollDefault)}, {0x05, new byte[] {3}}, {0x08, U16(10)},
            {0x0A, new byte[] {21}}, {0x0B, U16(0xFFFF)}, {0x0C, new byte[] {0}}, {0x17, new byte[] {0}} };

        static void StartThread(ThreadStart f) => new Thread(f) { IsBackground = true }.Start();

        [DllImport("libc", SetLastError = true)]
        static extern int readlink(string path, byte[] buf, int size);

        // Stdin is watched only when it is a pipe, socket or terminal. /dev/null, a file, or no
        // stdin at all (Mono then puts one of its own files on fd 0) says nothing about whoever
        // started this.
        static bool StdinWorthWatching()
        {
            try
            {
                var buf = new byte[256];
                int n = readlink("/proc/self/fd/0", buf, buf.Length);
                string target = n > 0 ? Encoding.ASCII.GetString(buf, 0, n) : "";
                return new[] { "pipe:", "socket:", "/dev/pts/", "/dev/tty" }.Any(target.StartsWith);
            }
            catch { return true; }
        }

        // Mono ends the process on SIGTERM without running managed code; Mono.Posix (part of
        // mono-complete) gives a handle that is set on the signal. Loaded by name so the build
        // needs no reference to it.
        static void WatchSignals()
        {
            try
            {
                var asm = Assembly.Load("Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                var signum = asm.GetType("Mono.Unix.Native.Signum");
                var sig = (WaitHandle)Activator.CreateInstance(asm.GetType("Mono.Unix.UnixSignal"), Enum.Parse(signum, "SIGTERM"));
                StartThread(() => { sig.WaitOne(); Exit("SIGTERM"); });
            }
            catch (Exception e) { Log("no SIGTERM handler: " + e.Message); }
        }

        static void Exit(string why)
        {
            lock (Gate)
            {
                Exiting = true;
                Log("exit: " + why);
                try { InspectListener?.Stop(); } catch { }
                try { Listener?.Stop(); } catch { }
                try { Client?.Close(); } catch { }
                Console.Out.Flush();
                Environment.Exit(0);
            }
        }

        // ---------------------------------------------------------------- connection

        static void AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = Listener.AcceptTcpClient(); }
                catch (Exception e) { if (!Exiting) Log("accept: " + e.Message); Thread.Sleep(100); continue; }
                c.NoDelay = true;
                c.SendTimeout = 2000;
                lock (Gate)
                {
                    if (Client != null) CloseSession("replaced by a new connection");
                    Client = c;
                    Stream = c.GetStream();
                    Configured = false;
                    DropAt = DateTime.MaxValue;
                    Connections++;
                    Log($"connected from {c.Client.RemoteEndPoint}");
                }
                StartThread(() => ReadLoop(c));
            }
        }

        static void CloseSession(string why)
        {
            Log("disconnect: " + why);
            try { Client?.Close(); } catch { }
            Client = null;
            Stream = null;
            Configured = false;
            DropAt = DateTime.MaxValue;
            foreach (var l in Labels) { l.Associated = false; l.AssocAt = DateTime.MaxValue; }
        }

        static void ReadExact(NetworkStream s, byte[] b, int off, int n)
        {
            while (n > 0)
            {
                int r = s.Read(b, off, n);
                if (r <= 0) throw new IOException("connection closed");
                off += r; n -= r;
            }
        }

        static void ReadLoop(TcpClient c)
        {
            var buf = new byte[3 + 255 + 2];
            try
            {
                var s = c.GetStream();
                while (true)
                {
                    ReadExact(s, buf, 0, 1);
                    if (buf[0] != 'B' && buf[0] != 'E')
                    {
                        Log($"rx skipped byte {buf[0]:X2}");
                        continue;
                    }
                    ReadExact(s, buf, 1, 2);
                    int len = buf[2];
                    ReadExact(s, buf, 3, len + 2);
                    ushort crc = Crc16(buf, 3 + len);
                    bool crcOk = buf[3 + len] == (byte)crc && buf[4 + len] == (byte)(crc >> 8);
                    var data = new byte[len];
                    Array.Copy(buf, 3, data, 0, len);
                    lock (Gate)
                    {
                        if (Client != c) return;
                        if (!crcOk)
                        {
                            CrcErrors++;
                            Log($"rx CRC mismatch (got {buf[3 + len]:X2}{buf[4 + len]:X2}, computed {(byte)crc:X2}{(byte)(crc >> 8):X2}); handled anyway");
                        }
                        if (buf[0] == 'B') HandleStation(buf[1], data);
                        else if (len >= 8) HandleLabel(buf[1], data);
                        else Log($"rx E frame too short ({len})");
                    }
                }
            }
            catch (Exception e)
            {
                lock (Gate) { if (Client == c) CloseSession(e.Message); }
            }
        }

        static void Send(byte type, byte cmd, byte[] data)
        {
            if (Stream == null) return;
            var f = new byte[data.Length + 5];
            f[0] = type; f[1] = cmd; f[2] = (byte)data.Length;
            Array.Copy(data, 0, f, 3, data.Length);
            ushort crc = Crc16(f, f.Length - 2);
            f[f.Length - 2] = (byte)crc;
            f[f.Length - 1] = (byte)(crc >> 8);
            try { Stream.Write(f, 0, f.Length); }
            catch (Exception e) { CloseSession("write: " + e.Message); }
        }

        static void SendB(byte cmd, byte[] data)
        {
            Log($"tx B {BName(cmd)} {Hex(data)}");
            Send((byte)'B', cmd, data);
        }

        static void SendE(Label l, byte cmd, byte[] data)
        {
            Log($"tx E {EName(cmd)} {l.Mac:X16} {Hex(data)}");
            Send((byte)'E', cmd, Be64(l.Mac).Concat(data).ToArray());
        }

        // ---------------------------------------------------------------- base station

        static int AssociatedCount => Labels.Count(l => l.Associated);
        // Free memory: the heap less the image bytes held for labels and not yet verified.
        static int HeapFree => Math.Max(0, Heap - Labels.Sum(l => l.Images.Values.Where(i => !i.Complete).Sum(i => i.Packets.Values.Sum(p => p.Length))));

        // Name of the firmware held: 8 ASCII bytes at offset 0x90 of the upload (or 0), starting
        // with 'I' and then three capitals, where the library's hex reader finds it.
        static string FirmwareName()
        {
            var all = Firmware.SelectMany(b => b).ToArray();
            foreach (int off in new[] { 0x90, 0 })
            {
                if (all.Length < off + 8 || all[off] != 'I') continue;
                if (Enumerable.Range(off, 4).All(i => all[i] >= 0x41 && all[i] <= 0x5A))
                    return Encoding.ASCII.GetString(all, off, 8);
            }
            return null;
        }

        static void Configure(string why)
        {
            if (Configured) return;
            Configured = true;
            Log("configured (" + why + "): labels start");
            DateTime t = DateTime.UtcNow;
            foreach (var l in Labels.Where(l => l.Away == $"{Channel}/{Pan:X4}"))
                l.Away = null; // moved to what this station now is
            foreach (var l in Labels)
                if (!l.Associated && !l.Deactivated && l.Away == null) { l.AssocAt = t; t = t.AddMilliseconds(150); }
        }

        static void HandleStation(byte cmd, byte[] d)
        {
            string name = BName(cmd);
            Log($"rx B {name} {Hex(d)}");
            Counts[name] = Counts.TryGetValue(name, out int n) ? n + 1 : 1;
            switch (cmd)
            {
                case 0x03: // VERSION; [2] asks for the name of the loaded label firmware
                    if (d.Length >= 1 && d[0] == 2)
                        SendB(cmd, new byte[] { 2 }.Concat(Encoding.ASCII.GetBytes(FirmwareName() ?? "")).ToArray());
                    else
                        SendB(cmd, Encoding.ASCII.GetBytes(Version));
                    break;
                case 0x04: // RF_CHANNEL; empty = query
                    if (d.Length == 1 && d[0] >= 11 && d[0] <= 26) Channel = d[0];
                    SendB(cmd, new[] { Channel });
                    break;
                case 0x05: // PAN_ID
                    if (d.Length == 2 && ToU16(d, 0) != 0xFFFF) Pan = (ushort)ToU16(d, 0);
                    SendB(cmd, U16(Pan));
                    Configure("PAN_ID asked");
                    break;
                case 0x21: // LAN_ID
                    if (d.Length == 2 && ToU16(d, 0) != 0xFFFF) Lan = (ushort)ToU16(d, 0);
                    SendB(cmd, U16(Lan));
                    break;
                case 0x06: // LOCAL_NAME
                    if (d.Length > 0) Name = Encoding.GetEncoding(28591).GetString(d);
                    SendB(cmd, Encoding.GetEncoding(28591).GetBytes(Name));
                    break;
                case 0x07: // MAC_ADDRESS
                    if (d.Length == 8) StMac = d;
                    SendB(cmd, StMac);
                    break;
                case 0x08: // PURGE; 8 bytes = one label (old firmware), none = all
                    foreach (var l in Labels.Where(l => d.Length != 8 || l.Mac == MacOf(d, 0)))
                    { l.Sync = null; l.FirmwareDoneAt = DateTime.MaxValue; }
                    SendB(cmd, new byte[0]);
                    break;
                case 0x09: // ENERGY_SCAN [0] or [0][start][end]; reply [ch][energy] per channel
                    {
                        Scan = d;
                        int start = d.Length >= 3 ? Math.Max(11, (int)d[1]) : 11, end = d.Length >= 3 ? Math.Min(26, (int)d[2]) : 26;
                        var r = new List<byte>();
                        for (int ch = start; ch <= end; ch++)
                        {
                            r.Add((byte)ch);
                            r.Add((byte)Math.Min(255, 8 + (ch == Channel ? 16 * AssociatedCount : 0)));
                        }
                        SendB(cmd, r.ToArray());
                        break;
                    }
                case 0x0A: // SOFTWARE_DATA [seq][100 bytes]; seq 0 starts a new upload, a repeat replaces
                    if (d.Length >= 1)
                    {
                        var block = d.Skip(1).ToArray();
                        if (d[0] == 0 && FwLastSeq != 0) { Firmware.Clear(); FwExecuted = false; }
                        if (d[0] == FwLastSeq && Firmware.Count > 0) Firmware[Firmware.Count - 1] = block;
                        else Firmware.Add(block);
                        FwLastSeq = d[0];
                        SendB(cmd, new[] { d[0] });
                    }
                    else SendB(cmd, new byte[0]);
                    break;
                case 0x0B: // SOFTWARE_EXECUTE: a station image (IBM/IBU) becomes the version, then reboot
                    {
                        SendB(cmd, new byte[0]);
                        string fw = FirmwareName();
                        if (fw != null && (fw.StartsWith("IBM") || fw.StartsWith("IBU")))
                        {
                            Version = fw;
                            FwExecuted = true;
                            DropAt = DateTime.UtcNow.AddMilliseconds(500);
                            Log("firmware executed, version now " + Version + "; rebooting");
                        }
                        break;
                    }
                case 0x0C: // ACTIVATE [time] or [time][letter][lan][start LE8][end LE8]; reply [time]
                    {
                        React = d;
                        int time = d.Length > 0 ? d[0] : 0;
                        ReactUntil = time == 0 ? DateTime.MinValue : DateTime.UtcNow.AddMinutes(time);
                        SendB(cmd, new[] { (byte)time });
                        if (time == 0) break;
                        foreach (var l in Labels.Where(l => l.Deactivated).ToList())
                        {
                            if (d.Length >= 20)
                            {
                                ulong start = MacOfRev(d, 4), end = MacOfRev(d, 12);
                                if (l.Letter != d[1] || ToU16(d, 2) != Lan || l.Mac < start || l.Mac > end) continue;
                            }
                            l.Deactivated = false;
                            l.Associated = false;
                            if (Configured) SendE(l, 0x1A, new byte[0]);
                            l.AssocAt = DateTime.UtcNow.AddSeconds(1);
                        }
                        break;
                    }
                case 0x0D: // RF_TEST [ch][time][mode](+on/off): labels are off the air for time s
                    {
                        RfTest = d;
                        int secs = d.Length >= 3 ? ToU16(d, 1) : 0;
                        bool off = d.Length >= 4 && d[3] == 6;
                        RfUntil = off ? DateTime.MinValue : DateTime.UtcNow.AddSeconds(secs);
                        SendB(cmd, d.Length > 0 ? d : new byte[] { 0 });
                        foreach (var l in Labels)
                            if (!l.Deactivated && l.Away == null)
                            { l.Associated = false; l.AssocAt = (off ? DateTime.UtcNow : RfUntil).AddSeconds(1); }
                        break;
                    }
                case 0x0E: // MEMORY_STATS: free bytes, BE32
                    SendB(cmd, U32(HeapFree));
                    break;
                case 0x0F: // MIN_MAX_ESL_COUNT; reply [min][max][labels associated], BE16 each
                    if (d.Length >= 4) { MinLoad = (ushort)ToU16(d, 0); MaxLoad = (ushort)ToU16(d, 2); }
                    SendB(cmd, U16(MinLoad).Concat(U16(MaxLoad)).Concat(U16(AssociatedCount)).ToArray());
                    break;
                case 0x20: // REPORT_ALL_ESLS: count, then each label reports
                    SendB(cmd, U16(Labels.Count(l => !l.Deactivated && l.Away == null)));
                    if (Configured)
                        foreach (var l in Labels.Where(l => l.Associated)) SendE(l, 0x02, InfoReport(l));
                    Configure("REPORT_ALL_ESLS asked");
                    break;
                case 0x23: // DYNAMIC_POLL_INT_CMD
                    if (d.Length >= 1) DynPoll = (byte)(d[0] == 1 ? 1 : 0);
                    SendB(cmd, new[] { DynPoll });
                    break;
                case 0x25: // SELECT_RADIO_CMD
                    if (d.Length >= 1) Radio = (byte)(d[0] == 1 ? 1 : 0);
                    SendB(cmd, new[] { Radio });
                    break;
                case 0x02: // RESET: answer, then drop the link; the library reconnects
                    SendB(cmd, new byte[0]);
                    DropAt = DateTime.UtcNow.AddMilliseconds(300);
                    break;
                case 0x01: case 0x22: case 0x24: // RS232_SETUP, ENABLE_ENCRYPTION, PING
                    SendB(cmd, new byte[0]);
                    break;
                default:
                    SendB(0x10, new byte[0]); // ACKNOWLEDGED
                    break;
            }
        }

        static ulong MacOf(byte[] d, int o) { ulong m = 0; for (int i = 0; i < 8; i++) m = (m << 8) | d[o + i]; return m; }
        static ulong MacOfRev(byte[] d, int o) { ulong m = 0; for (int i = 7; i >= 0; i--) m = (m << 8) | d[o + i]; return m; }

        // ---------------------------------------------------------------- labels

        static int PollSeconds(Label l) => Math.Max(1, l.Settings.TryGetValue(0x04, out var v) ? ToU16(v, 0) : PollDefault);

        // INFO TLVs in tag order, sizes as RfEslLabel reads them.
        static byte[] InfoReport(Label l)
        {
            var t = new SortedDictionary<byte, byte[]>(l.Settings);
            t[0x00] = new[] { (byte)((l.Letter & 0x1F) | l.TypeBits) };
            t[0x01] = U16(l.Rev);
            t[0x02] = U16(300);                 // 3.00 V
            t[0x06] = new[] { l.Lqi };
            t[0x07] = new[] { l.ImageId };
            t[0x09] = U16(l.Boot);
            if (l.LanId != null) t[0x13] = l.LanId;
            if (l.WhiteListCount != null) t[0x14] = new[] { l.WhiteListCount.Value };
            return t.SelectMany(kv => new[] { kv.Key }.Concat(kv.Value)).ToArray();
        }

        static void Ticker()
        {
            while (true)
            {
                Thread.Sleep(100);
                lock (Gate)
                {
                    DateTime now = DateTime.UtcNow;
                    if (Client != null && now >= DropAt) CloseSession("reboot");
                    if (!Configured || now < RfUntil) continue;
                    foreach (var l in Labels)
                    {
                        if (l.Deactivated || l.Away != null) continue;
                        if (!l.Associated)
                        {
                            if (now < l.AssocAt) continue;
                            SendE(l, 0x01, new byte[] { 1, Channel, (byte)(Pan >> 8), (byte)Pan });
                            SendE(l, 0x02, InfoReport(l));
                            l.Associated = true;
                            l.AssocAt = DateTime.MaxValue;
                            l.NextPoll = now.AddSeconds(PollSeconds(l));
                        }
                        else if (now >= l.FirmwareDoneAt)
                        {
                            string fw = FirmwareName();
                            if (fw != null && ushort.TryParse(fw.Substring(4), out ushort rev)) l.Rev = rev;
                            l.Fw = fw ?? "-";
                            l.Boot++;
                            l.FirmwareDoneAt = DateTime.MaxValue;
                            SendE(l, 0x0F, new byte[0]);
                            Reassociate(l, 2);
                        }
                        else if (now >= l.NextPoll)
                        {
                            SendE(l, 0x00, new[] { l.Lqi });
                            if (l.Sync != null)
                            {
                                int tenths = (int)Math.Min(0xFFFF, (now - l.SyncAt).TotalMilliseconds / 100);
                                SendE(l, 0x25, new[] { l.Sync[0], l.Sync[1] }.Concat(U16(tenths)).ToArray());
                                l.Sync = null;
                            }
                            l.NextPoll = now.AddSeconds(PollSeconds(l));
                        }
                    }
                }
            }
        }

        static void Reassociate(Label l, int seconds)
        {
            l.Associated = false;
            l.AssocAt = DateTime.UtcNow.AddSeconds(seconds);
        }

        static void HandleLabel(byte cmd, byte[] frame)
        {
            ulong mac = MacOf(frame, 0);
            byte[] d = frame.Skip(8).ToArray();
            string name = EName(cmd);
            Log($"rx E {name} {mac:X16} {Hex(d)}");
            var l = Labels.FirstOrDefault(x => x.Mac == mac);
            if (l == null) { Log("  no such label"); return; }
            if (cmd == 0x20) { l.Sync = null; SendE(l, 0x20, new byte[0]); return; } // PURGE_CMD: nothing queued here; acknowledge
            if (l.Deactivated || l.Away != null) { Log("  label not listening (" + l.State + ")"); return; }
            switch (cmd)
            {
                case 0x02: // INFO: empty = request; otherwise settings to keep
                    for (int p = 0; p < d.Length;)
                    {
                        byte tag = d[p];
                        if (!SettingSize.TryGetValue(tag, out int size) || p + 1 + size > d.Length) break;
                        l.Settings[tag] = d.Skip(p + 1).Take(size).ToArray();
                        if (tag == 0x0B) l.Settings.Remove(0x0F);
                        if (tag == 0x0F) l.Settings.Remove(0x0B);
                        p += 1 + size;
                    }
                    if (d.Length > 0) l.NextPoll = DateTime.UtcNow.AddSeconds(PollSeconds(l));
                    SendE(l, 0x02, InfoReport(l));
                    break;
                case 0x03: // RESET [type]: 0 soft, 1 settings, 2 default image, 3 factory, 4 deactivate
                    {
                        int type = d.Length > 0 ? d[0] : 0;
                        l.LastReset = type;
                        SendE(l, 0x03, new[] { (byte)type });
                        if (type >= 1 && type <= 3) l.Settings = DefaultSettings();
                        if (type == 2 || type == 3) l.ImageId = 0;
                        if (type == 3) { l.Images.Clear(); l.Periph.Clear(); l.Nfc = new byte[0]; l.LanId = null; l.WhiteListCount = null; }
                        l.Sync = null;
                        l.FirmwareDoneAt = DateTime.MaxValue;
                        if (type == 4) { l.Deactivated = true; l.Associated = false; break; }
                        l.Boot++;
                        Reassociate(l, 2);
                        break;
                    }
                case 0x07: // IMAGE_UPDATE_REQ [packets BE32][0]: reply [shortage BE32][free packets BE32]
                    {
                        long want = d.Length >= 4 ? ((long)ToU16(d, 0) << 16) | (uint)ToU16(d, 2) : 0;
                        long free = Math.Min(32767, HeapFree / 100);
                        SendE(l, 0x07, U32(Math.Max(0, want + 2 - free)).Concat(U32(free)).ToArray());
                        break;
                    }
                case 0x08: // IMAGE_DATA [id][seq BE16]...: kept per id and sequence; no reply
                    if (d.Length >= 3)
                    {
                        int seq = ToU16(d, 1);
                        if (!l.Images.TryGetValue(d[0], out var img) || (img.Complete && seq == 0))
                            l.Images[d[0]] = img = new ImageBuf();
                        img.Packets[seq] = d;
                    }
                    break;
                case 0x16: // VERIFY_IMAGE [id][count BE16](LED...)
                case 0x17: // VERIFY_N_REFRESH
                    {
                        if (d.Length < 3) break;
                        byte id = d[0];
                        int count = ToU16(d, 1);
                        l.Images.TryGetValue(id, out var img);
                        var missing = Enumerable.Range(0, count).Where(s => img == null || !img.Packets.ContainsKey(s)).Take(100).ToList();
                        if (missing.Count > 0)
                        {   // IMAGE_MISSING_FRAME_ERROR [4][id][seq BE16]...
                            SendE(l, 0x14, new byte[] { 4, id }.Concat(missing.SelectMany(s => U16(s))).ToArray());
                            break;
                        }
                        if (img == null) { l.Images[id] = img = new ImageBuf(); }
                        img.Complete = true;
                        img.VerifyData = d;
                        if ((id & 0x80) == 0) l.ImageId = id;
                        if (cmd == 0x17) l.Refreshes++;
                        SendE(l, cmd, new[] { id });
                        break;
                    }
                case 0x0A: // IMAGE_REFRESH [id][options]: id 0 = the image it shows
                    {
                        byte id = d.Length > 0 ? d[0] : (byte)0;
                        if (id != 0) l.ImageId = (byte)(id & 0x7F);
                        l.Refreshes++;
                        l.Periph[cmd] = d;
                        SendE(l, 0x0A, new[] { id != 0 ? id : l.ImageId });
                        break;
                    }
                case 0x09: // IMAGE_CLEAR [id][colour][x][y][w][h]
                case 0x15: // STORE_IMAGE [id][slot]
                    l.Periph[cmd] = d;
                    SendE(l, cmd, d);
                    break;
                case 0x0B: case 0x1B: case 0x1C: case 0x24: case 0x28: // LED, sound, vibrate, MIDI, NFC settings: [id]...
                    l.Periph[cmd] = d;
                    if (d.Length > 0) SendE(l, cmd, new[] { d[0] });
                    break;
                case 0x27: // NFC_WRITE_CMD [id][block][bytes]: written at block * 16
                    if (d.Length >= 2)
                    {
                        int off = d[1] * 16, n = d.Length - 2;
                        if (l.Nfc.Length < off + n) { var m = l.Nfc; Array.Resize(ref m, off + n); l.Nfc = m; }
                        Array.Copy(d, 2, l.Nfc, off, n);
                        l.Periph[cmd] = d;
                        SendE(l, cmd, new[] { d[0] });
                    }
                    break;
                case 0x05: // INPUT_EVENT answer from the server: kept, no reply
                    l.Periph[cmd] = d;
                    break;
                case 0x0D: case 0x21: // FIRMWARE_UPDATE_REQ(_OLD): load the station's label firmware
                    if (FirmwareName() == null)
                    {
                        SendE(l, 0x14, new byte[] { 1 }); // SOFTWARE_UPDATE_ERROR
                        break;
                    }
                    SendE(l, cmd, new byte[0]);
                    l.FirmwareDoneAt = DateTime.UtcNow.AddSeconds(3);
                    break;
                case 0x13: // RF_TEST [ch][time BE16][mode](+on/off): echo plus the label's lqi
                    l.Periph[cmd] = d;
                    SendE(l, 0x13, d.Concat(new[] { l.Lqi }).ToArray());
                    break;
                case 0x19: // ADDR_CHANGE [new MAC, LE]: echo, then come back under the new MAC
                    if (d.Length == 8)
                    {
                        SendE(l, 0x19, d);
                        l.Mac = MacOfRev(d, 0);
                        Reassociate(l, 2);
                    }
                    break;
                case 0x01: // ASSOCIATE from the server
                    if (d.Length == 0) break;
                    if (d[0] == 0x00 && d.Length >= 4) // move to [ch][pan](lan)
                    {
                        SendE(l, 0x01, new byte[] { 0x02 });
                        if (d.Length >= 6) l.LanId = d.Skip(4).Take(2).ToArray();
                        if (d[1] == Channel && ToU16(d, 2) == Pan) Reassociate(l, 2);
                        else { l.Associated = false; l.Away = $"{d[1]}/{ToU16(d, 2):X4}"; }
                    }
                    else if (d[0] == 0x01) // disassociate (n scans): it finds this station again
                    {
                        SendE(l, 0x01, new byte[] { 0x02 });
                        Reassociate(l, PollSeconds(l));
                    }
                    else if (d[0] == 0x02 && d.Length >= 3) l.LanId = d.Skip(1).Take(2).ToArray();
                    else if (d[0] == 0x03 && d.Length >= 3)
                    {
                        l.LanId = d.Skip(1).Take(2).ToArray();
                        l.WhiteListCount = (byte)((d.Length - 3) / 3);
                        l.Periph[cmd] = d;
                    }
                    break;
                case 0x25: // SYNC_REQUEST_CMD [id][seq][time]: answered at the next poll
                    if (d.Length >= 2) { l.Sync = d; l.SyncAt = DateTime.UtcNow; }
                    break;
                default:
                    Log("  not handled");
                    break;
            }
        }

        // ---------------------------------------------------------------- inspect

        static void InspectLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = InspectListener.AcceptTcpClient(); } catch { return; }
                StartThread(() =>
                {
                    try
                    {
                        using (c)
                        {
                            var s = c.GetStream();
                            s.ReadTimeout = 1000;
                            string req = "";
                            var line = new StringBuilder();
                            try
                            {
                                int b;
                                while ((b = s.ReadByte()) >= 0 && b != '\n') line.Append((char)b);
                                req = line.ToString().Trim();
                            }
                            catch (IOException) { }
                            string text;
                            lock (Gate) text = Inspect(req);
                            var bytes = Encoding.ASCII.GetBytes(text);
                            s.Write(bytes, 0, bytes.Length);
                        }
                    }
                    catch (Exception e) { Log("inspect: " + e.Message); }
                });
            }
        }

        static string Inspect(string req)
        {
            string[] w = req.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 3 && w[0] == "input")
            {
                var l = Labels.FirstOrDefault(x => x.Mac.ToString("X16") == w[1].ToUpperInvariant());
                if (l == null || !l.Associated) return "none\n";
                SendE(l, 0x05, Enumerable.Range(0, w[2].Length / 2).Select(i => Convert.ToByte(w[2].Substring(i * 2, 2), 16)).ToArray());
                return "sent\n";
            }
            if (w.Length == 1 && w[0] == "firmware")
                return Hex(Firmware.SelectMany(b => b).ToArray()) + "\n";
            if (w.Length == 3 && w[0] == "image")
            {
                var l = Labels.FirstOrDefault(x => x.Mac.ToString("X16") == w[1].ToUpperInvariant());
                if (l == null || !byte.TryParse(w[2], out byte id) || !l.Images.TryGetValue(id, out var img)) return "none\n";
                return Hex(img.Bytes()) + "\n";
            }
            var sb = new StringBuilder();
            sb.Append($"station mac={Hex(StMac)} version={Version} channel={Channel} pan={Pan:X4} lan={Lan:X4} name={Name.Replace(' ', '_')} " +
                      $"min={MinLoad} max={MaxLoad} dynpoll={DynPoll} radio={Radio} heap_free={HeapFree} connected={(Client != null ? 1 : 0)} " +
                      $"configured={(Configured ? 1 : 0)} connections={Connections} crc_errors={CrcErrors}\n");
            sb.Append("commands " + string.Join(" ", Counts.Select(kv => kv.Key + "=" + kv.Value)) + "\n");
            var fw = Firmware.SelectMany(b => b).ToArray();
            sb.Append($"firmware name={FirmwareName() ?? "-"} blocks={Firmware.Count} bytes={fw.Length} sha256={Sha(fw)} executed={(FwExecuted ? 1 : 0)}\n");
            DateTime now = DateTime.UtcNow;
            sb.Append($"rftest data={Hex(RfTest)} active={(now < RfUntil ? 1 : 0)}\n");
            sb.Append($"reactivate data={Hex(React)} active={(now < ReactUntil ? 1 : 0)}\n");
            sb.Append($"scan data={Hex(Scan)}\n");
            foreach (var l in Labels)
            {
                sb.Append($"label mac={l.Mac:X16} letter={(char)l.Letter} type={l.TypeBits:X2} state={l.State} image_id={l.ImageId} " +
                          $"refreshes={l.Refreshes} boot={l.Boot} rev={l.Rev} lqi={l.Lqi} poll={PollSeconds(l)} " +
                          $"lan={(l.LanId != null ? Hex(l.LanId) : "-")} reset={l.LastReset} fw={l.Fw} " +
                          "info=" + string.Join(",", l.Settings.Select(kv => $"{kv.Key:X2}:{Hex(kv.Value)}")) + "\n");
                foreach (var kv in l.Images.OrderBy(k => k.Key))
                {
                    var b = kv.Value.Bytes();
                    sb.Append($"image mac={l.Mac:X16} id={kv.Key} {kv.Value.Header()} packets={kv.Value.Packets.Count} bytes={b.Length} " +
                              $"complete={(kv.Value.Complete ? 1 : 0)} sha256={Sha(b)} verify={Hex(kv.Value.VerifyData)}\n");
                }
                foreach (var kv in l.Periph)
                    sb.Append($"periph mac={l.Mac:X16} cmd={EName(kv.Key)} data={Hex(kv.Value)}\n");
                if (l.Nfc.Length > 0)
                    sb.Append($"nfc mac={l.Mac:X16} bytes={l.Nfc.Length} hex={Hex(l.Nfc)}\n");
            }
            sb.Append("end\n");
            return sb.ToString();
        }
    }
}
