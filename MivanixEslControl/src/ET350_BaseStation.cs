/*
 * Drives a base station over an SSH text session. Start logs in, checks the remote directory and
 * either installs a staged binary and reboots, or launches the remote program and starts two
 * worker threads. ESLCommThread writes queued commands as hex lines and parses incoming hex
 * packets into Cmd objects on rxQueu. RxEventThread drains rxQueu through
 * HandleBaseStationCommand, which keeps the label list keyed by MAC and raises the public events.
 * Thread-pool timers check label timeouts, ping the station, close the link when replies are
 * overdue, and run Reset (Stop then Start) to reconnect.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;

namespace Mivanix.EslControl
{
    /// <summary>
    /// A class for controlling an ET350_ET1002_ET1100 Base station.
    /// </summary>
    internal class ET350_BaseStation : EslBaseStation, IDisposable, IComparable
    {
        #region Constants


        private const int ResponseTimeout = 2500;		    // Timeout for BaseStation response, ms
        /// <summary>
        /// Period in ms for the label timeout scan, for the reply watchdog armed on every send, and
        /// for the delay before an automatic reconnect.
        /// </summary>
        private const int TIMEOUT_CHECK = 5000;
        /// <summary>
        /// PingTimer period in ms. Each tick decrements PingBaseStation, so with PING_INTERVAL at
        /// 30 a version request goes out after about 30 s without any valid packet, because every
        /// received packet resets the countdown.
        /// </summary>
        private const int PING_CHECK = 1000;
        #endregion
        #region Attributes

        #region attributes;

        /// <summary>
        /// Set by HandleBaseStationCommand after a handled BS reply. The timed
        /// SendAndWaitForResponse overload waits on it, and the send helpers reset it before
        /// queueing.
        /// </summary>
        private AutoResetEvent rxBsEvent = new AutoResetEvent(false);		// Wait event handle	
        /// <summary>
        /// Last BS reply seen. Both ESLCommThread and HandleBaseStationCommand write it, and the
        /// timed overload compares its CmdId with the command it sent.
        /// </summary>
        private BaseStationCmd rxBsResponse;
        /// <summary>
        /// True while the text-mode SendAndWaitForResponse is waiting. TimeoutTimerCallback and
        /// OnBaseStationTimeoutEvent close comm when it is still set, which ends that wait with
        /// false.
        /// </summary>
        bool expectResponse;
        Timer timeoutTimer;
        Timer AutoReconnectTimer;
        private static int PING_INTERVAL = 30;
        /// <summary>
        /// Countdown in PingTimer ticks. At zero PingCallback does nothing. Start sets it to 5 so
        /// the first version request follows about 5 s after the threads run.
        /// </summary>
        private int PingBaseStation = PING_INTERVAL;

        /// <summary>
        /// While true, ESLCommThread leaves txQueu untouched. TimeoutTimerCallback sets it back to
        /// false each time it fires.
        /// </summary>
        private bool txHold;
        private UInt16? _channel;
        private UInt16? _panId;
        private UInt16? _lanId;
        private UInt16 _port;

        private string _version;
        /// <summary>
        /// Connection flag changed through OnBaseStationConnectionEvent, which acts only on a real
        /// change of value.
        /// </summary>
        internal bool _connected;
        /// <summary>
        /// Loop condition of both worker threads. Start clears it and Stop sets it before
        /// interrupting and awaiting the threads.
        /// </summary>
        internal bool StopThreads;
        private MAC_Address _mac;
        private IPAddress _IpAddress;

        Thread ESLCommThread;
        Thread RxEventThread;

        /// <summary>
        /// Hand-off from ESLCommThread to RxEventThread. It is locked on itself and signalled
        /// through rxQueuEvent after each enqueue.
        /// </summary>
        Queue<Cmd> rxQueu = new Queue<Cmd>(100);
        /// <summary>
        /// Outgoing commands. The comm thread peeks a command, writes it, and only then dequeues
        /// it.
        /// </summary>
        readonly CommandQueu txQueu = new CommandQueu();
        readonly AutoResetEvent rxQueuEvent = new AutoResetEvent(false);

        /// <summary>
        /// Known labels keyed by MAC_Address.Int64, so iteration follows MAC order. Every access is
        /// under lock, and callers copy it before raising events.
        /// </summary>
        readonly SortedList<UInt64, ET350_Label> _LabelList = new SortedList<UInt64, ET350_Label>(100);

        Timer TimeoutCheck;
        Timer PingTimer;

        /// <summary>
        /// File name of the last firmware upload that completed. It is cleared before a new upload
        /// and on disconnect, and HasFirmwareLoaded reads it.
        /// </summary>
        string _FirmwareLoaded;
        string _name;
        /// <summary>
        /// Last text passed to LogException, used to log repeats at message level instead of
        /// exception level. A successful connect clears it.
        /// </summary>
        string LastException;

        string _loginname;
        string _password;

        private SSHClientPortComm comm;
        private ET350_SFTPClient sftpClient;
        private EslVariant EslVariant;
        public FirmwareUpdateProgress UpdateProgressCallBack = null;
        public FirmwareUpdateParams UpdateParams = null;

        public delegate void UploadCompleteDelegate(string path, EslLabel esl);
        /// <summary>
        /// Set to "IBC" in Start. It is the prefix used to find a staged file on the station and to
        /// take a version from an uploaded firmware file name.
        /// </summary>
        string SoftwareCode = "";

        /// <summary>
        /// Array returned as is by GetStats.
        /// </summary>
        string[] stats = new string[5];


        public EslBaseStationVariant Variant { get; set; } = EslBaseStationVariant.TBS350;

        public string FirmwareUpdateStatus { get; set; } = "Unknown";
        public int FirmwareUpdateProgress { get; set; } = -1;

        /// <summary>
        /// One-shot 10 s timer whose handler clears _EnergyScanning. The handler is attached on the
        /// first set to true.
        /// </summary>
        System.Timers.Timer EnergyScanTimer = new System.Timers.Timer();
        private bool _EnergyScanning;
        System.Timers.ElapsedEventHandler EnergyScanHandler;

        /// <summary>
        /// Same pattern as EnergyScanTimer, for _Reactivating.
        /// </summary>
        System.Timers.Timer ReactivateTimer = new System.Timers.Timer();
        private bool _Reactivating;
        System.Timers.ElapsedEventHandler ReactivateHandler;

        /// <summary>
        /// Number of BS commands written without a reply yet. The comm thread increments it on send
        /// and decrements it on each BS packet, and TimeoutTimerCallback sets it to zero.
        /// </summary>
        int expectedResponses;

        public event UploadCompleteDelegate UploadCompleteEvent;

        #endregion


        #endregion
        #region Constructor

        /// <summary>
        /// Throws when a MAC is given without an IP. Otherwise it only stores the settings, and
        /// nothing connects until Start. With a null mac, _mac stays null until a MAC_ADDRESS reply
        /// sets it.
        /// </summary>
        public ET350_BaseStation(IPAddress ip, UInt16 port,string loginname, string password, MAC_Address mac, EslBaseStationVariant Variant)
        {
            if ((mac != null) && (ip == null))
            {
                throw new BaseStationException("Base station not found", this);
            }

            _IpAddress = ip;
            _port = port;

            if (mac != null)
                _mac = mac;

            _loginname = loginname;
            _password = password;

            this.Variant = Variant;
        }

        /// <summary>
        /// Relays the SFTP client's upload-complete notification to this class's subscribers. Start
        /// wires it up.
        /// </summary>
        internal void UploadComplete(string path, EslLabel esl)
        {
            UploadCompleteEvent?.Invoke(path, esl);
        }


        /// <summary>
        /// Any exception during startup is caught, and SendReset then closes the link and arms
        /// AutoReconnectTimer. A failed Start is therefore retried through Reset about 5 s later,
        /// as long as the reconnect timer exists.
        /// </summary>
        public void Start()
        {
            string response = null;
            try
            {
                StopThreads = false;
                // The timers are created before connecting, so the label scan runs every 5 s from
                // now on, even if the login below fails.
                TimeoutCheck = new Timer(CheckForEslTimeout, this, TIMEOUT_CHECK, TIMEOUT_CHECK);
                // Created disarmed. ScheduleReconnect arms it and AutoReconnectTimer_Tick disarms
                // it again.
                AutoReconnectTimer = new Timer(AutoReconnectTimer_Tick, this, Timeout.Infinite, Timeout.Infinite);

                PingTimer = new Timer(PingCallback, this, PING_CHECK, PING_CHECK);
                comm = new SSHClientPortComm(_IpAddress, _port, _loginname, _password);
                sftpClient = new ET350_SFTPClient(_IpAddress.ToString(), _port, _loginname, _password);
                sftpClient.UploadCompleteEvent += UploadComplete;
                // Must exist before the first SendAndWaitForResponse call, which arms it on entry.
                timeoutTimer = new Timer(TimeoutTimerCallback, this, Timeout.Infinite, Timeout.Infinite);

                // A null command sends nothing and just waits for a prompt containing the login
                // name followed by "@". If comm.Open fails, the wait is skipped through
                // short-circuit evaluation.
                if (!comm.Open() || !SendAndWaitForResponse(null, _loginname + "@", null, out response))
                {
                    throw new BaseStationException("Connection attempt failed (" + _IpAddress.ToString() + ")", this);
                }

                // The listing of the ET350 directory must contain "lib_cpp". Seeing "No such file"
                // ends the wait early, and that counts as failure.
                if (!SendAndWaitForResponse("ls ET350", "lib_cpp", "No such file", out response))
                {
                    throw new BaseStationException("Could not start base station: " + response, this);
                }
                EslVariant = EslVariant.ET350;
                SoftwareCode = "IBC";

                // Looks for a staged file ./ET350/IBC*. A match needs "IBCV" in the output, and
                // "No such file" ends the wait with false, so startup continues normally.
                if (SendAndWaitForResponse("ls ./" + EslVariant.ToString() + "/" + SoftwareCode + "*", SoftwareCode + "V", "No such file", out response))
                {
                    // The index is searched in an upper-cased copy, but the substring comes from
                    // the original text, so the file name keeps its case. It runs up to the first
                    // CR, LF or NUL.
                    string filename = response.Substring(response.ToUpper().IndexOf(SoftwareCode + "V")).Split(new char[] { '\r', '\n', '\0' })[0];
                    // Sends "rw" and waits for a prompt containing "(rw)" before the copy. When
                    // nothing is copied, "ro" is sent later to return to the "(ro)" prompt.
                    SendAndWaitForResponse("rw", "(rw)", null, out response);
                    SendAndWaitForResponse("sudo chmod a+x ./" + EslVariant.ToString() + "/" + filename, "(rw)", "No such file", out response);
                    bool File_Sent = false;
                    // A broadcaster binary replaces the Broadcaster program. Any other staged file
                    // replaces the lib_cpp program.
                    if (filename.ToLower().EndsWith("broadcaster.bin"))
                    {
                        // The running process is stopped before its file is replaced. If the
                        // output shows "Operation not permitted", no copy is tried and File_Sent
                        // stays false.
                        if (SendAndWaitForResponse("sudo pkill broadcaster", "(rw)", "Operation not permitted", out response))
                        {
                            // The target directory is first tried with Variant as written, then in
                            // lower case. For example, TBS350 gives /home/pi/TBS350_linux/... and
                            // then /home/pi/tbs350_linux/....
                            File_Sent = SendAndWaitForResponse("sudo cp ./" + EslVariant + "/" + filename + " /home/pi/" + Variant + "_linux/Broadcaster/broadcaster", "(rw)", "No such file", out response);
                            if (!File_Sent)
                            {
                                File_Sent = SendAndWaitForResponse("sudo cp ./" + EslVariant + "/" + filename + " /home/pi/" + Variant.ToString().ToLower() + "_linux/Broadcaster/broadcaster", "(rw)", "No such file", out response);
                            }
                        }
                    }
                    else
                    {
                        // For ET350 the target is /home/pi/ET350_linux/lib_cpp/ET350, then
                        // /home/pi/et350_linux/lib_cpp/ET350 if the first copy reports no such
                        // file.
                        File_Sent = SendAndWaitForResponse("sudo cp ./" + EslVariant.ToString() + "/" + filename + " /home/pi/" + EslVariant + "_linux/lib_cpp/" + EslVariant.ToString(), "(rw)", "No such file", out response);
                        if (!File_Sent)
                        {
                            File_Sent = SendAndWaitForResponse("sudo cp ./" + EslVariant.ToString() + "/" + filename + " /home/pi/" + EslVariant.ToString().ToLower() + "_linux/lib_cpp/" + EslVariant.ToString(), "(rw)", "No such file", out response);
                        }
                    }
                    // After a successful copy the station is rebooted without waiting for output.
                    // After a 1 s pause, SendReset marks the link down and schedules a reconnect,
                    // and Start returns without starting the threads.
                    if (File_Sent)
                    {
                        comm.WriteCommand("sudo reboot");
                        Thread.Sleep(PING_CHECK);
                        SendReset();
                        return;
                    }
                    else
                    {
                        SendAndWaitForResponse("ro", "(ro)", null, out response);
                    }
                }

                // Launches the remote program. The wait succeeds once the output contains its path
                // followed by CR LF, and fails on "No such file" or a closed link.
                if (!SendAndWaitForResponse("./" + EslVariant +  "/" + "lib_cpp/" + EslVariant.ToString(), "lib_cpp/" + EslVariant + "\r\n", "No such file", out response))
                {
                    throw new BaseStationException("Could not start base station: " + response, this);
                }

                // The comm thread runs above normal priority and the event thread below, so
                // reading and writing the link is favoured over event dispatch.
                ESLCommThread = new Thread(ESLCommThread_DoWork)
                {
                    IsBackground = true,
                    Priority = ThreadPriority.AboveNormal,
                    Name = "ESLCommThread"
                };

                RxEventThread = new Thread(RxEventThread_DoWork)
                {
                    IsBackground = true,
                    Name = "RxEventThread",
                    Priority = ThreadPriority.BelowNormal
                };

                ESLCommThread.Start(this);
                RxEventThread.Start(this);

                // Blocks until both threads report alive, so that Start returns with the workers
                // running.
                while (((RxEventThread.IsAlive == false) || (ESLCommThread.IsAlive == false)))
                {
                    Thread.Sleep(100);
                }

                // Schedules the first version request about 5 PingTimer ticks from now. Any valid
                // packet also resets the countdown to PING_INTERVAL.
                PingBaseStation = 5;
            }
            catch (Exception e)
            {
                // SendReset marks the station disconnected, which disassociates all labels, and
                // arms the reconnect timer.
                SendReset();
                LogException("ET350 Start: " + e.Message);
            }
        }


        /// <summary>
        /// Text exchange used by Start while the worker threads are not running, so it reads comm
        /// directly. It returns true when the accumulated text contains OkResponse. ErrorResponse
        /// only ends the wait early. If the link closes, for example when the 5 s timer closes it,
        /// the partial text is logged and false is returned.
        /// </summary>
        private bool SendAndWaitForResponse(string TxCommand, string OkResponse, string ErrorResponse, out string Response)
        {

            // The timer is armed for TIMEOUT_CHECK ms. If it fires, TimeoutTimerCallback closes
            // comm when expectedResponses is above zero or a text response is still expected.
            timeoutTimer.Change(TIMEOUT_CHECK, 0);
            expectResponse = true;
            // Text accumulates across reads, so a marker split over two reads is still found.
            Response = "";


            if (TxCommand != null) {

                // A failed write returns false at once, leaving the timer armed and expectResponse
                // set.
                if (!comm.WriteCommand(TxCommand))
                {
                    return false;
                }
            }

            while (true) {


                // Spins while the link is open and no data is waiting. Once comm is closed the
                // loop falls through to the check below and returns false.
                if (comm.IsOpen() && (comm.DataAvailable() == false)) {
                    continue;
                }

                if (expectResponse)
                {
                    // Wait for response string
                    if ((!comm.IsOpen() || !expectResponse) ) {
                        Trace.WriteLineIf(Config.LogComm, Response);
                        return false;
                    }
                    Response += comm.Read();

                    // Both markers end the wait. The return value is decided by OkResponse alone,
                    // so text holding both markers still gives true.
                    if (ErrorResponse != null)
                    {
                        if (Response.Contains(ErrorResponse))
                        {
                            break;
                        }
                    }

                    if (Response.Contains(OkResponse))
                    {
                        break;
                    }
                }

            }
            Trace.WriteLineIf(Config.LogComm, Response);
            // Clearing the flag and disarming the timer keep the pending timer callback from
            // closing a link that has already answered.
            expectResponse = false;
            timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
            return (Response.Contains(OkResponse));
        }

        /// <summary>
        /// Reconnect path run by AutoReconnectTimer_Tick. Stop comes first so both worker threads
        /// have exited before the queues are cleared. The event is reset and the stored reply
        /// dropped so a later wait cannot match a reply from the old session.
        /// </summary>
        private void Reset()
        {
            EslNetworkController.LogMessage(this, "Reset()");
            Stop();

            lock (txQueu)
            {
                txQueu.Clear();
            }

            lock (rxQueu)
            {
                rxQueu.Clear();
            }

            rxBsEvent.Reset();
            rxBsResponse = null;

            Start();
        }

        public IPAddress IpAddress
        {
            get
            {
                return _IpAddress;
            }
            set
            {
                _IpAddress = value;
            }
        }


        /// <summary>
        /// Runs on RxEventThread for every dequeued command. An ESL command is routed to its label,
        /// creating the label for a few command ids. A BS command updates cached station data,
        /// raises the completion event, signals rxBsEvent and marks the station connected.
        /// </summary>
        private void HandleBaseStationCommand(Cmd cmd)
        {
            ET350_Label esl = null;

            if (cmd.Type == CmdType.ESL) {
                // The label key is the MAC built from the command's mac field.
                var mac = new MAC_Address(((EslCmd)cmd).mac);

                lock (_LabelList)
                {

                    var EslCmdId = (EslCmdId)cmd.CmdId;

                    if (!_LabelList.ContainsKey(mac.Int64))
                    {
                        // An unknown MAC is added only for these five command ids. Any other
                        // command from an unlisted label leaves esl null and is dropped.
                        if (EslCmdId == Mivanix.EslControl.EslCmdId.ASSOCIATE ||
                            EslCmdId == Mivanix.EslControl.EslCmdId.DISASSOCIATE ||
                            EslCmdId == Mivanix.EslControl.EslCmdId.INFO ||
                            EslCmdId == Mivanix.EslControl.EslCmdId.ACTIVE_POLL_INTERVAL ||
                            EslCmdId == Mivanix.EslControl.EslCmdId.REACTIVATE_EVENT)
                        {

                            esl = new ET350_Label(this, mac);
                            _LabelList.Add(esl.MAC.Int64, esl);
                            // A new label starts as ASSOCIATED. ProcessEslCommand below then
                            // handles the command that introduced it.
                            esl.Status = EslStatus.ASSOCIATED;
                        }
                    }
                    else
                    {
                        esl = _LabelList[mac.Int64];
                        // Every command from a known label sets POLLING before processing,
                        // replacing whatever status it had.
                        esl.Status = EslStatus.POLLING;
                    }
                }

                if (esl != null)
                {
                    esl.ProcessEslCommand(cmd, this);
                }
            }
            else if (cmd.Type == CmdType.BS)
            {
                var id = (BsCmdId)cmd.CmdId;
                bool infoChanged = false;

                switch (id)
                {
                    case BsCmdId.RESET:
                        OnBaseStationResetEvent();
                        break;

                    case BsCmdId.MAC_ADDRESS:
                        {
                            // A MAC is accepted only with exactly 8 data bytes. When _mac is null,
                            // the lifted comparison against null is true, so the first MAC is
                            // stored and marked changed. A different MAC after one was known also
                            // raises the reset event.
                            if ((cmd.Data?.Length ?? 0) == 8)
                            {
                                MAC_Address newMac = new MAC_Address(cmd.Data, 0);
                                if (newMac.Int64 != _mac?.Int64)
                                {
                                    infoChanged = true;
                                    if (_mac != null)
                                        OnBaseStationResetEvent();
                                    _mac = newMac;
                                }
                            }
                        }
                        break;

                    case BsCmdId.LOCAL_NAME:
                        {
                            if ((cmd.Data?.Length ?? 0) > 0)
                            {
                                StringBuilder nameString = new StringBuilder(cmd.Data.Length);
                                // Each byte becomes one char, so bytes 0x41 0x42 give "AB". Only a
                                // change from the cached name sets infoChanged.
                                foreach (byte b in cmd.Data)
                                    nameString.Append((char)b);
                                if (!nameString.ToString().Equals(_name))
                                {
                                    infoChanged = true;
                                    _name = nameString.ToString();
                                }
                            }
                        }
                        break;

                    case BsCmdId.VERSION:
                        {
                            if ((cmd.Data?.Length ?? 0) > 1)
                            {

                                int bytePos = 0;
                                BinArray.ReadByte(cmd.Data, ref bytePos);

                                StringBuilder versionString = new StringBuilder(cmd.Data.Length - 1);
                                foreach (byte b in cmd.Data)
                                    versionString.Append((char)b);
                                if (!versionString.ToString().Equals(_version))
                                {
                                    infoChanged = true;
                                    _version = versionString.ToString();
                                }
                            }
                        }
                        break;

                    // RF_CHANNEL, PAN_ID and unlisted ids return here, so they raise no completion
                    // event, do not signal rxBsEvent and do not touch the connection state.
                    case BsCmdId.RF_CHANNEL:
                    case BsCmdId.PAN_ID:
                        return;

                    default:
                        return;
                }
                // Reached for RESET, MAC_ADDRESS, LOCAL_NAME and VERSION. The completion event is
                // raised before rxBsEvent is signalled, so event handlers see the updated cached
                // values first.
                OnBaseStationCommandCompleteEvent((BaseStationCmd)cmd, infoChanged);

                rxBsResponse = (BaseStationCmd)cmd;
                rxBsEvent.Set();
                OnBaseStationConnectionEvent(true);
            }
        }


        #region Rx, Tx threads that handle communication

        /// <summary>
        /// Send-and-receive loop. Each queued command goes out as "&lt;", the lowercase hex of
        /// ToByteArray, and CR LF. An incoming packet starts with '&gt;', then six header
        /// characters whose last two give the payload length in bytes as hex, then twice that many
        /// payload characters. All of these characters are hex-decoded into bytes.
        /// </summary>
        private void ESLCommThread_DoWork(object sender) {

            var bsStation = (ET350_BaseStation)sender;

            Cmd rxCmd;
            Cmd txCmd=null;

            while (!bsStation.StopThreads)
            {
                try {

                    // With a closed or missing link the loop does nothing and spins until
                    // StopThreads is set.
                    if (comm?.IsOpen() ?? false)
                    {
                        if ((txQueu.Count > 0) && (txHold == false))
                        {

                            do
                            {
                                lock (txQueu)
                                {
                                    txCmd = txQueu.Peek();
                                }
                                // A command stays at the head of the queue until it has been
                                // written, so a concurrent Enqueue cannot overtake it.
                                byte[] result = txCmd.ToByteArray();


                                StringBuilder hex = new StringBuilder(result.Length * 2 + 1);
                                hex.Append("<");
                                foreach (byte b in result)
                                {
                                    hex.AppendFormat("{0:x2}", b);
                                }

                                // If the link closed since the outer check, the command is still
                                // logged and dequeued below, without being written.
                                if (comm.IsOpen())
                                {
                                    comm.Write(hex.ToString() + "\r\n");
                                }

                                EslNetworkController.WriteLnIf(Config.LogComm, ">> " + comm.GetName() + " " + txCmd.ToString());

                                // Each BS command re-arms the 5 s watchdog and counts one expected
                                // reply. For example, RequestAllSettings queues three commands, so
                                // three replies must arrive within 5 s of the last send.
                                if (txCmd.Type == CmdType.BS)
                                {
                                    timeoutTimer.Change(TIMEOUT_CHECK, 0);
                                    expectedResponses++;
                                }

                                lock (txQueu)
                                {
                                    txQueu.Dequeue(txCmd);
                                }
                            }
                            while ((txQueu.Count > 0) && (txHold == false));

                        }

                        if (comm.DataAvailable())
                        {
                            var recieveBuff = new byte[510];

                            // One byte is read at a time. Bytes other than '>' are dropped, which
                            // skips to the next packet start.
                            comm.Read(recieveBuff, 0, 1);

                            if (recieveBuff[0] == '>')
                            {
                                var len_text = "";

                                // The six header characters overwrite index 0, so the '>' is not
                                // kept. The inner wait throws IOException if the thread is
                                // stopping or the link drops, and the catch at the end of the loop
                                // logs it.
                                for (int i = 0; i < 6; i++)
                                {
                                    while (!comm.DataAvailable()) { if (bsStation.StopThreads || !comm.IsOpen()) throw new IOException("Link lost while reading packet"); };
                                    comm.Read(recieveBuff, i, 1);
                                }

                                // The length comes from header characters 4 and 5. For example,
                                // "0A" gives 10 payload bytes, so 20 more characters are read into
                                // index 6 to 25.
                                len_text += (char)recieveBuff[4];
                                len_text += (char)recieveBuff[5];
                                int len;

                                try
                                {
                                    len = Convert.ToInt32(len_text, 16);
                                }
                                catch
                                {
                                    EslNetworkController.LogMessage(this, "Invalid packet: " + (char)recieveBuff[0]
                                        + (char)recieveBuff[1] + (char)recieveBuff[2] + (char)recieveBuff[3] + (char)recieveBuff[4]
                                        + (char)recieveBuff[5] + (char)recieveBuff[6]);
                                    // An unparsable length abandons this packet. The header
                                    // characters already read are consumed.
                                    continue;
                                }

                                // The 510-byte buffer limits the payload to 252 bytes, because 6 +
                                // 252 × 2 = 510.
                                if (6 + (len * 2) > recieveBuff.Length)
                                {
                                    EslNetworkController.LogMessage(this, "Invalid packet length: " + len);
                                    continue;
                                }

                                for (int i = 6; i < (6 + (len * 2)); i++)
                                {
                                    while (!comm.DataAvailable()) { if (bsStation.StopThreads || !comm.IsOpen()) throw new IOException("Link lost while reading packet"); };
                                    comm.Read(recieveBuff, i, 1);
                                }


                                // The buffer is new for each packet, so the unused tail is zero
                                // and the NUL removal drops it. CR and LF are removed as well,
                                // leaving only hex pairs.
                                var text = Encoding.UTF8.GetString(recieveBuff);
                                text = text.Replace("\r", "");
                                text = text.Replace("\n", "");
                                text = text.Replace("\0", "");

                                // Hex pairs are written back over the start of the buffer. In the
                                // example above, 26 characters become 13 bytes, the first of which
                                // comes from the first two header characters.
                                for (int i = 0; i < text.Length; i += 2)
                                {
                                    recieveBuff[i / 2] = Convert.ToByte(text.Substring(i, 2), 16);
                                }

                                // Only a first byte equal to 'B' or 'E' is accepted. A valid
                                // packet resets the ping countdown, and on the first packet after
                                // a disconnect it marks the station connected, which queues
                                // RequestAllSettings.
                                if ((recieveBuff[0] == (byte)'B') || recieveBuff[0] == (byte)'E')
                                {
                                    PingBaseStation = PING_INTERVAL;
                                    OnBaseStationConnectionEvent(true);
                                    rxCmd = Cmd.Create(recieveBuff);

                                    EslNetworkController.WriteLnIf(Config.LogComm, "<< " + comm.GetName() + " " + rxCmd.ToString());

                                    if (rxCmd.Type == CmdType.ESL)
                                    {

                                        lock (rxQueu)
                                        {
                                            rxQueu.Enqueue(rxCmd);
                                        }
                                        rxQueuEvent.Set();
                                    }
                                    else
                                    {
                                        // The watchdog is disarmed when the outstanding count
                                        // reaches zero, or at once for a reply that was not
                                        // counted. With three outstanding, the timer keeps running
                                        // until the third reply.
                                        if (expectedResponses > 0)
                                        {
                                            if (--expectedResponses==0)
                                            {
                                                timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                                            }
                                        }
                                        else
                                        {
                                            timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
                                        }
                                        rxBsResponse = (BaseStationCmd)rxCmd;

                                        lock (rxQueu)
                                        {
                                            rxQueu.Enqueue(rxCmd);
                                        }
                                        rxQueuEvent.Set();
                                    }
                                }
                                else
                                {
                                    EslNetworkController.WriteLnIf(Config.LogComm, $"Invalid packer start ({recieveBuff[0]:X2})");
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    EslNetworkController.LogMessage(this, "Communication: " + ex.Message);
                }

            }
            // Runs once after the loop ends. The loop itself never blocks, so an Interrupt from
            // Stop stays pending until this sleep, which throws at once, and the catch absorbs it.
            try
            {
                Thread.Sleep(1);
            }
            catch (ThreadInterruptedException) { }
        }
        #endregion



        /// <summary>
        /// Called from several threads. The comm thread picks the command up on its next pass
        /// unless txHold is set.
        /// </summary>
        internal void EnqueueCmd(Cmd cmd)
        {
            txQueu.Enqueue(cmd);
        }


        /// <summary>
        /// Stores the progress callback and the parameters and then starts the upload. Completion
        /// is reported later through FirmwareUploadCallback.
        /// </summary>
        public void BeginFirmwareUpdate(string name, FirmwareUpdateProgress UpdateProgress)
        {
            EslNetworkController.LogMessage(this, "BeginFirmwareUpdate(" + name + ")");
            UpdateParams = new FirmwareUpdateParams() { FileName = name, BaseStation = this };
            UpdateProgressCallBack = UpdateProgress;
            UploadFirmwareFile(UpdateParams);
        }

        /// <summary>
        /// Handles SFTP completions. A null label means a firmware file rather than a label image.
        /// When the uploaded name contains "IBC", SendReset triggers a reconnect, and Start then
        /// finds the staged file in the same ET350 directory that UploadFirmwareFile targets.
        /// </summary>
        internal void FirmwareUploadCallback(string filename, EslLabel esl)
        {
            if (esl == null)
            {
                _FirmwareLoaded = Path.GetFileName(filename);
                CallUpdateProgressCallBack(UpdateParams, FirmwareUpdateState.UploadFirmwareComplete, 100);
                if (_FirmwareLoaded.ToUpper().Contains("IBC"))
                {
                    SendReset();
                }
            }
        }

        /// <summary>
        /// Always records the progress. Without a callback or parameters, error, abort and
        /// completion are logged. With a callback, any of those three final states clears it, so
        /// later progress is not reported to the old caller.
        /// </summary>
        private void CallUpdateProgressCallBack(FirmwareUpdateParams p, FirmwareUpdateState state, uint progress)
        {
            FirmwareUpdateProgress = (int)progress;
            if ((UpdateProgressCallBack == null) || (p == null))
            {
                switch (state)
                {
                    case FirmwareUpdateState.UploadError:
                    case FirmwareUpdateState.UploadAborted:
                        EslNetworkController.LogException(this, "Firmware update: " + p?.Message);
                        break;
                    case FirmwareUpdateState.UploadFirmwareComplete:
                        EslNetworkController.LogMessage(this, "Firmware update completed");
                        break;
                }
            }
            else
            {
                UpdateProgressCallBack(p, state, progress);
                switch (state)
                {
                    case FirmwareUpdateState.UploadError:
                    case FirmwareUpdateState.UploadAborted:
                    case FirmwareUpdateState.UploadFirmwareComplete:
                        UpdateProgressCallBack = null;
                        break;
                }
            }
        }


        /// <summary>
        /// Always returns -2 and sends nothing.
        /// </summary>
        public int ReactivateESLs(bool enable, int time)
        {
            return -2;
        }

        public int ReactivateESLs(bool enable, int time, MAC_Address RangeStart, MAC_Address RangeEnd, EslVariant Variant)
        {
            return -2;
        }

        /// <summary>
        /// Always returns -1 and sends nothing.
        /// </summary>
        public int RfTestmode(ushort time, Byte channel, RfTestMode mode)
        {
            return -1;
        }

        public int RfTestmode(ushort time, Byte channel, RfTestMode mode, Byte on_time, Byte off_time)
        {
            return -1;
        }

        public UInt16? Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                _channel = value;
            }
        }

        public bool Connected
        {
            get
            {
                return _connected;
            }
        }

        public int Count
        {
            get
            {
                return _LabelList.Count;
            }
        }

        /// <summary>
        /// Always 0.
        /// </summary>
        public int HeapMemoryLeft
        {
            get
            {
                return 0;
            }
        }

        #region Command

        /// <summary>
        /// The label decides whether it accepts the request. Only an accepted request raises the
        /// queued event and sets FIRMWARE_UPDATE_STARTED.
        /// </summary>
        internal bool FirmwareUpdateRequest(EslLabel e)
        {
            if (!e.RequestFirmwareUpdate())
            {
                return false;
            }

            OnEslFirmwareUpdateQueued(e);
            return true;
        }
        #endregion

        #region Remove

        public void Purge()
        {
            EslNetworkController.LogMessage(this, "Purge()");
            Purge(null);
        }

        internal void Purge(EslLabel esl)
        {

        }
        #endregion

        #region Associate

        internal void OnAssociateEvent(EslLabel e)
        {
            EslNetworkController.LogMessage(e, "OnAssociateEvent()");
            e.Status = EslStatus.ASSOCIATED;
            EslEventArgs arg = new EslEventArgs { esl = e, Associated = true };
            EslAssociateEvent?.Invoke(this, arg);
        }

        #endregion Associate

        #region CmdComplete

        /// <summary>
        /// InfoChanged is always true for label command completions, unlike station completions,
        /// which pass the computed flag.
        /// </summary>
        internal void OnCommandCompleteEvent(EslLabel e, EslCmdId CmdId, byte[] data)
        {
            EslEventArgs arg = new EslEventArgs
            {
                esl = e,
                data = data,
                CommandCompleted = true,
                InfoChanged = true
            };

            EslCommandEvent?.Invoke(this, arg);
        }

        #endregion CmdComplete

        #region Disassociate

        /// <summary>
        /// Removal is by value. IndexOfValue is a linear search over the list.
        /// </summary>
        internal void RemoveFromLabelList(ET350_Label e)
        {
            lock (_LabelList)
            {
                if (_LabelList.ContainsValue(e))
                    _LabelList.RemoveAt(_LabelList.IndexOfValue(e));
            }
        }

        /// <summary>
        /// The label is removed first, so later scans no longer see it. Pending firmware or image
        /// work raises its error event before the status is set. DISASSOCIATED then replaces
        /// IMAGE_UPDATE_FAILED, while DEACTIVATED, ADDRESS_CHANGED and REACTIVATED are kept for the
        /// event.
        /// </summary>
        internal void OnDisassociateEvent(ET350_Label e)
        {
            RemoveFromLabelList(e);

            if (e.IsFirmwareDirty)
            {
                OnEslFirmwareUpdateError(e, EslCmdError.SOFTWARE_UPDATE_ERROR);
            }

            if (e.IsBusy)
            {
                OnImageUpdateError(e, EslCmdError.UNKNOWN, null);
            }

            if (e.Status != EslStatus.DEACTIVATED && e.Status != EslStatus.ADDRESS_CHANGED && e.Status != EslStatus.REACTIVATED)
            {
                e.Status = EslStatus.DISASSOCIATED;
            }

            EslEventArgs arg = new EslEventArgs { esl = e, Disassociated = true };
            EslAssociateEvent?.Invoke(this, arg);
        }
        #endregion Disassociate

        #region Poll

        /// <summary>
        /// A poll is forwarded only for labels that have ForwardPolls set.
        /// </summary>
        internal void OnPollEvent(EslLabel e)
        {
            if (e.ForwardPolls)
            {
                EslEventArgs arg = new EslEventArgs { esl = e, PollReceived = true };
                EslPollEvent?.Invoke(this, arg);
            }

        }
        #endregion Poll

        #region Reactivate


        internal void OnReactivateEvent(ET350_Label e)
        {
            e.Status = EslStatus.REACTIVATED;

            EslEventArgs arg = new EslEventArgs { esl = e, Reactivated = true };
            EslReactivateEvent?.Invoke(this, arg);
        }
        #endregion Reactivate

        #region Input

        internal void OnInputEvent(ET350_Label e, byte[] data)
        {
            e.Status = EslStatus.INPUT_RECEIVED;

            EslEventArgs arg = new EslEventArgs { esl = e, data = data, InputReceived = true };
            EslInputEvent?.Invoke(this, arg);
        }
        #endregion Input

        #region Timeout

        /// <summary>
        /// Raised through EslAssociateEvent with PollTimeout and Disassociated both set.
        /// CheckForEslTimeout disassociates the label afterwards, which raises a second event.
        /// </summary>
        private void OnPollTimeOut(ET350_Label e)
        {
            EslNetworkController.LogMessage(e, "OnPollTimeOut()");

            EslEventArgs arg = new EslEventArgs { esl = e, PollTimeout = true, Disassociated = true };
            EslAssociateEvent?.Invoke(this, arg);
        }

        private void OnCommandTimeout(ET350_Label e)
        {
            EslEventArgs arg = new EslEventArgs { esl = e, CommandTimeout = true };
            e.Status = EslStatus.COMMAND_TIMEOUT;
            EslCommandEvent?.Invoke(this, arg);
        }
        #endregion Timeout

        #region RF test

        internal void OnRfTestCommand(ET350_Label esl, byte[] rf_test_data)
        {
            if (rf_test_data == null || rf_test_data.Length == 0)
                return;
            EslNetworkController.LogMessage(esl, "OnRfTestCommand Label(" + rf_test_data[0] + ")");
            EslEventArgs arg = new EslEventArgs { esl = esl, data = rf_test_data };
            EslRfTestEvent?.Invoke(this, arg);
        }

        #endregion RF test

        #region Update Image

        /// <summary>
        /// Pending SFTP work for the label is purged, and WaitResponse is cleared so
        /// CheckForEslTimeout stops timing the command, before subscribers are told.
        /// </summary>
        internal void OnImageUpdateError(ET350_Label esl, EslCmdError error, byte[] data)
        {
            esl.Status = EslStatus.IMAGE_UPDATE_FAILED;

            EslEventArgs arg = new EslEventArgs { esl = esl, error = error, data = data, ImageUpdateFailed = true };
            sftpClient.Purge(esl);
            esl.WaitResponse = EslCmdFlag.None;
            EslImageUpdateEvent?.Invoke(this, arg);
        }

        #endregion Update Image

        #region Firmware update

        /// <summary>
        /// The exception is logged only when no handler is subscribed.
        /// </summary>
        internal void OnEslFirmwareUpdateError(EslLabel esl, EslCmdError error)
        {
            EslEventArgs arg = new EslEventArgs { FirmwareUpdateFailed = true, esl = esl, error = error };
            esl.Status = EslStatus.FIRMWARE_UPDATE_FAILED;
            EslFirmwareUpdateEvent?.Invoke(this, arg);
            if (EslFirmwareUpdateEvent == null)
            {
                EslNetworkController.LogException(esl, "OnEslFirmwareUpdateError(" + error + ")");
            }
        }

        internal void OnEslFirmwareUpdateQueued(EslLabel esl)
        {
            EslNetworkController.LogMessage(esl, "OnEslFirmwareUpdateQueued()");
            EslEventArgs arg = new EslEventArgs { FirmwareUpdateQueued = true, esl = esl };
            esl.Status = EslStatus.FIRMWARE_UPDATE_STARTED;
            EslFirmwareUpdateEvent?.Invoke(this, arg);
        }

        #endregion FirmwareUpdate


        #region Error report

        internal void OnEslErrorReport(EslLabel esl, EslCmdError error, byte[] data)
        {
            // data must not be null. An empty array is logged as "-", otherwise its first byte is
            // shown.
            EslNetworkController.LogException(esl, "OnEslErrorReport(" + error.ToString() + ", " + (data.Length == 0 ? "-" : data[0].ToString()) + ")");
            EslEventArgs arg = new EslEventArgs { esl = esl, data = data, error = error };
            EslErrorEvent?.Invoke(this, arg);
        }
        #endregion Error report

        #region ImageUpdate

        internal void OnImageUpdateEvent(EslLabel e)
        {
            EslEventArgs arg = new EslEventArgs
            {
                esl = e,
                ImageUpdateCompleted = true,
                data = new byte[] { (byte)e.ImageId.Value }
            };
            e.Status = EslStatus.IMAGE_UPDATE_COMPLETED;
            EslImageUpdateEvent?.Invoke(this, arg);
        }
        #endregion ImageUpdate

        #region BaseStationEvents

        public event EventHandler<EslEventArgs> BaseStationResetEvent;

        internal void OnBaseStationResetEvent()
        {
            BaseStationResetEvent?.Invoke(this, new EslEventArgs());
        }

        /// <summary>
        /// The event data is the command id followed by the command's data bytes. For example, a
        /// VERSION reply with 5 data bytes gives a 6-byte array.
        /// </summary>
        internal void OnBaseStationCommandCompleteEvent(BaseStationCmd Cmd, bool infoChanged)
        {
            byte[] data = new byte[1 + (Cmd.Data != null ? Cmd.Data.Length : 0)];
            data[0] = (byte)Cmd.CmdId;
            if (Cmd.Data != null)
                Array.Copy(Cmd.Data, 0, data, 1, Cmd.Data.Length);

            EslEventArgs arg = new EslEventArgs
            {
                esl = null,
                CommandCompleted = true,
                InfoChanged = infoChanged,
                data = data
            };

            BaseStationCommandEvent?.Invoke(this, arg);
        }

        public event EventHandler<EslEventArgs> BaseStationTimeoutEvent;

        /// <summary>
        /// Reached from the timed SendAndWaitForResponse overload when no reply comes. If a text
        /// exchange is pending it also closes comm, which ends that wait with false.
        /// </summary>
        void OnBaseStationTimeoutEvent(BsCmdId CmdId)
        {
            LogException("Connection timed out");
            EslEventArgs arg = new EslEventArgs();
            arg.error = EslCmdError.TIMEOUT_ERROR;
            arg.data = new byte[] { (byte)CmdId };

            OnBaseStationConnectionEvent(false);
            if (expectResponse == true) {
                comm.Close();
                expectResponse = false;

            }

            BaseStationTimeoutEvent?.Invoke(this, arg);
        }

        public event EventHandler<EslEventArgs> EslImageUpdateRequestEvent;

        internal void OnEslImageUpdateRequestEvent()
        {

            EslImageUpdateRequestEvent?.Invoke(this, new EslEventArgs());
        }

        /// <summary>
        /// Acts only on a change. Connecting clears LastException and queues requests for the MAC,
        /// name and version. Disconnecting forgets the loaded firmware and disassociates every
        /// label, raising their events before the connection event.
        /// </summary>
        internal void OnBaseStationConnectionEvent(bool connected)
        {
            if (_connected == connected)
                return;

            _connected = connected;
            if (connected)
            {
                LastException = null;
                RequestAllSettings();
            }
            else
            {
                _FirmwareLoaded = null;
                DisassociateAllLabels();
            }

            BaseStationConnectionEvent?.Invoke(this, new EslEventArgs());
        }


        internal void OnEslFirmwareUpdateCompleteEvent(EslLabel e)
        {
            EslEventArgs arg = new EslEventArgs { esl = e, FirmwareUpdateCompleted = true, FirmwareUpdateQueued = false };
            e.Status = EslStatus.FIRMWARE_UPDATE_COMPLETED;
            EslFirmwareUpdateEvent?.Invoke(this, arg);
            if (EslFirmwareUpdateEvent == null)
            {
                EslNetworkController.LogException(e, "OnEslFirmwareUpdateCompleteEvent()");
            }
        }

        /// <summary>
        /// The same text twice in a row is logged first as an exception and then as a message. A
        /// different text is logged as an exception again.
        /// </summary>
        private void LogException(string Exception)
        {
            if (LastException == null || !LastException.Equals(Exception))
            {
                EslNetworkController.LogException(this, "ET350 " + Exception);
                LastException = Exception;
            }
            else
            {
                EslNetworkController.LogMessage(this, "ET350 " + Exception);
            }
        }

        public event EventHandler<EslEventArgs> BaseStationConnectionEvent;
        public event EventHandler<EslEventArgs> BaseStationCommandEvent;

        public event EventHandler<EslEventArgs> EslAssociateEvent;
        public event EventHandler<EslEventArgs> EslPollEvent;
        public event EventHandler<EslEventArgs> EslReactivateEvent;
        public event EventHandler<EslEventArgs> EslInputEvent;

        public event EventHandler<EslEventArgs> EslCommandEvent;

        public event EventHandler<EslEventArgs> EslRfTestEvent;

        public event EventHandler<EslEventArgs> EslFirmwareUpdateEvent;

        public event EventHandler<EslEventArgs> EslErrorEvent;

        public event EventHandler<EslEventArgs> EslImageUpdateEvent;


        #endregion BasStationEvent

        public string[] GetStats()
        {
            return stats;
        }

        /// <summary>
        /// Queues three BS commands without waiting. Their replies update _mac, _name and _version
        /// on RxEventThread later.
        /// </summary>
        internal void RequestAllSettings()
        {
            try
            {

                GetMac();
                GetLocalName();
                GetVersion();
            }
            catch (Exception ex)
            {

                EslNetworkController.LogException(this, ex.Message);
            }
        }


        #region Mac

        public MAC_Address MAC
        {
            get
            {
                return _mac;
            }
            set
            {
                _mac = value;
            }
        }

        /// <summary>
        /// Returns the cached MAC from before this request, because the reply arrives
        /// asynchronously.
        /// </summary>
        private MAC_Address GetMac()
        {
            var cmd = new BaseStationCmd(BsCmdId.MAC_ADDRESS);
            SendAndWaitAsync(cmd);

            return _mac;
        }

        #endregion MAC

        #region Name

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        private string GetLocalName()
        {
            var cmd = new BaseStationCmd(BsCmdId.LOCAL_NAME)
            {
                Data = new byte[0]
            };
            SendAndWaitAsync(cmd);

            return _name;
        }

        #endregion Name

        #region PAN/LAN ID

        public UInt16? PanId
        {
            get
            {
                return _panId;
            }
            set
            {
                _panId = value;
            }
        }

        public UInt16? LanId
        {
            get
            {
                return _lanId;
            }
            set
            {
                _lanId = value;
            }
        }

        #endregion PAN/LAN ID

        #region Port
        public UInt16 Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }
        #endregion Port

        #region Scan

        public bool Scan(out byte[] data)
        {
            data = new byte[0];
            return false;
        }

        public bool Scan(int start, int end, out byte[] data)
        {
            data = new byte[0];
            return false;
        }


        #endregion Scan



        /// <summary>
        /// Marks the station disconnected and closes the link. The reconnect is scheduled even if
        /// closing throws.
        /// </summary>
        public void SendReset()
        {
            try
            {   
                OnBaseStationConnectionEvent(false);
                if (comm?.IsOpen() ?? false) {
                    comm.Close();
                }
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException("ET350 Send reset: " + ex.Message);
            }
            ScheduleReconnect();


        }

        #region Encryption

        public bool EnableEncryption(byte[] Key)
        {
            return false;
        }

        public bool DisableEncryption(byte[] Key)
        {
            return false;
        }
        #endregion Encryption

        /// <summary>
        /// Threads are interrupted so that blocking waits end, and then awaited. The SFTP worker
        /// is told to stop and gets only a single short sleep.
        /// </summary>
        public void Stop()
        {
            // The reconnect timer is disposed and set to null so ScheduleReconnect becomes a no-op
            // until Start creates a new one.
            if (AutoReconnectTimer != null)
            {
                AutoReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                AutoReconnectTimer.Dispose();
                AutoReconnectTimer=null;
            }
    
            TimeoutCheck?.Dispose();
            PingTimer?.Dispose();

            StopThreads = true;

            sftpClient?.SftpClient_Stop();
            // Interrupt ends RxEventThread's wait on rxQueuEvent. Both threads then see
            // StopThreads and leave their loops.
            RxEventThread?.Interrupt();
            ESLCommThread?.Interrupt();

            if (sftpClient?.SftpSessionThread?.IsAlive ?? false)
            {
                Thread.Sleep(1);
            }
            while (RxEventThread?.IsAlive ?? false)
            {
                Thread.Sleep(1);
            };
            while (ESLCommThread?.IsAlive ?? false)
            {
                Thread.Sleep(1);
            };

            // The link is closed after the threads have exited, so the comm thread cannot be
            // inside a read at this point.
            if (comm?.IsOpen() ?? false)
            {
                comm.Close();
            }
            sftpClient?.Disconnect();

            OnBaseStationConnectionEvent(false);
        }

        /// <summary>
        /// A snapshot is taken under the lock and the events are raised outside it, since
        /// OnDisassociateEvent takes the same lock. The outer loop repeats while labels remain,
        /// which also covers labels added during the events.
        /// </summary>
        public void DisassociateAllLabels()
        {
            while (Count > 0)
            {
                var tmpList = new List<ET350_Label>();
                lock (_LabelList)
                {
                    foreach (var m in _LabelList)
                    {
                        tmpList.Add(m.Value);
                    }
                }

                foreach (var e in tmpList)
                {
                    OnDisassociateEvent(e);
                }
                tmpList.Clear();
            }
        }

        public Nullable<bool> DynamicPollIntervals
        {
            get
            {
                return null;
            }
            set { }
        }

        public Nullable<bool> RadioTuning_SERange
        {
            get
            {
                return null;
            }
            set { }
        }


        public string Version
        {
            get
            {
                return _version;
            }
        }
        private string GetVersion()
        {
            var cmd = new BaseStationCmd(BsCmdId.VERSION)
            {
                Data = new byte[0]
            };
            SendAndWaitAsync(cmd);

            return _version;
        }

        /// <summary>
        /// Does not wait. It resets rxBsEvent and queues the command, and the reply is handled on
        /// RxEventThread.
        /// </summary>
        private void SendAndWaitAsync(BaseStationCmd cmd)
        {
            rxBsEvent.Reset();
            EnqueueCmd(cmd);
        }

        /// <summary>
        /// Waits up to timeout ms. A reply with a different CmdId gives false without a timeout
        /// event. No reply raises the timeout event and gives false.
        /// </summary>
        private bool SendAndWaitForResponse(BaseStationCmd cmd, int timeout)
        {
            rxBsEvent.Reset();
            EnqueueCmd(cmd);

            if (rxBsEvent.WaitOne(timeout))
            {
                if (rxBsResponse.CmdId != cmd.CmdId)
                    return false;

                OnBaseStationConnectionEvent(true);

                return true;
            }
            else
            {
                OnBaseStationTimeoutEvent(cmd.CmdId);
                rxBsEvent.Reset();
            }
            return false;
        }

        public bool HasFirmwareLoaded
        {
            get
            {
                return !string.IsNullOrEmpty(_FirmwareLoaded);
            }
        }

        public string FirmwareLoaded
        {
            get
            {
                return _FirmwareLoaded;
            }
        }

        public EslVariant FirmwareVariantLoaded
        {
            get
            {
                return EslVariant;
            }
        }

        public string LoadedFirmwareVersion
        {
            get;
        }

        public EslLoadVars EslLoadConfig { get; set; }

        public override string ToString()
        {
            return IpAddress.ToString();
        }


        public string VariantAsText
        {
            get
            {
                return Variant.ToString();
            }
        }

        public int EncryptionStatus { get; }

        bool EslBaseStation.StopThreads
        {
            get
            {
                return StopThreads;
            }

            set
            {
                StopThreads = value;
            }
        }

        /// <summary>
        /// Setting true restarts a 10 s one-shot timer that later sets the flag back to false.
        /// Setting false clears the flag without stopping the timer.
        /// </summary>
        public bool EnergyScanning
        {
            get
            {
                return _EnergyScanning;
            }
            set
            {
                if (value)
                {
                    if (EnergyScanHandler == null)
                    {
                        EnergyScanHandler = new System.Timers.ElapsedEventHandler((object source, System.Timers.ElapsedEventArgs e) =>
                        {
                            EnergyScanTimer.Enabled = false;
                            _EnergyScanning = false;
                        });
                        EnergyScanTimer.Elapsed += EnergyScanHandler;
                        EnergyScanTimer.Interval = 10000;
                        EnergyScanTimer.AutoReset = false;
                    }

                    EnergyScanTimer.Interval = 10000;
                    EnergyScanTimer.Enabled = true;
                }

                _EnergyScanning = value;
            }

        }
        /// <summary>
        /// Same 10 s one-shot behaviour as EnergyScanning, applied to _Reactivating.
        /// </summary>
        public bool Reactivating
        {
            get
            {
                return _Reactivating;
            }
            set
            {
                if (value)
                {
                    if (ReactivateHandler == null)
                    {
                        ReactivateHandler = new System.Timers.ElapsedEventHandler((object source, System.Timers.ElapsedEventArgs e) =>
                        {
                            ReactivateTimer.Enabled = false;
                            _Reactivating = false;
                        });
                        ReactivateTimer.Elapsed += ReactivateHandler;
                        ReactivateTimer.Interval = 10000;
                        ReactivateTimer.AutoReset = false;
                    }

                    ReactivateTimer.Interval = 10000;
                    ReactivateTimer.Enabled = true;
                }

                _Reactivating = value;

            }

        }

        public bool ExternallyConnected { get; set; }

        /// <summary>
        /// Waits for rxQueuEvent and then drains everything queued. Several Set calls before the
        /// wait collapse into one wake-up, and the drain loop still handles every command. The
        /// interrupt from Stop breaks the wait, and the StopThreads check then ends the loop.
        /// </summary>
        private void RxEventThread_DoWork(object sender)
        {
            var bsStation = (ET350_BaseStation)sender;

            do
            {
                try
                {
                    rxQueuEvent.WaitOne();

                    while (rxQueu.Count > 0)
                    {
                        Cmd cmd;
                        lock (rxQueu)
                        {
                            cmd = rxQueu.Dequeue();
                        }

                        HandleBaseStationCommand(cmd);
                    }
                }
                catch (ThreadInterruptedException)
                {
                }
                catch (Exception ex)
                {
                    EslNetworkController.LogMessage(this, "RxEventThread: " + ex.Message);
                }
            } while (!bsStation.StopThreads);
        }

        /// <summary>
        /// The timer fires once per arming. If BS replies are still outstanding, or a text
        /// response is still expected, the counter is reset and the link is closed. The ping then
        /// sees the closed link and triggers a reconnect.
        /// </summary>
        private void TimeoutTimerCallback(object stateInfo)
        {
            // The send hold is released whether or not replies are outstanding.
            txHold = false;
            timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
            if (expectedResponses>0 || expectResponse)
            {
                expectedResponses = 0;
                // Closing the link makes the text wait return false, and the next ping schedules a
                // reconnect.
                comm.Close();
            }
            EslNetworkController.LogMessage(this, "No response from base station");
        }

        /// <summary>
        /// Runs every 5 s on the thread pool. Labels already in a leaving status, or newly timed
        /// out, are collected and disassociated after the scan. The timeout is 15 min since the
        /// last poll, or earlier when PollTimeout × ActivePollInterval seconds have passed and at
        /// least 5 min have passed. For example, 3 × 120 s gives 6 min, while 1 × 60 s is held at 5
        /// min.
        /// </summary>
        private void CheckForEslTimeout(object state)
        {
            var tmpList = new List<ET350_Label>();
            var eslList = new Dictionary<UInt64, EslLabel>();

            // We need to make sure that the data in the list doesn't change during the iteration, but we also
            // mustn't lock it while it is out of this thred's control (ie disassociating) as that will lock up both.
            lock (_LabelList)
            {
                foreach (var m in _LabelList)
                {
                    eslList.Add(m.Key, m.Value);
                }
            }
            foreach (ET350_Label esl in eslList.Values)
            {
                try {

                    // These statuses are disassociated on the next scan without further checks.
                    if ((esl.Status == EslStatus.DISASSOCIATED) ||
                    (esl.Status == EslStatus.DEACTIVATED) ||
                    (esl.Status == EslStatus.ADDRESS_CHANGED) ||
                    (esl.Status == EslStatus.REACTIVATED))
                    {
                        tmpList.Add(esl);
                    }
                    else if ((esl.Status != EslStatus.POLL_TIMEOUT) &&
                        ((DateTime.UtcNow - esl.LastPoll > TimeSpan.FromMinutes(15))
                        || ((esl.PollTimeout.HasValue)
                            && (DateTime.UtcNow - esl.LastPoll > TimeSpan.FromMinutes(5))
                            && (DateTime.UtcNow - esl.LastPoll > TimeSpan.FromSeconds(esl.PollTimeout.Value * esl.ActivePollInterval))))
                        )
                    {
                        esl.Status = EslStatus.POLL_TIMEOUT;
                        OnPollTimeOut(esl);
                        tmpList.Add(esl);
                    }

                    // Command timeouts use the same limits, measured from CmdStart. A busy label
                    // fails its image update, a pending firmware update fails, and otherwise a
                    // command timeout is raised and WaitResponse is cleared.
                    if (esl.WaitResponse != EslCmdFlag.None)
                    {
                        if ((DateTime.UtcNow - esl.CmdStart > TimeSpan.FromMinutes(15))
                        || ((esl.PollTimeout.HasValue)
                            && (DateTime.UtcNow - esl.CmdStart > TimeSpan.FromMinutes(5))
                            && (DateTime.UtcNow - esl.CmdStart > TimeSpan.FromSeconds(esl.PollTimeout.Value * esl.ActivePollInterval)))
                        ) {

                            if (esl.IsBusy)
                            {
                                esl.Status = EslStatus.COMMAND_TIMEOUT;
                                OnImageUpdateError(esl, EslCmdError.TIMEOUT_ERROR, null);
                            }
                            else
                            {
                                esl.Status = EslStatus.COMMAND_TIMEOUT;
                                if (esl.IsFirmwareDirty)
                                {
                                    OnEslFirmwareUpdateError(esl, EslCmdError.TIMEOUT_ERROR);
                                    Purge(esl);
                                }
                                else
                                {
                                    OnCommandTimeout(esl);
                                    esl.WaitResponse = EslCmdFlag.None;
                                }
                            }
                        }

                    }

                } catch (Exception ex) { Trace.WriteLine("ET350 timeout check: " + ex.Message); }
            }

            if (tmpList.Count > 0)
            {
                foreach (var e in tmpList)
                {
                    OnDisassociateEvent(e);
                }
            }
            tmpList.Clear();
        }

        /// <summary>
        /// Ticks every second. When the countdown reaches zero it reloads to 30, then asks for the
        /// version if the link is open or schedules a reconnect if it is not.
        /// </summary>
        private void PingCallback(Object state) {
            if (PingBaseStation>0) {
                if (--PingBaseStation==0)
                {
                    PingBaseStation = PING_INTERVAL;
                    try
                    {

                        if (comm?.IsOpen() ?? false)
                        {
                            GetVersion();

                        }
                        else
                        {
                            ScheduleReconnect();
                        }
                    }
                    catch (Exception ex) { LogException("ET350 PingCallback: " + ex.Message); }
                }
            }
        }

        /// <summary>
        /// The reconnect fires 5 s later and repeats every 5 s until the tick disarms it. After
        /// Stop the timer is null and nothing is scheduled.
        /// </summary>
        private void ScheduleReconnect()
        {
            EslNetworkController.LogMessage(this, "BaseSation Reset Event");
            if (AutoReconnectTimer != null)
            {
                AutoReconnectTimer.Change(TIMEOUT_CHECK, TIMEOUT_CHECK);
            }
        }

        /// <summary>
        /// The timer is disarmed first so a periodic tick cannot start a second Reset while this
        /// one runs. Reset disposes this timer, and Start creates a new one.
        /// </summary>
        private void AutoReconnectTimer_Tick(object state) {
            try {
                if (AutoReconnectTimer != null)
                {
                    AutoReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                Reset();
                PingBaseStation = 5;
                BaseStationResetEvent?.Invoke(this, new EslEventArgs());
            } catch (Exception ex) { Trace.WriteLine("ET350 reconnect: " + ex.Message); }
        }

        #region Firmware

        /// <summary>
        /// The folder must exist and contain slshow.txt, otherwise an image error is raised. Its
        /// top-level files are uploaded to ET350/Images/ followed by the label's long MAC string.
        /// </summary>
        internal void UploadDirectory(string filepath, ET350_Label esl)
        {

            if (!Directory.Exists(filepath))
            {
                OnImageUpdateError(esl, EslCmdError.IMAGE_CONTENT_ERROR, null);
                return;
            }

            if (!File.Exists(Path.Combine(filepath, "slshow.txt")))
            {
                OnImageUpdateError(esl, EslCmdError.IMAGE_CONTENT_ERROR, null);
                return;
            }

            sftpClient.UploadFiles(Directory.GetFiles(filepath), EslVariant.ToString() + "/Images/" + esl.MAC.ToLongString() + "/", esl);
        }

        /// <summary>
        /// The version is taken from the file name or from the file content. A name containing
        /// "IBC" yields the 8 characters from that point, so "IBCV0102.bin" gives "IBCV0102". Fewer
        /// than 8 characters left throws and is reported as incompatible. A broadcaster file gets a
        /// fixed version text.
        /// </summary>
        internal void UploadFirmwareFile(FirmwareUpdateParams Params)
        {
            if (!File.Exists(Params.FileName))
            {
                Params.Message = Params.FileName + " doesn't exist";
                CallUpdateProgressCallBack(Params, FirmwareUpdateState.UploadError, 0);
                return;
            }

            sftpClient.UploadCompleteEvent += FirmwareUploadCallback;

            if (!File.Exists(Params.FileName))
            {
                Params.Message = Params.FileName + " doesn't exist";
                CallUpdateProgressCallBack(Params, FirmwareUpdateState.UploadError, 0);
                return;
            }

            try
            {
                var filename = Path.GetFileName(Params.FileName);
                if (filename.ToUpper().Contains(SoftwareCode))
                {
                    Params.Version = filename.Substring(filename.ToUpper().IndexOf(SoftwareCode), 8);
                }
                else if (filename.ToLower().Contains("broadcaster"))
                {
                    Params.Version = "broadcaster.bin";
                }
                else
                {

                    uint Pos = 0;
                    // For other files the first nine bytes read from the hex file form the version
                    // text. Its third character selects the variant info, which must be ET350,
                    // ET1002 or ET1100.
                    var hexReader = new IntellHexReader(Params.FileName, 0xFFF80000);

                    if (hexReader.TopAddress < 10)
                        throw new InvalidDataException("File not for this base station");

                    Pos = 0;
                    var version = new StringBuilder(9);
                    version.Append((char)hexReader[Pos]);
                    version.Append((char)hexReader[Pos + 1]);
                    version.Append((char)hexReader[Pos + 2]);
                    version.Append((char)hexReader[Pos + 3]);
                    version.Append((char)hexReader[Pos + 4]);
                    version.Append((char)hexReader[Pos + 5]);
                    version.Append((char)hexReader[Pos + 6]);
                    version.Append((char)hexReader[Pos + 7]);
                    version.Append((char)hexReader[Pos + 8]);

                    Params.Version = version.ToString();

                    var info = EslVariantInfo.Info(Params.Version[2]);
                    if (!(info.Variant == EslVariant.ET350 || info.Variant == EslVariant.ET1002 || info.Variant == EslVariant.ET1100))
                    {
                        Params.Message = "Invalid firmware file (" + Params.FileName + ")";
                        CallUpdateProgressCallBack(Params, FirmwareUpdateState.UploadError, 0);
                        return;
                    }

                }

            }
            catch (Exception ex)
            {
                Params.Message = "Incompatible firmware file (" + ex.Message + ")";
                CallUpdateProgressCallBack(Params, FirmwareUpdateState.UploadError, 0);
                return;
            }
            // The loaded-firmware name is cleared before the upload and set again in
            // FirmwareUploadCallback when the upload completes.
            _FirmwareLoaded = null;
            sftpClient.UploadFiles(new string[] { Params.FileName }, EslVariant + "/", null);
        }

        #endregion Firmware

        #region IDisposable

        /// <summary>
        /// Signal the easy way to dispose the object
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
        #endregion


        #region IComparable

        /// <summary>
        /// Compares IP strings, so the argument must be an EslBaseStation whose IpAddress is set.
        /// </summary>
        public int CompareTo(object bs)
        {
            return IpAddress.ToString().CompareTo(((EslBaseStation)bs).IpAddress.ToString());
        }

        #endregion IComparable

    }
    #endregion Methods
}
