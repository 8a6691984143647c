using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace Mivanix.EslControl
{
    /// <summary>
    /// What this server tells a discovery request about itself when it stands in for a station.
    /// </summary>
    public class HostInfo
    {
        public int Port { get; set; }
        public string Hostname { get; set; }
        public EslBaseStationVariant Variant { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// The library's registry: the base stations it drives, every label they report, and its log.
    /// </summary>
    public static class EslNetworkController
    {
        public delegate void EslPollDelegate(EslBaseStation ebs, EslEventArgs e);
        public delegate void EslCommandDelegate(EslBaseStation ebs, EslEventArgs e);

        /// <summary>Raised for every poll of any label.</summary>
        public static event EslPollDelegate EslPollEvent;
        /// <summary>Raised for every completed label command.</summary>
        public static event EslCommandDelegate EslCommandEvent;
        /// <summary>Raised for every line logged, for a program that keeps its own log table.</summary>
        public static event EventHandler<EslLogEventArgs> MessageLogged;

        private static readonly object logLock = new object();
        private static Balancer balancer;
        private static DateTime balancingStarted;
        private static Timer autoBalancingTimer;

        /// <summary>The labels of all stations by MAC.</summary>
        public static Dictionary<ulong, EslLabel> EslList { get; } = new Dictionary<ulong, EslLabel>();

        public static List<EslBaseStation> BaseStations { get; } = new List<EslBaseStation>();

        /// <summary>File the log is appended to; none when null.</summary>
        public static string LogFile { get; set; }

        public static HostInfo HostInformation { get; set; }

        public static string AssemblyVersion => VersionInfo.AssemblyVersion;

        /// <summary>Images sent before this time are shown by all labels together at this time.</summary>
        public static DateTime SynchronisedImageUpdateTime { get; set; } = DateTime.MinValue;

        /// <summary>The version prefixes (first two characters) of firmware files the stations can load.</summary>
        public static List<string> SupportedVariants { get; } = new List<string> { "IB", "IE" };

        /// <summary>Login for stations that are driven over SSH (TBS350, TBS1000).</summary>
        public static string SshLoginName { get; set; } = "pi";
        public static string SshPassword { get; set; } = "";

        #region Log
        public static void LogMessage(string message) => Log(null, null, message);

        public static void LogMessage(EslLabel esl, string message) => Log(esl?.BaseStation, esl, message);

        public static void LogMessage(EslBaseStation ebs, string message) => Log(ebs, null, message);

        public static void LogMessage(EslBaseStation ebs, EslLabel esl, string message) => Log(ebs, esl, message);

        public static void LogException(string message) => Log(null, null, "Exception: " + message);

        public static void LogException(EslLabel esl, string message) => Log(esl?.BaseStation, esl, "Exception: " + message);

        public static void LogException(EslBaseStation ebs, string message) => Log(ebs, null, "Exception: " + message);

        public static void WriteLnIf(bool condition, string message)
        {
            if (condition) Log(null, null, message);
        }

        private static void Log(EslBaseStation ebs, EslLabel esl, string message)
        {
            var entry = new EslLogEventArgs() { Ebs = ebs, Esl = esl, Message = message, TimeStamp = DateTime.Now };
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}{3}", entry.TimeStamp,
                ebs != null ? "[" + ebs.IpAddress + "] " : "", esl != null ? "[" + esl.MAC + "] " : "", message);
            Trace.WriteLine(line);
            lock (logLock)
            {
                try
                {
                    if (LogFile != null) File.AppendAllText(LogFile, line + Environment.NewLine);
                }
                catch (IOException ex)
                {
                    Trace.WriteLine("Log file: " + ex.Message);
                }
            }
            MessageLogged?.Invoke(null, entry);
        }
        #endregion Log

        #region Base stations
        /// <summary>
        /// Creates, registers and starts a station: TBS350 and TBS1000 over SSH, all others over TCP
        /// (port 0 means the station's default).
        /// </summary>
        public static EslBaseStation AddBaseStation(IPAddress ip, MAC_Address mac, ushort port, EslBaseStationVariant variant)
        {
            EslBaseStation ebs;
            if (variant == EslBaseStationVariant.TBS350 || variant == EslBaseStationVariant.TBS1000)
                ebs = new ET350_BaseStation(ip, port, SshLoginName, SshPassword, mac, variant);
            else
                ebs = new EbsBaseStation(ip, mac, port, variant);
            ebs.EslAssociateEvent += OnEslAssociateEvent;
            ebs.EslPollEvent += OnEslPollEvent;
            ebs.EslReactivateEvent += OnEslPollEvent;
            ebs.EslCommandEvent += OnEslCommandEvent;
            lock (BaseStations)
                BaseStations.Add(ebs);
            LogMessage(ebs, "Base station added");
            ebs.Start();
            return ebs;
        }

        /// <summary>
        /// Stops a station and takes it and its labels out of the lists.
        /// </summary>
        public static void RemoveBaseStation(EslBaseStation ebs)
        {
            lock (BaseStations)
                BaseStations.Remove(ebs);
            ebs.DisassociateAllLabels();
            ebs.Stop();
            ebs.EslAssociateEvent -= OnEslAssociateEvent;
            ebs.EslPollEvent -= OnEslPollEvent;
            ebs.EslReactivateEvent -= OnEslPollEvent;
            ebs.EslCommandEvent -= OnEslCommandEvent;
            lock (EslList)
            {
                foreach (var mac in EslList.Where(kv => kv.Value.BaseStation == ebs).Select(kv => kv.Key).ToList())
                    EslList.Remove(mac);
            }
            LogMessage(ebs, "Base station removed");
        }

        public static EslBaseStation FindBaseStation(IPAddress ip)
        {
            lock (BaseStations)
                return BaseStations.Find(b => ip.Equals(b.IpAddress));
        }

        public static EslBaseStation FindBaseStation(MAC_Address mac)
        {
            lock (BaseStations)
                return BaseStations.Find(b => b.MAC != null && b.MAC.Int64 == mac.Int64);
        }

        /// <summary>
        /// True for an EBS50 station that runs on this machine.
        /// </summary>
        public static bool IsLocalEbs50(EslBaseStation ebs)
        {
            if (ebs.Variant != EslBaseStationVariant.EBS50 || ebs.IpAddress == null) return false;
            return IPAddress.IsLoopback(ebs.IpAddress) || NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Any(a => a.Address.Equals(ebs.IpAddress));
        }

        private static void OnEslAssociateEvent(object sender, EslEventArgs e)
        {
            lock (EslList)
            {
                if (e.Disassociated)
                {
                    if (EslList.TryGetValue(e.esl.MAC.Int64, out EslLabel esl) && esl == e.esl)
                        EslList.Remove(e.esl.MAC.Int64);
                }
                else
                    EslList[e.esl.MAC.Int64] = e.esl;
            }
        }

        private static void OnEslPollEvent(object sender, EslEventArgs e)
        {
            lock (EslList)
                EslList[e.esl.MAC.Int64] = e.esl;
            EslPollEvent?.Invoke((EslBaseStation)sender, e);
        }

        private static void OnEslCommandEvent(object sender, EslEventArgs e)
        {
            EslCommandEvent?.Invoke((EslBaseStation)sender, e);
        }
        #endregion Base stations

        #region Label addresses
        // A label's MAC carries its variant: the top byte of the serial (bits 20..27 of a 3889DC
        // address, bits 32..39 of a 00124B factory address) holds the variant's model and colour
        // bits, e.g. B1600001 is an EE290 and B3600001 an EE290R.
        private const ulong UsiOui = 0x3889DC;
        private const ulong FactoryOui = 0x124B;

        public static EslVariant EslVariantByAddress(MAC_Address mac)
        {
            ulong oui = mac.Int64 >> 40;
            int code = oui == UsiOui ? (int)(mac.Int64 >> 20) & 0xFF : oui == FactoryOui ? (int)(mac.Int64 >> 32) & 0xFF : 0;
            return IsLabelVariant(code) ? (EslVariant)code : EslVariant.UNKNOWN;
        }

        /// <summary>
        /// The 3889DC address range of a variant.
        /// </summary>
        public static bool EslRangeByVariant(EslVariant variant, out MAC_Address start, out MAC_Address end)
        {
            start = end = null;
            if (!IsLabelVariant((int)variant)) return false;
            start = new MAC_Address((UsiOui << 40) | ((ulong)variant << 20));
            end = new MAC_Address(start.Int64 | 0xFFFFF);
            return true;
        }

        /// <summary>
        /// All but the first generation (EE200, EE201, EE202) have the external 32 kHz crystal.
        /// </summary>
        public static bool EslHasExt32kHzCrystal(MAC_Address mac)
        {
            EslVariant model = EslVariantByAddress(mac) & EslVariant.VARIANT_MASK;
            return model != EslVariant.UNKNOWN && model != EslVariant.EE200 && model != EslVariant.EE201 && model != EslVariant.EE202;
        }

        private static bool IsLabelVariant(int code)
        {
            int model = code & (int)EslVariant.VARIANT_MASK;
            return code > 0 && code <= 0xFF && model != 0 && model != (int)EslVariant.VARIANT_MASK && Enum.IsDefined(typeof(EslVariant), code);
        }
        #endregion Label addresses

        #region Balancing
        /// <summary>
        /// Spreads the labels over the stations (Balancer), unless a balancing started within the
        /// last minutes. Needs two stations and a label.
        /// </summary>
        public static bool TryBalanceLabels(int minutes)
        {
            List<EslBaseStation> stations;
            List<EslLabel> labels;
            lock (BaseStations)
                stations = BaseStations.Where(b => b.Connected && b.MAC != null && b.PanId != null).ToList();
            lock (EslList)
                labels = EslList.Values.Where(l => stations.Contains(l.BaseStation)).ToList();
            if (stations.Count < 2 || labels.Count == 0 || (balancer != null && DateTime.Now - balancingStarted < TimeSpan.FromMinutes(minutes)))
                return false;
            LogMessage("Balancing " + labels.Count + " labels over " + stations.Count + " base stations");
            balancer = new Balancer(labels, stations);
            balancingStarted = DateTime.Now;
            balancer.StartBalancing();
            return true;
        }

        /// <summary>
        /// Balances every intervalHours from the time of day of start; disable stops it.
        /// </summary>
        public static void EnabledAutoBalancing(bool enable, int intervalHours, DateTime start, int minutes)
        {
            autoBalancingTimer?.Dispose();
            autoBalancingTimer = null;
            if (!enable || intervalHours <= 0) return;
            DateTime next = DateTime.Today + start.TimeOfDay;
            while (next < DateTime.Now) next = next.AddHours(intervalHours);
            autoBalancingTimer = new Timer(_ => TryBalanceLabels(minutes), null, next - DateTime.Now, TimeSpan.FromHours(intervalHours));
        }
        #endregion Balancing
    }
}
