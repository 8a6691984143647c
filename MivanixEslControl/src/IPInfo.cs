using System.IO;
using System.Linq;
using System.Net;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The ARP table entry of an IP address: its hardware (MAC) address.
    /// </summary>
    internal class IPInfo
    {
        private const string ArpTable = "/proc/net/arp";

        internal string IPAddress { get; private set; }
        internal string MacAddress { get; private set; }

        /// <summary>
        /// Looks the address up in the ARP table (optionally only on the named interface); null
        /// when it has no complete entry.
        /// </summary>
        internal static IPInfo GetIPInfo(IPAddress address, string interfaceName)
        {
            if (!File.Exists(ArpTable)) return null;
            // Rows: IP address, HW type, Flags, HW address, Mask, Device
            foreach (var row in File.ReadAllLines(ArpTable).Skip(1))
            {
                var fields = row.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 6 || fields[0] != address.ToString() || fields[2] == "0x0") continue;
                if (interfaceName != null && fields[5] != interfaceName) continue;
                return new IPInfo { IPAddress = fields[0], MacAddress = fields[3] };
            }
            return null;
        }
    }
}
