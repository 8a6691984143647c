using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Mivanix.EslControl {
    /// <summary>BOOTP Server</summary>
    internal class bootp_server {
        private Socket sBOOTP;
        private Socket sTFTP;
        private Socket sTFTPData;
        private EbsBaseStation Ebs;
        private byte[] PucMACAddr;
        private IPAddress IpLocalAddr;
        private IPAddress IpRemoteAddr;
        private IPEndPoint ControlEp;
        private uint BootUID;
        private tBOOTPPacket BootpPacket;
        private int BootpRequestCount;
        private int pucPackDataLen;
        private uint uiBlockNum;
        private bool Running;
        /// <summary>
        /// One buffer serves every receive and send on all three sockets. It holds a 300-byte BOOTP
        /// packet or a 516-byte TFTP data packet, and each handler overwrites what the previous one
        /// left.
        /// </summary>
        private byte[] pucPackData = new byte[700];
        private int TFTP_retries = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Ebs">Base station being updated</param>
        /// <param name="pucMACAddr">MAC address of BS</param>
        /// <param name="ipLocalAddr">IP Address of local service</param>
        /// <param name="ipRemoteAddr">IP Address remote service i.e. BS</param>
        public bootp_server(EbsBaseStation Ebs, byte[] pucMACAddr, IPAddress ipLocalAddr, IPAddress ipRemoteAddr) {
            this.Ebs = Ebs;
            this.PucMACAddr = pucMACAddr;
            this.IpLocalAddr = ipLocalAddr;
            this.IpRemoteAddr = ipRemoteAddr;
        }

        /// <summary>
        /// Create a socket
        /// </summary>
        /// <param name="ipAddress">IP Address of interface</param>
        /// <param name="uiPort">Port</param>
        /// <param name="bBroadcast">Flag to register broadcast</param>
        /// <param name="bBind">Flag to bind</param>
        /// <returns></returns>
        private static Socket CreateSocket(IPAddress ipAddress, uint uiPort, bool bBroadcast, bool bBind) {
            // Returns null only when binding fails, and closes the socket first. With bBind false
            // the socket stays unbound until Connect gives it a local port.
            Socket Sock = null;
            Sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            Sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, bBroadcast);
            if (bBind) {
                IPEndPoint Server = new IPEndPoint(ipAddress, (int)uiPort);
                try {
                    Sock.Bind(Server);
                } catch (SocketException SError) {
                    Trace.WriteLine("Bound failed: " + SError.Message);
                    Sock.Close();
                    return null;
                }
            }

            return Sock;
        }

        /// <summary>
        /// Construct a TFTP data packet from the file data
        /// </summary>
        /// <param name="pcFileData"></param>
        /// <param name="pcPacketData"></param>
        /// <param name="ulBlockNum"></param>
        /// <returns></returns>
        private static UInt32 BuildTFTPDataPacket(byte[] pcFileData, byte[] pcPacketData, UInt32 ulBlockNum) {
            // Blocks start at 1, and block N carries file bytes (N-1)*512 up to N*512-1. A
            // 1300-byte file sends 512, 512, then 1300 & 0x1ff = 276 bytes. A 1024-byte file ends
            // with a 0-byte block 3, the empty block that ends a TFTP transfer. Returns the data
            // length plus the 4-byte header.
            UInt32 ulByteCount;
            if (pcFileData.Length < ulBlockNum * 512) {
                ulByteCount = ((uint)(pcFileData.Length & 0x01ff));
            } else {
                ulByteCount = 512;
            }

            pcPacketData[0] = 0;    /// TFTP Header
            pcPacketData[1] = (byte)TFTP_Commands.TFTP_DATA;    /// TFTP Header
            // Only the low 16 bits of the block number are sent, so numbering wraps after block
            // 65535, about 32 MiB of file.
            pcPacketData[2] = (byte)((ulBlockNum >> 8) & 0xff); /// Block Number
            pcPacketData[3] = (byte)((ulBlockNum >> 0) & 0xff); /// Block Number
            for (UInt32 i = 0; i < ulByteCount; i++) {
                pcPacketData[i + 4] = pcFileData[(ulBlockNum - 1) * 512 + i];
            }

            return ulByteCount + 4;
        }

        /// <summary>Cause the firmware upgrade to abort</summary>
        public void Abort() {
            // Only clears the flag. The poll loop sees it on its next pass, normally within
            // Select's one-second timeout plus handler time.
            this.Running = false;
        }

        /// <summary>Manage the update of the BS</summary>
        /// <param name="Params"> Parameters and basic state of update</param>
        /// <param name="UpdateProgressCallBack">Delegate call back to update progress in UI</param>
        /// <param name="UseBroadcast">Also send the BOOTP response to the broadcast address</param>
        /// <returns>Error code</returns>
        public Error_Code StartBOOTPUpdate(FirmwareUpdateParams Params, FirmwareUpdateProgress UpdateProgressCallBack, bool UseBroadcast) {
            // Blocks the caller until the last block is acknowledged, Abort is called, or the
            // station is flagged as connected again. The whole file is held in memory.
            byte[]  PaucFileData = null;

            UInt32 ulBytes;
            Boolean Resend = true;

            /// Create the BOOTP packet helper
            this.BootpPacket = new tBOOTPPacket();
            this.BootpRequestCount = 0;

            this.uiBlockNum = 0;
            int LastProgress = -1;

            try {
                PaucFileData = File.ReadAllBytes(Params.FileName);
            } catch (Exception Exc) { 
                Params.Message = "Error opening file: " + Params.FileName + " (" + Exc.Message + ")";
                return Error_Code.ERROR_FILE;
            }

            /// Create a socket for the BOOTP server handling
            Trace.WriteLine("Creating a socket for BOOTP server");

            // A socket left from an earlier call must be closed before the same port can be bound
            // again.
            this.sBOOTP?.Close();

            /// Create a socket for BOOTP (port 67) handling
            this.sBOOTP = bootp_server.CreateSocket(this.IpLocalAddr, (uint)Udp_Ports.BOOTP_SERVER_PORT, UseBroadcast, true);
            if (this.sBOOTP == null) {
                Params.Message = "Cannot create BOOTP socket (port 67)";
                return Error_Code.ERROR_BOOTPD;
            }

            this.sTFTP?.Close();

            /// Create a socket for the TFTP server handling
            Trace.WriteLine("Creating a socket for TFTP server");

            /// Create a socket for TFTP (port 69) handling as a server
            this.sTFTP = bootp_server.CreateSocket(this.IpLocalAddr, (uint)Udp_Ports.TFTP_PORT, false, true);
            if (this.sTFTP == null) {
                Params.Message = "Cannot create TFTP socket (port 69)";
                this.sBOOTP.Close();
                return Error_Code.ERROR_TFTPD;
            }

            /// Send a TFTP Port Open packet to the TFTP client, this should signal
            /// the TFTP client as being ready to request a TFTP file session
            /// Build the remote end-point as IP address and port 69
            this.ControlEp = new IPEndPoint(IpRemoteAddr, (int)Udp_Ports.TFTP_PORT);
            /// Build a TFTP error packet
            this.pucPackData[0] = 0;    /// TFTP ERROR
            this.pucPackData[1] = (byte)TFTP_Commands.TFTP_ERROR;    /// TFTP ERROR
            this.pucPackData[2] = 0;    /// Error Code 0
            this.pucPackData[3] = 4;    /// Error Code 4
            // The text starts after the 4-byte header, and length ends as the packet length.
            int length = 4;
            BinArray.WriteString(this.pucPackData, "TFTP Port Opened", ref length);
            this.sTFTP.SendTo(this.pucPackData, length, SocketFlags.None, this.ControlEp);

            /// Create a socket for the TFTP data transfer session,
            /// this has not been opened yet
            this.sTFTPData?.Close();
            // A null data socket means no transfer is running, and the poll loop listens for BOOTP
            // instead.
            this.sTFTPData = null;

            // The sockets are bound before the station is asked to update, so requests it sends
            // right away find the ports open.
            if (!Ebs.BaseStationFirmwareUpdate()) {
                this.sBOOTP.Close();
                Params.Message = "No response from base station";
                return Error_Code.ERROR_NO_RESPONSE;
            }

            // Cleared only after the update request. The loop ends if it becomes true again, which
            // is reported as a reconnect without update.
            Ebs._connected = false;

            this.Running = true;

            /// Enter a poll loop waiting for incoming BOOTP and TFTP requests
            ///   BOOTP - Wait for a request and respond with IP Address info
            ///   TFTP  - Create a TFTP server and send the file data to the
            ///           TFTP client
            Trace.WriteLine("Starting BOOTP/TFTP Server");
            LastProgress = -1;
            while (!Ebs._connected && Running) {
                // Logs every poll until a progress value above zero has been reported.
                if (LastProgress <= 0) {
                    Trace.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff tt") + ": Poll");
                }

                // Rebuilt on each pass because Select removes the sockets that are not readable.
                List<Socket> sSocks = new List<Socket>() {
                    this.sTFTP,     /// TFTP Server Socket
                };

                // During a transfer the data socket replaces the BOOTP socket, so BOOTP requests
                // go unanswered until the session is dropped.
                if (this.sTFTPData != null) {
                    sSocks.Add(this.sTFTPData);
                } else {
                    sSocks.Add(this.sBOOTP);  /// BOOTP Server Socket
                }

                // The timeout is in microseconds, one second. After a timeout the list is empty,
                // and the pass still resends the current block.
                Socket.Select(sSocks, null, null, 1000000);

                if (!sSocks.Contains(null)) {
                    /// See if packet is available of BOOTP socket and handle this first
                    /// This is because the BS bootloader now waits long enough (10 seconds)
                    /// for for a TFTP request
                    if (sSocks.Contains(this.sBOOTP)) {
                        // Resend stays true only until the first reply has been sent.
                        if (this.HandleBootp(Resend, UseBroadcast)) {
                            Resend = false;
                        }
                    }

                    /// See if packet is available of TFTP socket
                    if (this.sTFTP != null && sSocks.Contains(this.sTFTP)) {
                        try {
                            // A failed receive on port 69 recreates the socket. Only a failed
                            // rebind throws and ends the update.
                            this.HandleTftp();
                        } catch (Exception ) {
                            Params.Message = "Cannot create TFTP socket (port 69)";
                            sSocks.Remove(this.sTFTP);  /// If we have a connection fail it's OK
                            this.sBOOTP.Close();
                            return Error_Code.ERROR_TFTPD;
                        }
                    }

                    /// Build and transmit a TFTP data packet
                    if (this.sTFTPData != null) {
                        // Every pass without a valid ACK counts as a retry, except the first send
                        // of block 1.
                        Boolean bResend = this.uiBlockNum != 1;  /// Block number is incremented in HandleTftp

                        /// See if packet is available of TFTP Data socket
                        if (sSocks.Contains(this.sTFTPData)) {
                            int Progress;

                            Progress = this.HandleTftpData(PaucFileData);
                            if (Progress >= 0) {
                                bResend = false;
                                TFTP_retries = 0;

                                // The callback runs only when the percentage changes.
                                if (Progress != LastProgress) {
                                    if (UpdateProgressCallBack != null) {
                                        UpdateProgressCallBack(Params, FirmwareUpdateState.UploadProgress, (uint)Progress);
                                    }
                                    LastProgress = Progress;
                                }

                                if (Progress == 100) {
                                    break;  /// Required because we have signal test mode
                                }
                            }
                        }

                        /// Send next block
                        ulBytes = bootp_server.BuildTFTPDataPacket(PaucFileData, this.pucPackData, uiBlockNum);

                        if (bResend) {
                            Trace.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff tt") + ": Resending TFTP data packet (" + uiBlockNum + ")");
                            TFTP_retries++;
                        }

                        // After three unanswered sends the session is dropped and the loop returns
                        // to BOOTP. The counter is reset only by a new read request.
                        if (TFTP_retries >= 3) {
                            this.SendFakeBootpReply();
                            this.sTFTPData.Close();
                            this.sTFTPData = null;
                        } else {
                            // The packet is rebuilt on every pass because a receive in the same
                            // pass overwrites the shared buffer. After a valid ACK it carries the
                            // next block, otherwise the same block again.
                            this.sTFTPData.Send(this.pucPackData, (int)ulBytes, SocketFlags.None);
                        }
                    }
                }
            }

            /// Do this after an abort or server completion
            this.sTFTP?.Close();
            this.sTFTPData?.Close();
            this.sBOOTP?.Close();

            // An abort takes precedence over a reconnect.
            if (!this.Running) {
                Params.Message = "Firmware update aborted";
                return Error_Code.ERROR_ABORT;
            }

            if (Ebs._connected) {
                Params.Message = "Base station reconnected without being updated";
                return Error_Code.ERROR_NO_RESPONSE;
            }

            return Error_Code.ERROR_NONE;
        }

        /// <summary>
        /// Handle a BOOTP request.
        /// </summary>
        /// <returns>True when a partcular request has been acknowledge</returns>
        private Boolean HandleBootp(Boolean FirstPacket, bool UseBroadcast) {
            // This runs only after Select reported the socket readable, so Receive does not wait.
            pucPackDataLen = sBOOTP.Receive(pucPackData);
            if (pucPackDataLen == 0) { return false; }

            BootpPacket.Deserialize(pucPackData);

            // Only BOOTREQUEST (op 1) for Ethernet hardware (type 1, 6-byte address) is answered.
            if (BootpPacket.ucOp != (byte)Bootp_Commands.BOOTP_REQUEST || BootpPacket.ucHType != 1 || BootpPacket.ucHLen != 6) return false;

            // The whole 64-byte field is decoded with its zero padding, so a substring match is
            // needed.
            String Sname = System.Text.Encoding.UTF8.GetString(BootpPacket.pcSName);
            if (!Sname.Contains("stellaris") && !Sname.Contains("tiva")) {
                return false;
            }

            /// Check that the MAC address matches
            Boolean MatchMAC = true;
            // PucMACAddr must hold at least 6 bytes. Only the first 6 of the 16 client address
            // bytes are compared.
            for (int i = 0; i < 6; i++) {
                if (this.PucMACAddr[i] != BootpPacket.pucCHAddr[i]) {
                    MatchMAC = false;
                }
            }

            if (!MatchMAC) {
                return false;
            }

            /// Sometimes the Base Station sends requests faster than they are answered,
            /// so every fourth incoming request is simply ignored.
            if (++this.BootpRequestCount % 4 == 0) {
                // The count covers only requests that passed the checks above, and it restarts
                // with each StartBOOTPUpdate.
                return false;
            }

            if (FirstPacket) {
                this.BootUID = 0;
            }

            // The request becomes the reply in place, so transaction id, client address, server
            // name and vendor fields are echoed back. Both addresses must be IPv4 to fill 4-byte
            // fields.
            BootpPacket.ucOp = (byte)Bootp_Commands.BOOTP_REPLY;
            BootpPacket.uiYIAddr = this.IpRemoteAddr.GetAddressBytes();    /// IP Address To Assign To Dismounter
            BootpPacket.uiSIAddr = this.IpLocalAddr.GetAddressBytes();    /// Server Address Is Us
            BootpPacket.pucFile = System.Text.Encoding.ASCII.GetBytes("firmware.bin");    /// Filename

            BootpPacket.Serialize(pucPackData);

            /// First time around even the response can take a long time
            /// and we need to hang around incase a OS request comes in
            /// and takes a long time to respond to because of a computer start-up
            if (System.Text.Encoding.UTF8.GetString(BootpPacket.pcSName, 20, 2).Contains("OS") | FirstPacket) {
                // This sleep holds up the whole poll loop, TFTP included.
                Thread.Sleep(300);
            }
            FirstPacket = false;

            /// Take the transaction id of the request in reversed byte order
            this.BootUID = (this.BootpPacket.ulXID & 0xff000000) >> 24;
            // Example: an ulXID of 0x12345678 gives a BootUID of 0x78563412.
            this.BootUID |= (this.BootpPacket.ulXID & 0x00ff0000) >> 8;
            this.BootUID |= (this.BootpPacket.ulXID & 0x0000ff00) << 8;
            this.BootUID |= (this.BootpPacket.ulXID & 0x000000ff) << 24;

            /// Send the result to the broadcast address
            if (UseBroadcast) {
                EndPoint Broadcast = new IPEndPoint(IPAddress.Broadcast, (int)Udp_Ports.BOOTP_CLIENT_PORT);
                Trace.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff tt") + ":Sending BOOTP response (" + this.BootUID + ")");
                // The reply has the same length as the request just received.
                this.sBOOTP.SendTo(pucPackData, pucPackDataLen, SocketFlags.None, Broadcast);
            }

            /// Send the result also to the target direct
            EndPoint ControlEpNew = new IPEndPoint(IpRemoteAddr, (int)Udp_Ports.BOOTP_CLIENT_PORT);
            Trace.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff tt") + ":Sending BOOTP response (" + this.BootUID + ")");
            this.sBOOTP.SendTo(pucPackData, pucPackDataLen, SocketFlags.None, ControlEpNew);

            return true;
        }

        /// <summary>
        /// Builds a reply to the station only, from the last BOOTP request, with the next
        /// transaction id. The send length is that of the last request received.
        /// </summary>
        private void SendFakeBootpReply() {
            /// Create a target only response
            EndPoint ControlEpNew = new IPEndPoint(IpRemoteAddr, (int)Udp_Ports.BOOTP_CLIENT_PORT);
            BootpPacket.ucOp = (byte)Bootp_Commands.BOOTP_REPLY;
            BootpPacket.uiYIAddr = this.IpRemoteAddr.GetAddressBytes();    /// IP Address To Assign To Dismounter
            BootpPacket.uiSIAddr = this.IpLocalAddr.GetAddressBytes();    /// Server Address Is Us
            BootpPacket.pucFile = System.Text.Encoding.ASCII.GetBytes("firmware.bin");    /// Filename

            // Wraps modulo 2^32. Example: a BootUID of 0 becomes 1013904223 (0x3C6EF35F), stored
            // in ulXID as 0x5FF36E3C.
            BootUID = (((BootUID * 1664525) + 1013904223) & 0xffffffff);
            BootpPacket.ulXID = (BootUID & 0xff000000) >> 24;
            BootpPacket.ulXID |= (BootUID & 0x00ff0000) >> 8;
            BootpPacket.ulXID |= (BootUID & 0x0000ff00) << 8;
            BootpPacket.ulXID |= (BootUID & 0x000000ff) << 24;
            BootpPacket.Serialize(pucPackData);

            Trace.WriteLine(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss.fff tt") + ":Send fake BOOTP response (" + this.BootUID + ")");
            this.sBOOTP.SendTo(pucPackData, pucPackDataLen, SocketFlags.None, ControlEpNew);
        }

        /// <summary>Handle a TFTP request on the main socket</summary>
        /// <returns>True when a partcular request has been acknowledge</returns>
        private bool HandleTftp() {
            // Returns false when nothing was read or the socket was recreated. It throws only when
            // port 69 cannot be bound again.
            int bytes = 0;
            try {
                bytes = this.sTFTP.Receive(this.pucPackData);
            } catch {
                /// Receive failed, recreate the server socket
                this.sTFTP.Close();
                this.sTFTP = bootp_server.CreateSocket(this.IpLocalAddr, (uint)Udp_Ports.TFTP_PORT, false, true);
                if (this.sTFTP == null) {
                    throw new SocketException();
                }
                return false;
            }

            if (bytes == 0) { return false; }

            /// If the received packet is not a RRQ send an error response
            if (this.pucPackData[0] != 0 || this.pucPackData[1] != (byte)TFTP_Commands.TFTP_RRQ) {
                // Opcode 1 is a read request. Other packets get an error sent to the station's
                // port 69, not to the sender.
                Trace.WriteLine("Generate ERROR packet since RRQ");
                Trace.WriteLine("packet not received");

                /* generate an TW_ERR packet */
                this.pucPackData[0] = 0;    /// TFTP ERROR
                this.pucPackData[1] = (byte)TFTP_Commands.TFTP_ERROR;    /// TFTP ERROR
                this.pucPackData[2] = 0;    /// Error Code 0
                this.pucPackData[3] = 4;    /// Error Code 4
                int length = 4;
                BinArray.WriteString(this.pucPackData, "Only RRQ is supported!", ref length);
                this.sTFTP.SendTo(this.pucPackData, length, SocketFlags.None, this.ControlEp);
            } else {
                /// close a previously opened TFTP session
                if (this.sTFTPData != null) {
                    // A repeated read request restarts from block 1 on a new data socket. File
                    // name and mode are not checked.
                    Trace.WriteLine("Restarting TFTP session");
                    this.sTFTPData.Close();
                }

                /// create new data socket for this TFTP session
                Trace.WriteLine("Create TFTP data socket");
                Random RNG = new Random();
                int RandPort = RNG.Next(8191) + 32768;
                while ((this.sTFTPData = bootp_server.CreateSocket(this.IpLocalAddr, (uint)RandPort, false, false)) == null) {
                    RandPort = RNG.Next(8191) + 32768;
                }

                /// Build the remote end-point as IP address and port 13633
                EndPoint RemoteEp = new IPEndPoint(IpRemoteAddr, (int)Udp_Ports.TFTP_DATA_PORT);
                // Connecting fixes the peer: Send goes to it, and Receive accepts only its
                // datagrams.
                this.sTFTPData.Connect(RemoteEp);

                /// Initialise the TFTP state machine
                this.uiBlockNum = 1;
                this.TFTP_retries = 0;
            }

            return true;
        }

        /// <summary>Handle a TFTP request on the data socket</summary>
        /// <returns>Upload progress in percent, or -1 when no valid ACK was received</returns>
        private int HandleTftpData(byte[] pucFileData) {
            /// receive ACK block # on TFTP_DATA Socket
            int bytes = this.sTFTPData.Receive(this.pucPackData);
            if (bytes == 0) {
                return -1;
            }

            /* check for the received packet is an ack packet */
            if (this.pucPackData[0] != 0 || this.pucPackData[1] != (byte)TFTP_Commands.TFTP_ACK) {
                return -1;      /// Not an ACK!
            }

            // Only the low 16 bits are compared, matching what BuildTFTPDataPacket sends.
            if (this.pucPackData[2] != ((this.uiBlockNum >> 8) & 0xff)
                || this.pucPackData[3] != ((this.uiBlockNum >> 0) & 0xff)) {
                // An ACK for another block inside the file sets uiBlockNum to the block after it.
                // For a 2000-byte file, ACKs up to 3 qualify, and an ACK of 1 while at block 3
                // sets 2. The caller still resends and counts a retry.
                UInt32 AckedBlock = (UInt32)(this.pucPackData[2] << 8 | this.pucPackData[3]);
                if (AckedBlock <= (UInt32)(pucFileData.Length / 512)) {
                    this.uiBlockNum = AckedBlock + 1;  /// Catch up to where the Bootloader is
                    this.TFTP_retries = 0;
                }
                return -1;      /// Received block number is not what we sent!
            }

            // A 1300-byte file finishes on the ACK of block 3, since 1300 < 1536.
            if (pucFileData.Length < this.uiBlockNum * 512) {
                return 100;  /// This is the last file chunk
            }

            /// prepare next block 
            this.uiBlockNum++;
            // Example: a 10240-byte file, after the ACK of block 1, gives 2 * 512 * 100 / 10240 =
            // 10.
            int Progress = (int)(this.uiBlockNum * 512 * 100 / pucFileData.Length);

            /// 100 is reserved for the acknowledgement of the last file chunk
            if (Progress >= 100) {
                return 99;
            }

            return Progress;
        }
    }
}
