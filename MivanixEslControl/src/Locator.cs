/*
 * Answers 4-byte UDP discovery requests on port 8723 with a 69-byte reply that describes a base
 * station, or the local machine when none is set. Init binds the socket and calls ReceiveData,
 * which starts an asynchronous receive. ReceiveCallback checks each datagram, builds the reply
 * with SetSendData, and always re-arms the receive in finally, so listening continues after every
 * datagram or error. All state is static: one UdpClient, one receive state and the BaseStation
 * chosen by the last Init.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Answers discovery requests with information about the local server
    /// </summary>
    public static class Locator
    {
        /// <summary>
        /// Class used to define local data for Receive
        /// </summary>
        public struct UdpState
        {
            /// <summary>
            /// u is the socket the receive is ended on; e seeds the endpoint passed by ref to
            /// EndReceive. Being a struct, the state is boxed when handed to BeginReceive, so the
            /// callback sees the values from that call.
            /// </summary>
            public UdpClient u;
            public IPEndPoint e;
        }

        /// <summary>
        /// Total reply length, also written into byte 1 of the reply.
        /// </summary>
        private const int SEND_DATA_BYTES = 69;
        private const byte TAG_CMD = 0xFF;
        private const byte TAG_STATUS = 0xFE;
        private const byte CMD_DISCOVER_TARGET = 0x02;

        /// <summary>
        /// Replaced by a client bound to the listening port in Init.
        /// </summary>
        private static UdpClient udpClient = new UdpClient();
        private static UdpState receiveState = new UdpState();

        private static EslBaseStation BaseStation
        {
            get;
            set;
        }

        private static int HexToInt(char hexChar)
        {
            // Returns 0–15 for a hex digit of either case and -1 for any other character.
            hexChar = char.ToLower(hexChar);
            if (hexChar >= 48 && hexChar <= 57)
            {  // ASCII 0...9
                return (hexChar - 48);
            }
            if (hexChar >= 97 && hexChar <= 102)
            {  // ASCII a...f
                return (hexChar - 97 + 10);
            }
            return (-1);  // invalid hex digit
        }

        /// <summary>
        /// Reply layout: tag, length, command and variant in bytes 0–3, byte 4 zero, IPv4 in 5–8,
        /// MAC in 9–14, port in 15–16, PanId in 17–18, hostname in 19–50, version in 51–56, channel
        /// in 57, LanId in 58–59, second version part in 60–67, checksum in 68. Any exception
        /// yields null, and no reply is sent.
        /// </summary>
        private static byte[] SetSendData(IPEndPoint e)
        {
            try
            {
                String version;
                String localHostname;
                Byte[] msg = new Byte[SEND_DATA_BYTES];
                Byte[] ipBytes;
                String mac;

                for( int i=0; i < SEND_DATA_BYTES; i++ )
                {
                    msg[i] = 0;
                }

                msg[0] = TAG_STATUS;
                msg[1] = SEND_DATA_BYTES;
                msg[2] = CMD_DISCOVER_TARGET;
                // The variant's low byte, or 0xFF when there is no base station.
                msg[3] = Convert.ToByte(Convert.ToInt32((int?)BaseStation?.Variant ?? 0xFF) & 0xFF);
                ipBytes = BaseStation?.IpAddress.GetAddressBytes() ?? new Byte[] { 127, 0, 0, 1 };
                // The station MAC as a hex string with dots removed and that six-character prefix
                // replaced. The twelve characters are then packed into bytes 9–14.
                mac = BaseStation?.MAC?.ToHex48String().Replace(".", "").Replace("00126A", "3889DC") ?? "000000000000";

                try
                {
                    // Without a base station, the adapter returned for the requester's address is
                    // used, and the last IPv4 unicast address on it wins. Errors here are ignored,
                    // leaving the loopback and all-zero defaults.
                    if (BaseStation == null)
                    {
                        var currentAdapter = EBSfinder.LocalAdapter(e.Address);
                        foreach (var info in currentAdapter.GetIPProperties().UnicastAddresses)
                        {
                            if (info.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                ipBytes = info.Address.GetAddressBytes();
                                mac = currentAdapter.GetPhysicalAddress().ToString();
                            }
                        }
                    }
                }
                catch
                {
                }


                for (int i=0;i < 4;i++)
                {
                    msg[5 + i] = ipBytes[i];
                }
                for (int i = 0; i < 6; i++)
                {
                    // Example: the pair "A1" gives (10 << 4) + 1 = 161. A non-hex character gives
                    // -1, which makes Convert.ToByte throw, so the whole reply is dropped.
                    msg[9 + i] = Convert.ToByte((HexToInt(mac[i * 2]) << 4) + HexToInt(mac[(i * 2)+1]));
                }
                
                // The station port is preferred, then the host port, then 0; it is stored high
                // byte first.
                Int32 port = BaseStation?.Port ?? EslNetworkController.HostInformation?.Port ?? 0;
                msg[15] = Convert.ToByte(port >> 8);
                msg[16] = Convert.ToByte(port & 0x00FF);
                msg[17] = Convert.ToByte((BaseStation?.PanId ?? 0) >> 8);
                msg[18] = Convert.ToByte((BaseStation?.PanId ?? 0) & 0x00FF);
                
                localHostname = EslNetworkController.HostInformation?.Hostname ?? "<local server>";
                // At most 32 characters; Convert.ToByte throws for characters above 255.
                for (int i = 0; ((i < 32) && (i < localHostname.Length)); i++)
                {
                    msg[19 + i] = Convert.ToByte(localHostname[i]);
                }
                String[] Versions;
                // For EBS50 hosts the version text before the first '_' is used without its first
                // three characters. Otherwise the assembly version is split after six characters.
                if (EslNetworkController.HostInformation?.Variant == EslBaseStationVariant.EBS50)
                {
                    Versions = EslNetworkController.HostInformation?.Version.Split('_');
                    version = Versions[0].Substring(3);
                }
                else
                {
                    Versions = new String[] { EslNetworkController.AssemblyVersion.Substring(0, 6), EslNetworkController.AssemblyVersion.Substring(6) };
                    version = Versions[0];
                }
                for (int i = 0; ((i < 6) && (i < version.Length)); i++)
                {
                    msg[51 + i] = Convert.ToByte(version[i]);
                }
                msg[57] = Convert.ToByte(BaseStation?.Channel ?? 0);
                msg[58] = Convert.ToByte((BaseStation?.LanId ?? 0) >> 8);
                msg[59] = Convert.ToByte((BaseStation?.LanId ?? 0) & 0x00FF);
                // Bytes 60–67 stay zero when there is no second part.
                if( Versions.Length > 1 )
                {
                    String assemblyVersion = Versions[1];
                    for (int i = 0; ((i < 8) && (i < assemblyVersion.Length)); i++)
                    {
                        msg[60 + i] = Convert.ToByte(assemblyVersion[i]);
                    }
                }
                // Subtracting every earlier byte from a zero start makes all 69 bytes sum to 0
                // modulo 256.
                for (int i = 0; i < 68; i++)
                {
                    msg[68] -= msg[i];
                }
                return msg;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Locator send data: " + ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Starts receiving the next datagram, retrying a limited number of times
        /// </summary>
        private static void ReceiveData(int callsMade = 0)
        {
            // callsMade counts failed BeginReceive attempts, so at most 51 are made (0 through
            // 50). Each completed callback restarts the count from 0.
            if (callsMade > 50) return;
            try
            {
                udpClient.BeginReceive(new AsyncCallback(ReceiveCallback), receiveState);
            }
            catch (Exception)
            {
                ReceiveData(callsMade + 1);
            }
        }

        /// <summary>
        /// Callback that answers a discovery request
        /// </summary>
        /// <param name="ar">datagram received</param>
        private static void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                UdpClient client = ((UdpState)(ar.AsyncState)).u;
                IPEndPoint sender = ((UdpState)(ar.AsyncState)).e;
                // EndReceive overwrites sender with the requester's endpoint, which is where the
                // reply goes.
                Byte[] data = client.EndReceive(ar, ref sender);

                // Together the two tests accept exactly four bytes.
                if ((data.Length >= 4) && (data.Length <= 4))
                {
                    // These four bytes sum to 0x200, so their low byte is 0, matching the reply's
                    // checksum rule.
                    if (data[0] == TAG_CMD && data[1] == 0x04 && data[2] == CMD_DISCOVER_TARGET && data[3] == 0xFB)
                    {
                        byte[] response = SetSendData(sender);
                        if( response != null)
                        {
                            client.Send(response, SEND_DATA_BYTES, sender);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after every datagram, answered or not, so one bad packet does not stop
                // listening.
                ReceiveData();
            }
        }

        /// <summary>
        /// Starts listening for discovery requests
        /// </summary>
        public static void Init()
        {
            try
            {
                // Clears the station so replies describe the local machine. Binding failures, such
                // as the port already in use, are swallowed, leaving no listener.
                BaseStation = null;
                IPEndPoint localClient = new IPEndPoint(IPAddress.Any, 8723);
                udpClient = new UdpClient(localClient);
                receiveState.e = localClient;
                receiveState.u = udpClient;
                ReceiveData();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as Init(), but replies describe the given station.
        /// </summary>
        public static void Init( EslBaseStation ebs50 )
        {
            try
            {
                BaseStation = ebs50;
                IPEndPoint localClient = new IPEndPoint(IPAddress.Any, 8723);
                udpClient = new UdpClient(localClient);
                receiveState.e = localClient;
                receiveState.u = udpClient;
                ReceiveData();
            }
            catch (Exception)
            {
            }
        }
    }
}
