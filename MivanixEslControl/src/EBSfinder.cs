/*
 * Finds base stations over UDP by sending a four-byte discover request from each local IPv4
 * address, either to broadcast addresses (Discover) or to given addresses (Scan). Each valid reply
 * is parsed into an EBSboardInfo. LocalAddressList supplies [address, broadcast] pairs, and
 * SendNReceiveDiscoverMessage does one send and collects replies until 300 ms pass without one.
 * Results are deduplicated by MAC or IP and sorted by Name at the end. IsRunning and sendSocket
 * are static, so CancelDiscover can stop a run from another thread, and concurrent runs would
 * share them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;


namespace Mivanix.EslControl
{
    public class EBSfinder
    {
        /// <summary>
        /// Parsed reply of one base station. Only the constructor with data fills it, and fields
        /// that the reply's bytes do not reach keep their defaults (null, 0, or an empty Name).
        /// </summary>
        public class EBSboardInfo
        {
            public EslBaseStationVariant Variant { set; get; }
            public byte Id { set; get; }
            public string Version { set; get; }
            public MAC_Address Mac { get; set; }
            public IPAddress IpAddr { get; set; }
            public IPAddress ClientIpAddr { get; set; }
            public UInt16 Port { get; set; }
            public UInt16 PanID { get; set; }
            public UInt16 LanID { get; set; }
            public byte Channel { get; set; }
            public UInt16 NrOfEsls { get; set; }
            public string Name { set; get; } = "";

            private EBSboardInfo() { }
            internal EBSboardInfo(IPAddress address, byte[] data) {
                if (data == null) throw new ArgumentNullException("data");
                IpAddr = address ?? throw new ArgumentNullException("address");
                // Header check: byte 0 must be TAG_STATUS, byte 1 is the count of bytes covered by
                // the checksum and must be at least 4, and byte 2 must echo DISCOVER_TARGET.
                if (data[0] != (int)EBSfinderCmds.TAG_STATUS || data[1] < 4 || data[2] != (int)EBSfinderCmds.DISCOVER_TARGET) {
                    throw new ArgumentException("data does not contain valid packet");
                }
                // Checksum: the first data[1] bytes must sum to 0 modulo 256. The request sent by
                // SendNReceiveDiscoverMessage follows the same rule: 255 + 4 + 2 + 251 = 512, and
                // 512 & 0xff is 0.
                int n = 0;
                for (int i = 0; i < data[1]; ++i) {
					n -= data[i];
                }
                if ((n & 0xff) != 0) {
                    throw new ArgumentException("data does not contain valid crc");
                }

                // Each field is read only when the length byte exceeds the index just past it.
                // Layout: variant at 3, id at 4, client IP 5-8, MAC 9-14, port 15-16, PAN id
                // 17-18, name 19-50, version 51-56, channel 57, LAN id 58-59, extra version text
                // 60-67.
                if (data[1] > 4) Variant = (EslBaseStationVariant)data[3];
                if (data[1] > 5) Id = data[4];
                if (data[1] > 9) {
                    byte[] Ip = { data[5], data[6], data[7], data[8] };
                    ClientIpAddr = new IPAddress(Ip);
                }
                if (data[1] > 15) {
                    Mac = new MAC_Address(data, 9, 6);
                    // Mask test on the MAC's Int64 value. A match adds the POE flag to whatever
                    // variant byte 3 gave.
                    if ((Mac.Int64 & 0xFF0000) == 0xF70000)
                    {
                        Variant |= EslBaseStationVariant.POE;
                    }
                }
                if (data[1] > 19) {
                    // Two-byte values are big-endian, e.g. bytes 0x1F, 0x90 give port 8080.
                    Port = (ushort)((data[15] << 8) | data[16]);
                    PanID = (ushort)((data[17] << 8) | data[18]);
                }
                if (data[1] > 51) {
                    // Fixed-width ASCII fields are padded, so NUL characters are trimmed from both
                    // ends. The version also loses spaces and bell characters.
                    Name = Encoding.ASCII.GetString(data, 19, 32).Trim('\0');
                }
                if (data[1] > 57) {
                    Version = Encoding.ASCII.GetString(data, 51, 6).Trim('\0',' ','\a');
                }
                if (data[1] > 60) {
                    Channel = data[57];
                    LanID = (ushort)((data[58] << 8) | data[59]);
                }
                if (data[1] > 68) {
                    string sVersionInfo = Encoding.ASCII.GetString(data, 60, 8).Trim('\0', ' ', '\a');
                    // Variant is compared after the POE flag may have been added, so only an
                    // unflagged EBS50 gets the underscore separator. Every other case appends the
                    // text directly.
                    if (!string.IsNullOrEmpty(sVersionInfo) && Variant == EslBaseStationVariant.EBS50)
                        Version = Version + '_' + sVersionInfo;
                    else Version += sVersionInfo;
                }
            }
        }

        /// <summary>
        /// Opcode bytes of the discover protocol: TAG starts a request, TAG_STATUS starts a reply.
        /// </summary>
        enum EBSfinderCmds
        {
            TAG = 255,
            TAG_STATUS = 254,
            DISCOVER_TARGET = 2
        }
        /// <summary>
        /// Two port pairs are probed. With the default pair the socket binds to local port 23 and
        /// sends to 23; with the Linux pair it binds to a system-chosen port and sends to 8723.
        /// </summary>
        private const int DefaultSrcPort = 23;
        private const int DefaultDstPort = 23;
        private const int LinuxSrcPort = 8724;
        private const int LinuxDstPort = 8723;

        /// <summary>
        /// Cleared by CancelDiscover, possibly from another thread; volatile so the loops in
        /// Discover and Scan see the change.
        /// </summary>
        private static volatile bool IsRunning;
        /// <summary>
        /// Socket of the probe in progress, kept static so CancelDiscover can close it and end a
        /// blocked receive.
        /// </summary>
        private static Socket sendSocket;

        public EBSfinder()
        {
        }

        private static IPAddress GetBroadcastAddress(IPAddress address, IPAddress subnetMask) {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            if (ipAdressBytes.Length != subnetMaskBytes.Length) {
				throw new ArgumentException("Lengths of IP address and subnet mask do not match.");
			}
            
            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
            }

            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// Discovers basestations and stores results in list.
        /// </summary>
        /// <returns>List of basestation including data.</returns>
        public static List<EBSboardInfo> Discover() {
            List<EBSboardInfo> lBoardInfo = new List<EBSboardInfo>();
            Discover(ref lBoardInfo);
            return lBoardInfo;
        }

        /// <summary>
        /// Discovers basestations and stores results in list.
        /// </summary>
        /// <param name="lBoardInfo">List to contain basestations found.</param>
        public static void Discover(ref List<EBSboardInfo> lBoardInfo) {
            // Reset to true so a cancel from an earlier run does not stop this one.
            IsRunning = true;
            List<IPAddress[]> LocalAddressList = EBSfinder.LocalAddressList();
            foreach (IPAddress[] addr in LocalAddressList) {
                // Four probes per interface: the limited broadcast and the subnet broadcast, each
                // on both port pairs. Replies merge into the same list, replacing earlier entries
                // with the same MAC or IP.
                SendNReceiveDiscoverMessage(addr[0], IPAddress.Broadcast, ref lBoardInfo, DefaultSrcPort, DefaultDstPort);
                SendNReceiveDiscoverMessage(addr[0], addr[1], ref lBoardInfo, DefaultSrcPort, DefaultDstPort);
                SendNReceiveDiscoverMessage(addr[0], IPAddress.Broadcast, ref lBoardInfo, LinuxSrcPort, LinuxDstPort);
                SendNReceiveDiscoverMessage(addr[0], addr[1], ref lBoardInfo, LinuxSrcPort, LinuxDstPort);
				// Cancellation is checked only after all four probes of an interface; the
				// one-second pause follows each interface that was not cancelled.
				if (!IsRunning) break;
                Thread.Sleep(1000);
            }
            // Sorting by Name places boards whose reply carried no name, and so kept the empty
            // string, first.
            if (lBoardInfo != null)
                lBoardInfo.Sort((x, y) => x.Name.CompareTo(y.Name));
        }

        /// <summary>
        /// Scan a list of IP addresses for basestations
        /// </summary>
        /// <param name="IPAddressList">String collection of IP addresses</param>
        public static List<EBSboardInfo> Scan(StringCollection IPAddressList) {
            List<EBSboardInfo> lBoardInfo = new List<EBSboardInfo>();
            Scan(IPAddressList, ref lBoardInfo, false);
            return lBoardInfo;
        }

        /// <summary>
        /// Scan a single IP address for a basestation
        /// </summary>
        /// <param name="IPAddress">IP Address of the basestation</param>
        public static void Scan(IPAddress IPAddress, ref List<EBSboardInfo> lBoardInfo, bool LinuxOnly=false) {
            Scan(new StringCollection() { IPAddress.ToString() }, ref lBoardInfo, LinuxOnly);
        }

        /// <summary>
        /// Scan a list of IP addresses for basestations
        /// </summary>
        /// <param name="IPAddressList">String collection of IP addresses</param>
        public static void Scan(StringCollection IPAddressList, ref List<EBSboardInfo> lBoardInfo, bool LinuxOnly=false) {
            List<IPAddress> ipListComplete = new List<IPAddress>();

            foreach (string sIP in IPAddressList)
            {
                IPAddress ipAddr;
                // Strings that do not parse as IP addresses are skipped without error.
                if (!IPAddress.TryParse(sIP, out ipAddr)) continue;
                ipListComplete.Add(ipAddr);
            }
            Scan(ipListComplete, ref lBoardInfo, LinuxOnly);
        }

        /// <summary>
        /// The host bits are taken from where the local and broadcast addresses first differ, and
        /// every octet outside them must match.
        /// </summary>
        private static bool IsInSameSubnet(IPAddress localIp, IPAddress broadcastIp, IPAddress targetIp)
        {
            var localBytes = localIp.GetAddressBytes();
            var broadcastBytes = broadcastIp.GetAddressBytes();
            var targetBytes = targetIp.GetAddressBytes();

            // An address with a different byte length, such as IPv6 against IPv4, never matches.
            if (localBytes.Length != targetBytes.Length)
                return false;

            bool inHost = false;
            for (int i = 0; i < localBytes.Length; i++)
            {
                int hostBits = inHost ? 0xFF : 0;
                int diff = localBytes[i] ^ broadcastBytes[i];
                if (!inHost && diff != 0)
                {
                    // Spreads the highest differing bit into every lower bit, e.g. 0x10 becomes
                    // 0x1F, which gives that octet's host-bit mask.
                    diff |= diff >> 1;
                    diff |= diff >> 2;
                    diff |= diff >> 4;
                    hostBits = diff;
                    inHost = true;
                }
                if ((localBytes[i] | hostBits) != (targetBytes[i] | hostBits))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Scan a list of IP addresses for basestations
        /// </summary>
        /// <param name="IPList">List of IP addresses</param>
        public static void Scan(List<IPAddress> IPList, ref List<EBSboardInfo> lBoardInfo, bool LinuxOnly = false)
        {
            IsRunning = true;
            List<IPAddress[]> LocalAddressList = EBSfinder.LocalAddressList();
            foreach (IPAddress ip in IPList)
            {
                // Picks the first local interface whose subnet contains the target. If one is
                // found, only that interface sends the probe; otherwise every local interface
                // tries.
                IPAddress[] correspondingInterface = null;
                foreach (IPAddress[] interfaceList in LocalAddressList)
                {
                    IPAddress currentIp = interfaceList[0];
                    IPAddress currentBroadcast = interfaceList[1];
                    if (IsInSameSubnet(currentIp, currentBroadcast, ip))
                    {
                        correspondingInterface = interfaceList;
                        break;
                    }
                }
                foreach (IPAddress[] laddr in LocalAddressList)
                {
                    IPAddress sourceAddress = laddr[0];
                    if (correspondingInterface != null && correspondingInterface != laddr) continue;
                    // The Linux port pair is always probed; the default pair is probed only when
                    // LinuxOnly is false.
                    SendNReceiveDiscoverMessage(sourceAddress, ip, ref lBoardInfo, LinuxSrcPort, LinuxDstPort);
                    if (!LinuxOnly) SendNReceiveDiscoverMessage(sourceAddress, ip, ref lBoardInfo, DefaultSrcPort, DefaultDstPort);
                }
                // Cancellation is checked only after all selected interfaces have probed the
                // current target.
                if (!IsRunning) break;
            }

            if (lBoardInfo != null)
                lBoardInfo.Sort((x, y) => x.Name.CompareTo(y.Name));
        }

        /// <summary>
        /// Cancel a current discovery operation
        /// </summary>
        public static void CancelDiscover(){
            try {
                IsRunning = false;
                // Closing the socket makes a pending Poll or ReceiveFrom throw, which the receive
                // loop catches and treats as the end of replies.
                if (sendSocket != null) sendSocket.Close(); // close socket to unblock receive
            }
            catch (Exception ex) {
                System.Diagnostics.Trace.WriteLine("CancelDiscover: " + ex.Message);
            }
        }

        private static void SendNReceiveDiscoverMessage(IPAddress IP4Address, IPAddress BroadcastAddress, ref List<EBSboardInfo> lBoardInfo, int SrcPort, int DstPort)
        {
            // Request: TAG opcode, length 4, DISCOVER_TARGET, and a checksum byte that makes the
            // four bytes sum to 0 modulo 256.
            byte[] txBuffer = { (byte)EBSfinderCmds.TAG, 0x04, (byte)EBSfinderCmds.DISCOVER_TARGET, 0xFB };
            byte[] rxBuffer = new byte[2048];

            // Binds to SrcPort only for the default pair; port 0 otherwise lets the system pick
            // the local port.
            IPEndPoint endPoint = new IPEndPoint(IP4Address, (DstPort == DefaultDstPort) ? SrcPort : 0);
            // ReceiveFrom overwrites this with each sender's address, which becomes the board's
            // IpAddr.
            EndPoint remoteEndPoint = new IPEndPoint(BroadcastAddress, DstPort);

            using (sendSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)) {
				// Set socket options
                sendSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, true);
                // Broadcast must be enabled to send to broadcast addresses; DontRoute limits the
                // datagram to directly attached networks.
                sendSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);

				// Receive timeout
                sendSocket.ReceiveTimeout = 300;

				// Discover boardinfo
                try {
                    // Bind socket to a specific port
                    sendSocket.Bind(endPoint);
                    sendSocket.SendTo(txBuffer, remoteEndPoint);
                    int numBytes = -1;
                    
                    // Collects replies until 300 ms pass with nothing to read, a read returns zero
                    // bytes, or any receive error occurs. A reply that fails to parse is traced
                    // inside, so it does not end the loop.
                    do {
                        try {
                            if (sendSocket.Poll(300 * 1000, SelectMode.SelectRead))
                            {
                                numBytes = sendSocket.ReceiveFrom(rxBuffer, ref remoteEndPoint);
                                if (numBytes > 0)
                                {
                                    // Only packets starting with TAG_STATUS are parsed; other
                                    // packets are read and discarded.
                                    if (rxBuffer[0] == (byte)EBSfinderCmds.TAG_STATUS)
                                    {
                                        try
                                        {
                                            EBSboardInfo ebi = new EBSboardInfo(((IPEndPoint)remoteEndPoint).Address, rxBuffer);
                                            // A board already listed with the same MAC or the same
                                            // IP is replaced by the newest reply, so repeated
                                            // probes do not add duplicates.
                                            EBSboardInfo bi = lBoardInfo.Find(obj => obj.Mac.Int64 == ebi.Mac.Int64 || obj.IpAddr.Equals(ebi.IpAddr));
                                            if (bi != null) lBoardInfo.Remove(bi); // remove duplicate from list
                                            lBoardInfo.Add(ebi);
                                        }
                                        catch (Exception ex)
                                        {
                                            System.Diagnostics.Trace.WriteLine("EBSboardInfo: " + ex.Message);
                                        }
                                    }
                                }
                            }
                            else break;
                        }
                        catch (Exception) { break; }
                    } while (numBytes > 0);

                    return;
                }
                catch (SocketException) {
                    // A failed bind or send ends this probe without reporting anything, and the
                    // caller moves on to its next probe.
                    return;
                }
                finally {
                    sendSocket.Close();
                }
            }
        }

        /// <summary>
        /// Returns one [address, broadcast] pair per IPv4 unicast address of each adapter that is
        /// up, skipping 127.0.0.1. Discover and Scan rely on index 0 being the local address and
        /// index 1 its broadcast.
        /// </summary>
        public static List<IPAddress[]> LocalAddressList() {
            List<IPAddress[]> ret = new List<IPAddress[]>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces()) {
                if (adapter.OperationalStatus != OperationalStatus.Up) continue;
                foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses) if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork) {
                    if (unicastIPAddressInformation.Address.ToString().Equals("127.0.0.1")) continue;

                    IPAddress broadcastAddress = GetBroadcastAddress(unicastIPAddressInformation.Address, unicastIPAddressInformation.IPv4Mask);

                    ret.Add(new IPAddress[] { unicastIPAddressInformation.Address, broadcastAddress });

                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the first adapter, whatever its operational status, that has a non-loopback IPv4
        /// address whose first two octets equal those of ip. With ip null, it returns the first
        /// adapter with any such address, and null when none matches.
        /// </summary>
        public static NetworkInterface LocalAdapter(IPAddress ip) {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces()) {
                foreach (UnicastIPAddressInformation unicastIPAddressInformation in adapter.GetIPProperties().UnicastAddresses) if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork) {
                    if (unicastIPAddressInformation.Address.ToString().Equals("127.0.0.1")) continue;

                    if (ip != null && (ip.GetAddressBytes()[0] != unicastIPAddressInformation.Address.GetAddressBytes()[0] ||
                        ip.GetAddressBytes()[1] != unicastIPAddressInformation.Address.GetAddressBytes()[1]))
                        continue;

                    return adapter;
                }
            }
            return null;
        }
    }
}
