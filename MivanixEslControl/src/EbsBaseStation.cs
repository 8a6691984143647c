/*
 * Drives one base station over a TCP link or a serial port. Commands from the public API and from
 * the labels go into txQueu. A comm thread writes them out, reads frames back, checks their CRC,
 * and passes label frames and most base station replies through rxQueu to a second thread. That
 * thread runs HandleBaseStationCommand, which updates the cached settings and the label list and
 * raises events. Most getters and setters only queue a command, and the reply updates the cached
 * field later. A few calls block on rxBsEvent until the matching reply arrives. A one-second timer
 * drives keep-alives, reconnects and the counters that throttle image and firmware transfers,
 * which run on their own thread. Start must run before any command is sent, and Stop ends both
 * threads before it closes the link.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;
using System.Timers;
using System.Linq;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Holds the per-station state shared by three parties: the comm and receive threads, the timer
    /// callbacks, and callers on other threads. The label list is keyed by the label's 64-bit MAC
    /// and guarded by a Monitor on itself. The two update lists track labels that have an image or
    /// firmware transfer running; they feed the load estimate and the parallel-update limits.
    /// </summary>
    class EbsBaseStation : EslBaseStation, IDisposable, IComparable
    {
        #region Members

        /// <summary>
        /// Set by the constructor, then overwritten by a VERSION reply whose family disagrees with
        /// it. It also decides which minimum EbsVersionCheck applies, how many firmware updates can
        /// run at once, and whether a change of PAN ID, LAN ID or channel causes a reconnect or
        /// only drops the labels.
        /// </summary>
        public EslBaseStationVariant Variant { get; set; }
        public string VariantAsText { get { return Variant.ToString(); } }
        /// <summary>
        /// Returns -2 when the station firmware is older than 0026 on the IBM family or 0058 on the
        /// IBU family, and 1 otherwise. An EBS50 station passes every version check, so it gets 1.
        /// </summary>
        public int EncryptionStatus
        {
            get
            {
                if (!EbsVersionCheck("0026", "0058"))
                    return -2;
                return 1;
            }
        }

        /// <summary>
        /// Created only by the BOOTP update path. BeginFirmwareUpdate aborts it, and so does a full
        /// Stop when an upload thread exists.
        /// </summary>
        private bootp_server BootpServer = null;
        /// <summary>
        /// MemoryShortage and MemoryLeft come from the station's image update request. MemoryLeft
        /// then works as a packet budget that goes down as transfers start. ResetCounters sets both
        /// back to zero.
        /// </summary>
        private uint MemoryShortage;
        private uint MemoryLeft;
        /// <summary>
        /// Goes up by one on each PingCallback tick and is set to zero on every connection change.
        /// RequestParallelUpdate uses it to cap how many image transfers can be in the update list.
        /// </summary>
        private uint EbsPowerOnTime = 0;
        /// <summary>
        /// Set when a connection comes up. The first VERSION reply that arrives after the MAC is
        /// known clears it and asks for all settings, so that request happens once per connection.
        /// </summary>
        private bool RequestSettings = false;
        /// <summary>
        /// Period in milliseconds of the ping timer. The same value is the pause after a
        /// BUFFER_ERROR and the wait before a closed link is reopened.
        /// </summary>
        private const int PING_CHECK = 1000;
        private const int ResponseTimeout = 2500;
        /// <summary>
        /// Poll interval in seconds, used in the load and rate sums for a label that reports none.
        /// </summary>
        private const int DEFAULT_POLL_INTERVAL = 20;

        /// <summary>
        /// Number of packets in the label firmware the station holds. It is set only after an
        /// upload that is not base station firmware finishes. It is zeroed when a new upload starts
        /// and on disconnect.
        /// </summary>
        public uint _FirmwarePacketCount { get; set; }
        /// <summary>
        /// While true, EnqueueCmd drops label commands and RxEventThread stops draining rxQueu.
        /// Frames still pile up in rxQueu until it turns false again.
        /// </summary>
        public bool ExternallyConnected { get; set; }

        /// <summary>
        /// Number of PingCallback ticks, about seconds, between keep-alive queries while traffic is
        /// quiet.
        /// </summary>
        static int PING_INTERVAL = 30;
        private bool _EnergyScanning = false;
        private ElapsedEventHandler EnergyScanHandler;
        /// <summary>
        /// Setting true arms a one-shot 10 s timer whose handler clears the flag. Setting false
        /// clears the flag right away but leaves an armed timer running, and the timer only clears
        /// the flag again.
        /// </summary>
        public bool EnergyScanning
        {
            get { return _EnergyScanning; }

            set
            {
                // The handler is built and attached once, so repeated true assignments reuse the
                // same one-shot timer instead of stacking handlers. Writing Interval again on each
                // assignment restarts the countdown: setting true at 0 s and again at 4 s keeps
                // the flag up until about 14 s.
                if (value)
                {
                    if (EnergyScanHandler == null)
                    {
                        EnergyScanHandler = (source, e) =>
                        {
                            EnergyScanTimer.Enabled = false;
                            _EnergyScanning = false;
                        };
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

        private bool _Reactivating = false;
        private ElapsedEventHandler ReactivateHandler;
        /// <summary>
        /// Works the same way as EnergyScanning, with its own one-shot 10 s timer and handler.
        /// </summary>
        public bool Reactivating
        {
            get { return _Reactivating; }

            set
            {
                if (value)
                {
                    if (ReactivateHandler == null)
                    {
                        ReactivateHandler = (source, e) =>
                        {
                            ReactivateTimer.Enabled = false;
                            _Reactivating = false;
                        };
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
        /// <summary>
        /// Both timers are created with the object and stay idle until their flag is first set to
        /// true.
        /// </summary>
        private System.Timers.Timer EnergyScanTimer = new System.Timers.Timer();
        private System.Timers.Timer ReactivateTimer = new System.Timers.Timer();

        /// <summary>
        /// Filled by the comm thread with label frames and with base station replies that are not
        /// absorbed there. RxEventThread empties it. Callers lock on the queue itself.
        /// </summary>
        private Queue<Cmd> rxQueu = new Queue<Cmd>(100);
        /// <summary>
        /// Outbound frames. The comm thread peeks at the head and removes it only after a full
        /// write. Every access locks on the queue itself.
        /// </summary>
        private CommandQueu txQueu = new CommandQueu();
        /// <summary>
        /// Set by the comm thread after each enqueue into rxQueu. Because it is an auto-reset
        /// event, several enqueues before a wait count as one wake-up, which is why the receiver
        /// drains the whole queue on each wake.
        /// </summary>
        private AutoResetEvent rxQueuEvent = new AutoResetEvent(false);
        private IPAddress _IpAddress;
        /// <summary>
        /// A TcpClientPortComm or TtyClientPortComm chosen by the constructor. The IpAddress setter
        /// swaps it only when it exists, is closed, and is not the local EBS50 path.
        /// </summary>
        private IClientPortComm ip_comm;
        private string ttyName;
        /// <summary>
        /// The constructors assign this property before ip_comm exists, so the rebuild branch is
        /// skipped there. Any exception from the rebuild is discarded, and the new address is still
        /// stored.
        /// </summary>
        public IPAddress IpAddress { get { return _IpAddress; }
            set
            {
                _IpAddress = value;
                try
                {
                    // A closed TCP link is rebuilt for the new address. The local EBS50 path and
                    // open links are left alone.
                    if ( (ip_comm != null) && !ip_comm.IsOpen() && !EslNetworkController.IsLocalEbs50(this))
                    {
                        ((TcpClientPortComm)ip_comm).Dispose();
                        // The new link uses the Port value current at this moment, so changing
                        // Port afterwards does not affect this link.
                        ip_comm = new TcpClientPortComm(value, Port, this);
                    }
                }
                catch {}
            }
        }
        public ushort Port { get; set; }
        /// <summary>
        /// Set to 0 by every disconnect, which starts the count that keeps RequestEslList quiet for
        /// a while.
        /// </summary>
        private int EbsReconnectedTime = -1;

        private Thread ESLCommThread, RxEventThread;
        private System.Threading.Timer PingTimer;
        private FirmwareUpdateProgress UpdateProgressCallBack;

        /// <summary>
        /// Labels with a firmware transfer in progress, keyed by MAC64. The count is checked
        /// against MAX_FIRMWAREUPDATECOUNT. Entries are added when a transfer is queued and removed
        /// on completion, error or purge.
        /// </summary>
        private readonly SortedList<UInt64, EslLabel> FirmwareUpdateList = new SortedList<UInt64, EslLabel>();
        /// <summary>
        /// Labels with an image transfer in progress. RequestParallelUpdate reads the count, and
        /// UpdatePacketsPerSecond uses the entries to rebuild the data-packet load.
        /// </summary>
        private readonly SortedList<UInt64, EslLabel> ImageUpdateList = new SortedList<UInt64, EslLabel>();
        /// <summary>
        /// rxBsEvent and rxBsResponse form the handshake between HandleBaseStationCommand and
        /// SendAndWaitForResponse. Every handled base station reply sets them, not only the one
        /// being waited for.
        /// </summary>
        private AutoResetEvent rxBsEvent = new AutoResetEvent(false);
        private BaseStationCmd rxBsResponse;
        /// <summary>
        /// True pauses sending after a BUFFER_ERROR. It is cleared by delayTimerCallback, by
        /// timeoutTimerCallback, or by a received frame that fails its CRC.
        /// </summary>
        private bool txHold;
        public bool StopThreads { get; set; } = false;

        /// <summary>
        /// 65535 in either field means the limit is unknown. GetSetMinMaxLoad treats 65535 as a
        /// request to read the limits.
        /// </summary>
        private EslLoadVars _EslLoad = new EslLoadVars() { MinLoad = 65535, MaxLoad = 65535 };
        /// <summary>
        /// Earliest UTC time at which ImageUpdateRequest can send the next image update request to
        /// a label. A request pushes it 5 s ahead, and an incoming image update request from the
        /// station resets it to now.
        /// </summary>
        private DateTime CurrentImageUpdateRequest = DateTime.UtcNow;

        /// <summary>
        /// Nullable so the first value reported after a connect can be told apart from a later
        /// change. A later change forces a reconnect.
        /// </summary>
        private ushort? _panId, _lanId, _channel;
        internal string _version;
        private string _name;
        private MAC_Address _mac;
        /// <summary>
        /// Name of the label firmware held by the station, or null if there is none. A VERSION
        /// subcommand 2 reply rebuilds it character by character, starting from an empty string.
        /// </summary>
        private string _FirmwareLoaded = null;
        private byte[] _ScanResults;
        private int _ActivationResult, _RfTestResult;
        private int _MemoryLeft;

        private bool _SoftwareDataAckRcvd;
        /// <summary>
        /// Label count from the last REPORT_ALL_ESLS reply, or 0 when that reply had fewer than two
        /// bytes.
        /// </summary>
        private int _ReportedEslCount;         
        /// <summary>
        /// These stay null until the station answers the matching query, so null means unknown
        /// rather than off.
        /// </summary>
        private bool? _DynamicPollIntervalRcvd;
        private bool? _RadioTuning_SERangRcvd;

        /// <summary>
        /// Changed only by OnBaseStationConnectionEvent and by the Connected getter. The getter
        /// clears it without raising an event.
        /// </summary>
        internal bool _connected;
        /// <summary>
        /// Known labels keyed by MAC64. Labels are added only on the receive thread. Every reader
        /// and writer in this class uses Monitor.Enter on this dictionary.
        /// </summary>
        private Dictionary<ulong, RfEslLabel> _LabelList = new Dictionary<ulong, RfEslLabel>(100);

        private Thread UpdateFirmware;

        /// <summary>
        /// Limit on firmware transfers running at once: 20 for EBS50 and 10 for the other variants.
        /// </summary>
        private int MAX_FIRMWAREUPDATECOUNT
        {
            get
            {
                if (Variant == EslBaseStationVariant.EBS50)
                    return 20;
                else
                    return 10;
            }
        }

        public string FirmwareUpdateStatus { get; set; } = "Unknown";
        public int FirmwareUpdateProgress { get; set; } = -1;
        private System.Threading.Timer retryDelayTimer, timeoutTimer, AutoReconnectTimer;
        /// <summary>
        /// Countdown in PingCallback ticks. When it reaches zero a keep-alive goes out and the
        /// count restarts. At 0 or below, PingCallback skips both the keep-alive and the rate
        /// refresh. Received frames and update activity reload it.
        /// </summary>
        private int PingBaseStation = PING_INTERVAL;
        /// <summary>
        /// Number of base station commands sent whose replies have not come in yet. When the 5 s
        /// timeout fires with this above zero, the link is closed.
        /// </summary>
        private int expectedResponses = 0;
        /// <summary>
        /// Cached rates rebuilt by UpdatePacketsPerSecond. Null means not yet computed, and the
        /// properties below fill them on first read.
        /// </summary>
        internal double? _PollPerSecond = null;

        internal double? _DataPacketsPerSecond = null;

        /// <summary>
        /// Traffic counters for GetStats. ResetCounters leaves them alone, so they cover the whole
        /// life of the object.
        /// </summary>
        private ulong _tx_packets = 0;
        private ulong _rx_packets = 0;
        private ulong _tx_retried_packets = 0;
        private ulong _rx_checksum_error = 0;
        private ulong _rx_timeout = 0;
        private ulong _tx_retry_count = 0;

        #endregion Members

        #region Public

        /// <summary>
        /// True from the moment an upload thread stores its callback until
        /// CallUpdateProgressCallBack receives a final state.
        /// </summary>
        public bool FirmwareUploadInProgress { get { return UpdateProgressCallBack != null; } }
        /// <summary>
        /// Lets the first MAC lookup use the IP table instead of the station. Setting a MAC
        /// explicitly turns it off for the life of the object.
        /// </summary>
        private bool FastMac = true;

        /// <summary>
        /// Returns a formatted snapshot of five traffic counters. The consecutive-retry count is
        /// not included.
        /// </summary>
        public string[] GetStats()
        {
            return new string[]
            {
                string.Format("Rx    : {0}",_rx_packets),
                string.Format("Tx    : {0}",_tx_packets),
                string.Format("Nak   : {0}",_tx_retried_packets),
                string.Format("Timeout: {0}",_rx_timeout),
                string.Format("CS Error: {0}",_rx_checksum_error)
            };
        }
        #endregion Public

        #region Construction and destruction 

        /// <summary>
        /// A MAC without an IP address is rejected. The link object is created but not opened, so
        /// Start must follow. Example: port 0 results in a link on port 1002.
        /// </summary>
        public EbsBaseStation(IPAddress ip, MAC_Address mac, ushort port, EslBaseStationVariant variant)
        {
            if ((mac != null) && (ip == null))
            {
                throw new BaseStationException("Base station not found", this);
            }

            IpAddress = ip;
            Variant = variant;
            // Port 0 falls back to 1002.
            Port = port == 0 ? (ushort)1002 : port;

            if (mac != null)
                _mac = mac;

            ip_comm = new TcpClientPortComm(ip, Port, this);
        }

        /// <summary>
        /// Serial-port constructor. Unlike the TCP constructor, it keeps Port exactly as given. An
        /// empty ttyName is reported to Trace only, and no link object is created, so the instance
        /// has no transport.
        /// </summary>
        public EbsBaseStation(string ttyName, IPAddress ip, MAC_Address mac,ushort port, EslBaseStationVariant variant)
        {
            try
            {
                if (string.IsNullOrEmpty(ttyName))
                {
                    throw new System.InvalidOperationException("ttyName  not set!! ");
                }

                IpAddress = ip;
                Variant = variant;
                Port = port;
                if (mac != null)
                    _mac = mac;
            }
            catch (Exception e)
            {
                Trace.WriteLine("EbsBaseStation: " + e.Message);
            }

            if (!string.IsNullOrEmpty(ttyName))
            {
                this.ttyName = ttyName;
                ip_comm = new TtyClientPortComm(ttyName);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reports true only when the link is open and the connection event has fired. Any other
        /// outcome, including an exception from the link, clears _connected without raising a
        /// connection event.
        /// </summary>
        public bool Connected
        {
            get
            {
                try
                {
                    if (ip_comm.IsOpen() && _connected)
                        return true;
                }
                catch
                { }

                _connected = false;
                return _connected;
            }
        }
        /// <summary>
        /// Turns each upload state into the FirmwareUpdateStatus text and stores the percentage.
        /// With no callback registered, only errors, aborts and completion are logged. With one,
        /// the callback is called and then dropped on a final state.
        /// </summary>
        private void CallUpdateProgressCallBack(FirmwareUpdateParams p, FirmwareUpdateState state, UInt32 progress)
        {
            FirmwareUpdateProgress = (int)progress;
            Trace.WriteLine(p.BaseStation.IpAddress.ToString() + ": " + progress + "% Complete");
            switch (state)
            {
                case FirmwareUpdateState.UploadError:
                    FirmwareUpdateStatus = "Failed: " + p.Message;
                    break;
                case FirmwareUpdateState.UploadAborted:
                    FirmwareUpdateStatus = "Aborted: " + p.Message;
                    break;
                case FirmwareUpdateState.UploadFirmwareComplete:
                    FirmwareUpdateStatus = "100% Completed";
                    break;
                default:
                    FirmwareUpdateStatus = progress.ToString() + "% Complete";
                    break;
            }

            if (UpdateProgressCallBack == null)
            {
                if (state == FirmwareUpdateState.UploadError || state == FirmwareUpdateState.UploadAborted)
                {
                    EslNetworkController.LogException(this, "Firmware update: " + p.Message);
                }
                else if (state == FirmwareUpdateState.UploadFirmwareComplete)
                {
                    EslNetworkController.LogMessage(this, "Firmware update completed");
                }
            }
            else
            {
                UpdateProgressCallBack(p, state, progress);

                if (state == FirmwareUpdateState.UploadError || state == FirmwareUpdateState.UploadAborted || state == FirmwareUpdateState.UploadFirmwareComplete)
                {
                    // The callback is cleared on a final state, which ends
                    // FirmwareUploadInProgress.
                    UpdateProgressCallBack = null;
                }
            }
        }

        /// <summary>
        /// Opens the link, then builds and starts both worker threads and the one-second ping
        /// timer. If Open throws, the error is logged and no threads or timers are created, but the
        /// counters are still reset.
        /// </summary>
        public void Start()
        {
            try
            {
                ip_comm.Open();
                StopThreads = false;
                ESLCommThread = new Thread(new ParameterizedThreadStart(ESLCommThread_DoWork)) { IsBackground = true, Priority = ThreadPriority.AboveNormal, Name = "ESLCommThread" };
                RxEventThread = new Thread(new ParameterizedThreadStart(RxEventThread_DoWork)) { IsBackground = true /* make sure it ends when server terminates */, Name = "RxEventThread", Priority = ThreadPriority.BelowNormal };

                // Created disabled; OnBaseStationResetEvent arms it when a reconnect is needed.
                AutoReconnectTimer = new System.Threading.Timer(new TimerCallback(AutoReconnectTimer_Tick), this, Timeout.Infinite, Timeout.Infinite);
                PingTimer = new System.Threading.Timer(new TimerCallback(PingCallback), this, PING_CHECK, PING_CHECK);
                RxEventThread.Start(this);
                ESLCommThread.Start(this);

                // Waits until both threads run before setting a 2 s first ping.
                while (!RxEventThread.IsAlive || !ESLCommThread.IsAlive)
                    Thread.Sleep(100);

                PingBaseStation = 2;
            }
            catch (Exception e)
            {
                EslNetworkController.LogException(this, "Start: " + e.Message);
            }
            ResetCounters();
        }

        /// <summary>
        /// Clears the memory budget and both update lists so no transfer slots survive a reconnect
        /// or stop. The traffic counters are kept.
        /// </summary>
        private void ResetCounters()
        {
            MemoryShortage = 0;
            MemoryLeft = 0;
            FirmwareUpdateList.Clear();
            ImageUpdateList.Clear();
        }

        /// <summary>
        /// A full stop, which also tears down any firmware upload thread and BOOTP server.
        /// </summary>
        public void Stop()
        {
            Stop(true);
        }

        /// <summary>
        /// Stops the timers and threads, closes the link, and marks the station disconnected, which
        /// drops every label. With dispose false, a running firmware upload thread survives, which
        /// Reset relies on.
        /// </summary>
        private void Stop(bool dispose)
        {
            if (AutoReconnectTimer != null)
            {
                AutoReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                AutoReconnectTimer.Dispose();
                AutoReconnectTimer = null;
            }

            if (PingTimer != null)
                PingTimer.Dispose();
            // Setting the flag first and then interrupting lets threads blocked in Sleep or
            // WaitOne see the flag on their next loop pass and exit.
            StopThreads = true;
            RxEventThread?.Interrupt();
            ESLCommThread?.Interrupt();
            // The threads are stopped before the port is closed so neither uses a closed link.
            while (RxEventThread?.IsAlive == true || ESLCommThread?.IsAlive == true)
                Thread.Sleep(1);

            ip_comm.Close();

            // A firmware upload thread is only torn down on a full stop. Reset keeps it running.
            if ((dispose == true) && (UpdateFirmware != null))
            {
                if (BootpServer != null)
                    BootpServer.Abort();

                UpdateFirmware.Interrupt();
                while (UpdateFirmware.IsAlive == true)
                    Thread.Sleep(1);
                UpdateFirmware.Join();
                UpdateFirmware = null;
            }

            OnBaseStationConnectionEvent(false);
            ResetCounters();
        }

        /// <summary>
        /// Restarts the link while keeping a running upload thread. Both queues and the pending
        /// reply are cleared between Stop and Start, so no old command or response carries over
        /// into the new session.
        /// </summary>
        private void Reset()
        {
            EslNetworkController.LogMessage(this, "Reset()");
            Stop(false);
            lock (txQueu)
                txQueu.Clear();
            lock (rxQueu)
                rxQueu.Clear();
            rxBsEvent.Reset();
            rxBsResponse = null;
            Start();
        }

        /// <summary>
        /// Raised from the ping, reconnect and receive threads, so handlers run off the caller's
        /// thread.
        /// </summary>
        public event EventHandler<EslEventArgs> BaseStationResetEvent;
        public event EventHandler<EslEventArgs> BaseStationTimeoutEvent;
        public event EventHandler<EslEventArgs> BaseStationConnectionEvent;
        public event EventHandler<EslEventArgs> BaseStationCommandEvent;

        public event EventHandler<EslEventArgs> EslAssociateEvent;
        public event EventHandler<EslEventArgs> EslPollEvent;
        public event EventHandler<EslEventArgs> EslReactivateEvent;
        public event EventHandler<EslEventArgs> EslInputEvent;
        public event EventHandler<EslEventArgs> EslCommandEvent;
        public event EventHandler<EslEventArgs> EslRfTestEvent;
        public event EventHandler<EslEventArgs> EslImageVerifyErrorEvent;
        public event EventHandler<EslEventArgs> EslFirmwareUpdateEvent;
        public event EventHandler<EslEventArgs> EslErrorEvent;
        public event EventHandler<EslEventArgs> EslImageUpdateEvent;
        public event EventHandler<EslEventArgs> EslImageUpdateRequestEvent;

        /// <summary>
        /// Prefixes the reply payload with the command id. Example: a PAN_ID reply with 2 data
        /// bytes produces a 3-byte array whose first byte is the PAN_ID id.
        /// </summary>
        internal void OnBaseStationCommandCompleteEvent(BaseStationCmd Cmd, bool infoChanged)
        {
            byte[] data = new byte[1 + (Cmd.Data != null ? Cmd.Data.Length : 0)];
            data[0] = (byte)Cmd.CmdId;
            if (Cmd.Data != null)
                Array.Copy(Cmd.Data, 0, data, 1, Cmd.Data.Length); // convert sub cmd data

            EslEventArgs e = new EslEventArgs() { esl = null, CommandCompleted = true, InfoChanged = infoChanged, data = data };
            if (BaseStationCommandEvent != null)
                BaseStationCommandEvent(this, e);
        }
        /// <summary>
        /// Uses the same layout as the base station version: byte 0 is the label command id,
        /// followed by any payload.
        /// </summary>
        internal void OnEslCommandCompleteEvent(RfEslLabel e, EslCmdId CmdId, byte[] data)
        {
            byte[] event_data = new byte[1 + (data != null ? data.Length : 0)];
            event_data[0] = (byte)CmdId;
            if (data != null)
                Array.Copy(data, 0, event_data, 1, data.Length); // convert sub cmd data

            EslEventArgs a = new EslEventArgs() { esl = e, CommandTimeout = false, CommandCompleted = true, InfoChanged = true, data = event_data };
            if (EslCommandEvent != null)
                EslCommandEvent(this, a);

        }
        /// <summary>
        /// The label is removed from the list before the event is raised, so handlers already see
        /// the reduced Count. Exceptions are sent to Trace only, so one bad handler cannot stop
        /// DisassociateAllLabels.
        /// </summary>
        internal void OnDisassociateEvent(RfEslLabel e)
        {
            try
            {
                RemoveFromLabelList(e);
                EslEventArgs a = new EslEventArgs() { esl = e, Disassociated = true };
                if (EslAssociateEvent != null)
                    EslAssociateEvent(this, a);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("OnDisassociateEvent: " + ex.Message);
            }

        }
        /// <summary>
        /// Only raises the event; the label was added to the list by HandleBaseStationCommand.
        /// </summary>
        internal void OnAssociateEvent(RfEslLabel e)
        {
            EslEventArgs a = new EslEventArgs() { esl = e, Associated = true };
            if (EslAssociateEvent != null)
                EslAssociateEvent(this, a);
        }
        /// <summary>
        /// Raised for each poll frame handled for a label; nothing is stored here.
        /// </summary>
        internal void OnPollEvent(RfEslLabel e)
        {
            EslEventArgs a = new EslEventArgs() { esl = e, PollReceived = true };
            if (EslPollEvent != null)
                EslPollEvent(this, a);        
        }
        /// <summary>
        /// The status is set before handlers run so they see REACTIVATED.
        /// </summary>
        internal void OnReactivateEvent(RfEslLabel e)
        {
            e.Status = EslStatus.REACTIVATED;

            EslEventArgs a = new EslEventArgs() { esl = e, Reactivated = true };
            if (EslReactivateEvent != null)
                EslReactivateEvent(this, a);
        }
        /// <summary>
        /// The label's status changes only when a handler is attached. Without one, the input is
        /// traced and dropped.
        /// </summary>
        internal void OnInputEvent(RfEslLabel e, byte[] data)
        {
            Trace.WriteLine(e.MAC + ": InputEvent " + DateTime.Now.ToLongTimeString() + ":" + DateTime.Now.Millisecond);

            var handler = EslInputEvent;
            if (handler != null)
            {
                e.Status = EslStatus.INPUT_RECEIVED;
                EslEventArgs a = new EslEventArgs() { esl = e, data = data, InputReceived = true };
                handler(this, a);

            }
        }

        /// <summary>
        /// Same as OnInputEvent, but the event carries ENCRYPTED_CONTENT as its error. The trace
        /// line shows the station's MAC, not the label's.
        /// </summary>
        internal void OnEncryptedInputEvent(RfEslLabel e, byte[] data)
        {
            Trace.WriteLine(MAC + ": InputEvent(Encrypted) " + DateTime.Now.ToLongTimeString() + ":" + DateTime.Now.Millisecond);

            var handler = EslInputEvent;
            if(handler != null)
            {
                e.Status = EslStatus.INPUT_RECEIVED;
                EslEventArgs a = new EslEventArgs() { error = EslCmdError.ENCRYPTED_CONTENT, esl = e, data = data, InputReceived = true };
                handler(this, a);
            }
        }

        /// <summary>
        /// A poll timeout reaches listeners as a disassociation through the associate event. The
        /// label itself stays in _LabelList.
        /// </summary>
        internal void OnPollTimeOut(RfEslLabel e)
        {
            EslNetworkController.LogMessage(e, "OnPollTimeOut()");
            EslEventArgs a = new EslEventArgs() { esl = e, PollTimeout = true, Disassociated = true };
            if (EslAssociateEvent != null)
                EslAssociateEvent(this, a);
        }
        /// <summary>
        /// Sets COMMAND_TIMEOUT before raising the event so handlers see the new status.
        /// </summary>
        internal void OnCommandTimeout(RfEslLabel e)
        {
            EslEventArgs a = new EslEventArgs() { esl = e, CommandTimeout = true };
            e.Status = EslStatus.COMMAND_TIMEOUT;
            if (EslCommandEvent != null)
                EslCommandEvent(this, a);
        }
        internal void OnCommandPending(RfEslLabel e)
        {
            EslEventArgs a = new EslEventArgs() { esl = e, CommandTimeout = false, CommandCompleted = false };
            if (EslCommandEvent != null)
                EslCommandEvent(this, a);
        }
        /// <summary>
        /// Empty or null test data is ignored. With message logging on, the bytes are logged as
        /// lowercase hex before the event is raised.
        /// </summary>
        internal void OnRfTestCommand(RfEslLabel esl, byte[] rf_test_data)
        {
            if (rf_test_data == null || rf_test_data.Length == 0)
                return;
            if (Config.LogMessages)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("OnRfTestCommand(");
                foreach (var b in rf_test_data)
                    sb.AppendFormat("{0:x2}", b);
                sb.Append(")");
                EslNetworkController.LogMessage(esl, sb.ToString());
            }
            EslEventArgs a = new EslEventArgs() { esl = esl, data = rf_test_data };
            if (EslRfTestEvent != null)
                EslRfTestEvent(this, a);        
        }
        /// <summary>
        /// If the label accepts a resend of the bad frames, only the verify-error event fires.
        /// Otherwise the failure becomes IMAGE_ID_ERROR with data holding the original error and
        /// the image id. Data[1] then lets OnImageUpdateError dequeue that image.
        /// </summary>
        internal void OnImageVerifyError(RfEslLabel esl, byte ImageId, EslCmdError error, List<UInt16> error_frames)
        {
            EslNetworkController.LogMessage(esl, "OnImageVerifyError(" + ImageId + ")");
            if (esl.ResendImageData( ImageId, error_frames))
            {
                EslEventArgs a = new EslEventArgs() { esl = esl };
                if (EslImageVerifyErrorEvent != null)
                    EslImageVerifyErrorEvent(this, a);
            }
            else
                OnImageUpdateError(esl, EslCmdError.IMAGE_ID_ERROR, new byte[] { (byte)error, ImageId });
        }

        /// <summary>
        /// Byte-array version of the overload above; here the log line is written only when the
        /// resend is accepted.
        /// </summary>
        internal void OnImageVerifyError(RfEslLabel esl, byte ImageId, EslCmdError error, byte[] error_frames)
        {
            if (esl.ResendImageData(ImageId, error_frames))
            {
                EslNetworkController.LogMessage(esl, "OnImageVerifyError(" + ImageId + ")");
                EslEventArgs a = new EslEventArgs() { esl = esl };
                if (EslImageVerifyErrorEvent != null)
                    EslImageVerifyErrorEvent(this, a);
            }
            else
                OnImageUpdateError(esl, EslCmdError.IMAGE_ID_ERROR, new byte[] { (byte)error, ImageId });
        }

        /// <summary>
        /// Marks the image as failed and frees its slot. Data of two or more bytes dequeues the
        /// image id found in byte 1. With a NO_ERROR code only the label's wait flag is cleared, so
        /// later image commands stay queued.
        /// </summary>
        internal void OnImageUpdateError(RfEslLabel e, EslCmdError error, byte[] data)
        {
            e.Status = EslStatus.IMAGE_UPDATE_FAILED;
            EslEventArgs a = new EslEventArgs() { esl = e, error = error, data = data, ImageUpdateFailed = true};
            // A failed image also frees its parallel-update slot. Any error drops all queued image
            // commands for the label.
            if (ImageUpdateList.ContainsKey(e.MAC64))
            {
                ImageUpdateList.Remove(e.MAC64);
            }

            if (data != null && data.Length >= 2)
                e.Dequeue(data[1]);

            if (EslImageUpdateEvent != null)
                EslImageUpdateEvent(this, a);

            if (error != EslCmdError.NO_ERROR)
            {
                e.Purge(EslCmdType.IMAGE);
                e.DequeueAll();
            }
            else
                e.WaitResponse = EslCmdFlag.None;
        }

        /// <summary>
        /// Frees the label's firmware slot and clears its firmware-dirty and info-wait state before
        /// reporting. Without a listener the error is logged as an exception.
        /// </summary>
        internal void OnEslFirmwareUpdateError(RfEslLabel esl, EslCmdError error)
        {
            EslEventArgs a = new EslEventArgs() { FirmwareUpdateFailed = true, esl = esl, error = error };
            esl.Status = EslStatus.FIRMWARE_UPDATE_FAILED;
            if (FirmwareUpdateList.ContainsKey(esl.MAC64))
            {
                FirmwareUpdateList.Remove(esl.MAC64);
            }
            esl.IsFirmwareDirty = false;
            esl.WaitResponse = (esl.WaitResponse & ~EslCmdFlag.InfoRequest);

            if (EslFirmwareUpdateEvent != null)
            {
                EslNetworkController.LogMessage(esl, "OnEslFirmwareUpdateError(" + error + ")(" + FirmwareUpdateList.Count + ")");
                EslFirmwareUpdateEvent(this, a);
            }
            else
            {
                EslNetworkController.LogException(esl, "OnEslFirmwareUpdateError(" + error + ")(" + FirmwareUpdateList.Count + ")");
            }
        }
        /// <summary>
        /// A label is added to the firmware list and the load estimate only once. A repeat call
        /// still sets the status and raises the event.
        /// </summary>
        internal void OnEslFirmwareUpdateQueued(RfEslLabel e)
        {
            EslNetworkController.LogMessage(e, "OnEslFirmwareUpdateQueued(" + FirmwareUpdateList.Count + ")");
            EslEventArgs a = new EslEventArgs() { FirmwareUpdateQueued = true, esl = e };
            e.Status = EslStatus.FIRMWARE_UPDATE_STARTED;
            if (FirmwareUpdateList.ContainsKey(e.MAC64) == false)
            {
                FirmwareUpdateList.Add(e.MAC64, e);
                UpdateDataPacketsPerSecond(e, true);
            }

            if (EslFirmwareUpdateEvent != null)
                EslFirmwareUpdateEvent(this, a);
        }

        /// <summary>
        /// Data must not be null because its length is read. Payload bytes are shown as uppercase
        /// hex, or '-' when there are none.
        /// </summary>
        internal void OnEslErrorReport(RfEslLabel esl, EslCmdError error,byte[] data)
        {
            EslEventArgs a = new EslEventArgs() { esl = esl, data = data, error = error };
            StringBuilder str = new StringBuilder("OnEslErrorReport(" + error.ToString() + ", ");

            if (data.Length == 0)
                str.Append("-");
            else
            {
                foreach (Byte b in data)
                {
                    str.AppendFormat(string.Format("{0:X2}", b));
                }
            }

            str.Append(")");

            if (EslErrorEvent != null)
            { 
                EslNetworkController.LogMessage(esl, str.ToString());
                EslErrorEvent(this, a);
            }
            else
            {
                EslNetworkController.LogException(esl,str.ToString());
            }
        }

        /// <summary>
        /// ImageId must have a value because it is packed into the event data. With done false the
        /// label keeps its slot in ImageUpdateList, but the image-sent flag is cleared either way.
        /// </summary>
        internal void OnImageUpdateEvent(RfEslLabel e,bool done)
        {
            EslEventArgs a = new EslEventArgs() { esl = e, ImageUpdateCompleted = true, data = new byte[] { (byte)e.ImageId.Value } };
            if (done && ImageUpdateList.ContainsKey(e.MAC64))
            {
                ImageUpdateList.Remove(e.MAC64);
            }
            e.Status = EslStatus.IMAGE_UPDATE_COMPLETED;
            e.WaitResponse = (e.WaitResponse & ~EslCmdFlag.ImageSent);

            if (EslImageUpdateEvent != null)
                EslImageUpdateEvent(this, a);
        }
        /// <summary>
        /// Marks the label as processing its image. UpdatePacketsPerSecond then leaves it out of
        /// the data-packet load.
        /// </summary>
        internal void OnImageVerifyingEvent(RfEslLabel e, byte[] data)
        {
            EslEventArgs a = new EslEventArgs() { esl = e, ImageUpdateVerifying = true, data = data };
            e.Status = EslStatus.IMAGE_PROCESSING;
            if (EslImageUpdateEvent != null)
                EslImageUpdateEvent(this, a);
        }
        /// <summary>
        /// Data holds a 4-byte memory-shortage figure followed by an optional 4-byte free-memory
        /// figure. Example: free memory 1000 and a label with 38 packets costs 40, leaving
        /// MemoryLeft at 960. The call also reloads the ping countdown and reopens the request
        /// gate.
        /// </summary>
        internal void OnImageUpdateRequestEvent(RfEslLabel e, byte[] data)
        {
            EslEventArgs a = new EslEventArgs() { esl = e };
            int bytes_parsed = 0;
            CurrentImageUpdateRequest = DateTime.UtcNow;
            PingBaseStation = PING_INTERVAL;

            if (data != null && data.Length >= 4)
            {
                MemoryShortage = BinArray.ReadUInt32(data, ref bytes_parsed);
                if (data.Length >= 8)
                {
                    MemoryLeft = BinArray.ReadUInt32(data, ref bytes_parsed);
                }
            }

            // A new image transfer starts only when the station reports no memory shortage and its
            // free-memory figure is under 32768. Otherwise the local budget is reset to zero.
            if (MemoryShortage == 0 && MemoryLeft < 32768)
            {
                if (e.IsBusy == false)
                {
                    if (ImageUpdateList.ContainsKey(e.MAC64) == false)
                    {
                        // When no parallel slot is granted, the method returns before the request
                        // event is raised.
                        if (RequestParallelUpdate(e, false) == false)
                            return;
                    }
                    else
                    {
                        EslNetworkController.LogMessage(e, "Unexpected image status!");
                    }

                    if (MemoryLeft != 0)
                    {
                        // Each image uses its packet count plus 2 from the station's memory
                        // budget, matching the cost used in ImageUpdateRequest.
                        UInt32 c = (UInt32)(2 + e.Images.PacketCount);

                        MemoryLeft = c < MemoryLeft ? MemoryLeft - c : 0;
                    }

                    if (ImageUpdateList.ContainsKey(e.MAC64) == false)
                    {
                        ImageUpdateList.Add(e.MAC64, e);
                        UpdateDataPacketsPerSecond(e, false);
                    }
                    e.SendAllImageData(e.DoRefresh);
                }
            }
            else
                MemoryLeft = 0;

            if (EslImageUpdateRequestEvent != null)
                EslImageUpdateRequestEvent(this, a);
        }
        private void OnBaseStationResetEvent()
        {
            OnBaseStationResetEvent(5000);
        }
        /// <summary>
        /// Marks the station disconnected first, which drops all labels, and then arms the
        /// reconnect timer.
        /// </summary>
        private void OnBaseStationResetEvent(int retry_time)
        {
            OnBaseStationConnectionEvent(false);
            EslNetworkController.LogMessage(this, "BaseStation Reset Event");

            // Reconnect attempts repeat every retry_time ms until AutoReconnectTimer_Tick stops
            // the timer.
            if (AutoReconnectTimer != null)
                AutoReconnectTimer.Change(retry_time, retry_time);
        }

        /// <summary>
        /// Clears the update slots and memory budget as well as the connection, then reports the id
        /// of the command that timed out.
        /// </summary>
        private void OnBaseStationTimeoutEvent(BsCmdId CmdId)
        {
            OnBaseStationConnectionEvent(false);
            ResetCounters();

            EslEventArgs a = new EslEventArgs() { error = EslCmdError.TIMEOUT_ERROR, data = new byte[] { (byte)CmdId } };
            if (BaseStationTimeoutEvent != null)
                BaseStationTimeoutEvent(this, a);
        }

        /// <summary>
        /// Repeat events with the same state are ignored. Disconnecting drops the loaded label
        /// firmware and all labels. Connecting asks for the MAC and the version first.
        /// </summary>
        internal void OnBaseStationConnectionEvent(bool connected)
        {
            if (_connected == connected)
                return;

            ResetCounters();
            EbsPowerOnTime = 0;
            _connected = connected;
            if (!connected)
            {
                _FirmwareLoaded = null;
                _FirmwarePacketCount = 0;
                DisassociateAllLabels();
                EbsReconnectedTime = 0;
            }
            else
            {
                RequestSettings = true;
                RequestEssentials();
            }

            EslEventArgs a = new EslEventArgs();
            if (BaseStationConnectionEvent != null)
                BaseStationConnectionEvent(this, a);
        }

        /// <summary>
        /// Both queries are queued only. The settings request follows from the VERSION reply
        /// handler.
        /// </summary>
        internal void RequestEssentials()
        {
            try
            {
                GetMac();
                GetVersion();

            }
            catch (Exception e)
            {
                EslNetworkController.LogException(this, e.Message);
            }
        }
        /// <summary>
        /// Every query here is queued without waiting. Their replies fill the cached fields through
        /// HandleBaseStationCommand. Before the version is known, the version-gated ones may send
        /// nothing.
        /// </summary>
        internal void RequestAllSettings()
        {
            try
            {
                GetRFChannel();
                GetLocalName();
                GetLanId();
                GetPanId();
                RequestEslList();
                // Check if poll interval command is supported
                GetDynamicPollIntervals();
                GetRadioTuning_SERange();
            }
            catch (Exception e)
            {
                EslNetworkController.LogException(this, e.Message);
            }
        }

        /// <summary>
        /// Frees the firmware slot and clears HasInfo, the dirty flag and the info-wait flag before
        /// the event fires. Without a listener the completion is logged as an exception.
        /// </summary>
        internal void OnEslFirmwareUpdateCompleteEvent(RfEslLabel e)
        {
            if (FirmwareUpdateList.ContainsKey(e.MAC64))
            {
                FirmwareUpdateList.Remove(e.MAC64);
            }
            e.Status = EslStatus.FIRMWARE_UPDATE_COMPLETED;
            e.HasInfo = false;
            e.IsFirmwareDirty = false;
            e.WaitResponse = (e.WaitResponse & ~EslCmdFlag.InfoRequest);

            EslEventArgs a = new EslEventArgs() { esl = e, FirmwareUpdateCompleted = true, FirmwareUpdateQueued = false };
            if (EslFirmwareUpdateEvent != null)
            {
                EslNetworkController.LogMessage(e, "OnEslFirmwareUpdateCompleteEvent(" + FirmwareUpdateList.Count + ")");
                EslFirmwareUpdateEvent(this, a);
            }
            else
            {
                EslNetworkController.LogException(e, "OnEslFirmwareUpdateCompleteEvent(" + FirmwareUpdateList.Count + ")");
            }
        }

        #endregion Properties

        #region Methods 

        public string Version { get { return _version; } }

        /// <summary>
        /// Only queues the query; Version changes when the reply is handled.
        /// </summary>
        public void GetVersion()
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.VERSION);
            SendAndWaitAsync(Cmd);
        }

        public bool HasFirmwareLoaded { get { return _FirmwareLoaded != null; } }

        public string FirmwareLoaded { get { return _FirmwareLoaded; }  }
        /// <summary>
        /// The name must have at least four characters, or five for names starting with 'M'.
        /// Example: a name whose second character is 'P' and fourth is 'S' gives the base variant
        /// plus HAS_POWER and SLINE.
        /// </summary>
        public EslVariant FirmwareVariantLoaded
        {
            get
            {
                if (string.IsNullOrEmpty(_FirmwareLoaded))
                    return EslVariant.UNKNOWN;
                
                // Character 2 of the loaded label firmware name gives the base variant in its low
                // 5 bits, and character 1 adds colour/NFC/power flags. Names starting with 'M'
                // take the variant from character 4 and skip the flags.
                EslVariant v = (EslVariant)(_FirmwareLoaded[2] & (int)EslVariant.VARIANT_MASK);
                if (_FirmwareLoaded[0] == 'M')
                {
                    v = (EslVariant)(_FirmwareLoaded[4] & (int)EslVariant.VARIANT_MASK);
                    return v;
                }
                switch (_FirmwareLoaded[1])
                {
                    case 'R':
                        v |= EslVariant.HAS_RED;
                        break;
                    case 'Y':
                        v |= EslVariant.COLOR_MASK;
                        break;
                    case 'P':
                        v |= EslVariant.HAS_POWER;
                        break;
                    case 'L':
                        v |= (EslVariant.HAS_NFC | EslVariant.HAS_POWER);
                        break;
                    case 'T':
                        v |= (EslVariant.HAS_RED | EslVariant.HAS_POWER);
                        break;
                    case 'S':
                        v |= (EslVariant.HAS_RED | EslVariant.HAS_NFC | EslVariant.HAS_POWER);
                        break;
                    case 'N':
                        v |= (EslVariant.HAS_RED | EslVariant.HAS_NFC);
                        break;
                    case 'M':
                        break;
                    case 'O':
                        break;
                    case 'Q':
                        break;
                }
                // The 'A' in the third position is tested before the plain 'F' test, so that pair
                // gives SLINE and LOW_TEMPERATURE instead of NEW_HOUSING.
                if (_FirmwareLoaded[2] == 'A' && _FirmwareLoaded[3] == 'F')
                    v |= (EslVariant.SLINE | EslVariant.LOW_TEMPERATURE);
                else if(_FirmwareLoaded[3] == 'F')
                    v |= (EslVariant.NEW_HOUSING | EslVariant.LOW_TEMPERATURE);
                else if (_FirmwareLoaded[3] == 'S')
                    v |= EslVariant.SLINE;
                else if (_FirmwareLoaded[3] == 'M')
                    v |= EslVariant.MLINE;
                else if (_FirmwareLoaded[3] == 'A')
                    v |= EslVariant.SLINE_B;
                else if (_FirmwareLoaded[3] == 'B' || _FirmwareLoaded[3] == 'T')
                    v |= (EslVariant.NEW_HOUSING | EslVariant.RECHARGEBLE_BATT);
                else if (_FirmwareLoaded[3] == 'X')
                    v |= (EslVariant.EXTERNAL_FLASH);

                return v;
            }
        }
        public string FirmwareVersionLoaded { get {return _FirmwareLoaded; } }

        /// <summary>
        /// Needs 0013p on the IBM family and has no minimum on IBU. The query is only queued, so
        /// the value returned is whatever the last subcommand 2 reply stored. An empty name is
        /// returned as null.
        /// </summary>
        public string LoadedFirmwareVersion
        {
            get
            {
                if (!EbsVersionCheck("0013p", null))
                    return null;                        
                BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.VERSION) { Data = new byte[] { 2 } }; // 2 = FIRMWARE_LOADED_VERSION
                SendAndWaitAsync(Cmd);
                if (_FirmwareLoaded?.Length == 0)
                    return null;
                return _FirmwareLoaded;
            }
        }

        /// <summary>
        /// Queues a RESET command. Any reply to it goes through the reconnect path in
        /// HandleBaseStationCommand.
        /// </summary>
        public void SendReset()
        {
            EslNetworkController.LogMessage(this, "Send Reset command");
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.RESET);
            SendAndWaitAsync(Cmd);
        }
        public bool EnableEncryption(byte[] Key)
        {
            return false;
        }
        public bool DisableEncryption(byte[] Key)
        {
            return false;
        }

        /// <summary>
        /// On older IBM firmware the getter returns the cached limits without asking. Otherwise it
        /// queues a query and returns the cached limits, which the reply updates later. The setter
        /// sends only when both limits differ from 65535.
        /// </summary>
        public EslLoadVars EslLoadConfig
        {
            get
            {
                if (!EbsVersionCheck("0013k", null))
                    return _EslLoad;
                return GetSetMinMaxLoad(_EslLoad);
            }

            set
            {
                GetSetMinMaxLoad(value);
            }
        }
        /// <summary>
        /// A null minimum lets any version of that family pass, and an unknown family fails.
        /// Example: "IBUx0060" passes a minimum of "0058" but fails "0064". The comparison is
        /// text-based, so "0013p" counts as newer than "0013k".
        /// </summary>
        internal bool EbsVersionCheck(string MinEbs30Version, string MinEbs40Version)
        {
            // EBS50 stations pass every version check.
            if (Variant == EslBaseStationVariant.EBS50)
                return true;
            // Version strings are at least 8 characters: a 3-letter family, one character, then a
            // revision compared as text. Example: "IBMV0026" compared with "0026" gives 0 and
            // passes.
            if (_version == null || _version.Length < 8)
                return false;
            if (_version.Substring(0, 3).Equals("IBM"))
            {
                if (MinEbs30Version == null)
                    return true;
                return (0 <= _version.Substring(4).CompareTo(MinEbs30Version));
            }
            else if (_version.Substring(0, 3).Equals("IBU"))
            {
                if (MinEbs40Version == null)
                    return true;
                return (0 <= _version.Substring(4).CompareTo(MinEbs40Version));
            }

            return false;
        }
        /// <summary>
        /// Limits are sent as two big-endian 16-bit values. Example: Min 100 and Max 300 give 00 64
        /// 01 2C. The return value is the cached limits from before the reply.
        /// </summary>
        private EslLoadVars GetSetMinMaxLoad(EslLoadVars NewEslLoad)
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.MIN_MAX_ESL_COUNT);
            // Either value left at 65535 turns the call into a read-only query.
            if (NewEslLoad.MinLoad != 65535 && NewEslLoad.MaxLoad != 65535)
            {
                Cmd.Data = new byte[4];
                Cmd.Data[0] = (byte)(NewEslLoad.MinLoad >> 8);
                Cmd.Data[1] = (byte)NewEslLoad.MinLoad;
                Cmd.Data[2] = (byte)(NewEslLoad.MaxLoad >> 8);
                Cmd.Data[3] = (byte)NewEslLoad.MaxLoad;
            }
            else
            {
                Cmd.Data = new byte[0]; // Will report base stations _EslLoad status after return
            }
            SendAndWaitAsync(Cmd);
            return _EslLoad;
        }

        /// <summary>
        /// Falls back to "-" when no address is set.
        /// </summary>
        public override string ToString() { return IpAddress?.ToString() ?? "-";  }

        /// <summary>
        /// A null value passes the range check, and SetRFChannel then treats it as a query.
        /// </summary>
        public UInt16? Channel { 
            get => _channel; 
            set {
                if (value < 11 || value > 26)
                    throw new BaseStationException("Invalid channel specified. Allowed range 11...26", this);
                SetRFChannel(value);
            } 
        }

        /// <summary>
        /// Also serves as the keep-alive sent by PingCallback.
        /// </summary>
        private void GetRFChannel() { SetRFChannel(0); }

        private void SetRFChannel(UInt16? new_channel)
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.RF_CHANNEL);

            // A channel below 11, including 0, sends no data and so only queries the current
            // channel.
            if (new_channel >= 11)
            {
                Cmd.Data = new byte[1];
                Cmd.Data[0] = (byte)new_channel.Value;
            }
            SendAndWaitAsync(Cmd);
        }

        private void UpdateRadioConfigFile(string variable, string value)
        { }

        /// <summary>
        /// Null and 0xffff are rejected because 0xffff is the query value in SetPanId.
        /// </summary>
        public UInt16? PanId {
            get => _panId;
            set {
                if (!value.HasValue || value == 0xffff)
                    throw new BaseStationException("Invalid PAN ID specified", this);
                SetPanId(value.Value);
            }
        }

        private void GetPanId() { SetPanId(0xffff); }

        private void SetPanId(UInt16 new_panid)
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.PAN_ID);

            // 0xffff is the query value for the PAN and LAN ID getters and cannot be set.
            if (new_panid != 0xffff)
            {
                Cmd.Data = new byte[2];
                // Big-endian. Example: 0x1234 is sent as 12 34.
                Cmd.Data[0] = (byte)(new_panid >> 8);
                Cmd.Data[1] = (byte)new_panid;
            }
            SendAndWaitAsync(Cmd);
        }

        public UInt16? LanId {
            get => _lanId;
            set {
                if (!value.HasValue || value == 0xffff)
                    throw new BaseStationException("Invalid LAN ID specified", this);
                SetLanId(value.Value);
            }
        }

        private void GetLanId() { SetLanId(0xffff); }

        /// <summary>
        /// The version check applies only to a set request; plain queries go out on any firmware.
        /// </summary>
        private void SetLanId(UInt16 lanid)
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.LAN_ID);

            if (lanid != 0xffff)
            {
                // Setting the LAN ID needs base station version 0014c or later. Older stations
                // silently ignore the request.
                if (EbsVersionCheck("0014c", null) == false)
                    return;

                Cmd.Data = new byte[2];
                Cmd.Data[0] = (byte)(lanid >> 8);
                Cmd.Data[1] = (byte)lanid;                                
            }
            SendAndWaitAsync(Cmd);
        }
        /// <summary>
        /// A null name is ignored. The getter shows the new name only after the station echoes it
        /// in a LOCAL_NAME reply.
        /// </summary>
        public string Name {
            get => _name;
            set
            {
                SetLocalName(value);
            }
        }

        private void GetLocalName()
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.LOCAL_NAME);
            SendAndWaitAsync(Cmd);
        }

        private void SetLocalName(string new_name)
        {
            if (new_name == null)
                return;

            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.LOCAL_NAME);
            // Each char is cut to one byte, so only 8-bit text survives.
            Cmd.Data = new byte[new_name.Length];
            int index = 0;
            foreach (char c in new_name)
            {
                Cmd.Data[index++] = (byte)c;
            }

            SendAndWaitAsync(Cmd);
        }

        private MAC_Address GetMac()
        {
            return SetMac(null);
        }

        /// <summary>
        /// With a MAC given, the MAC is sent to the station and the previously stored _mac is
        /// returned; the stored value changes only when the reply is handled. With no MAC, the
        /// IP-table result is used when available, and otherwise a query is queued.
        /// </summary>
        private MAC_Address SetMac(MAC_Address mac)
        {
            // Port 68 (BOOTP) never queries the station. The given MAC, or the stored one, is
            // returned.
            if (Port == (int)Udp_Ports.BOOTP_CLIENT_PORT)
                return mac == null ? _mac : mac;

            // The first lookup tries the ARP/IP table and reports the result as a MAC command
            // completion. Explicitly setting a MAC turns this shortcut off for good.
            if (mac == null && FastMac)
            {
                try
                {
                    // A null lookup result falls through to a normal station query. An exception
                    // clears mac so the query below stays a plain read.
                    IPInfo ip = IPInfo.GetIPInfo(IpAddress, null);
                    if (ip != null)
                    {
                        bool changed = false;
                        mac = new MAC_Address(ip.MacAddress);
                        if (mac.Int64 != _mac?.Int64)
                        {
                            changed = true;
                            _mac = mac;
                        }
                        // Builds an 8-byte MAC_ADDRESS reply locally so listeners get the same
                        // completion event as for a real station reply. It does not set rxBsEvent
                        // or mark the station connected.
                        BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.MAC_ADDRESS, new byte[8]);
                        _mac.CopyTo(Cmd.Data, 0);

                        OnBaseStationCommandCompleteEvent(Cmd, changed);
                        return _mac;
                    }
                }
                catch (Exception e)
                {
                    mac = null;
                    EslNetworkController.LogMessage(this, e.Message);
                }

            }

            {
                BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.MAC_ADDRESS);

                if (mac != null)
                {
                    Cmd.Data = new byte[8];
                    mac.CopyTo(Cmd.Data, 0);
                    FastMac = false;
                }
                SendAndWaitAsync(Cmd);
            }
            return _mac;
        }

        /// <summary>
        /// The setter stores whatever SetMac returns. On a normal port that is the old MAC until
        /// the station's reply replaces it. On the BOOTP port it is the given MAC.
        /// </summary>
        public MAC_Address MAC {
            get => _mac;
            set => _mac = SetMac(value);
        }

        /// <summary>
        /// Takes the label-list lock, so the count is consistent at the moment it is read.
        /// </summary>
        public int Count 
        { 
            get { 
                try 
                { 
                    Monitor.Enter(_LabelList);
                    return _LabelList.Count;
                }
                finally
                {
                    Monitor.Exit(_LabelList);
                }
            }
        }
        /// <summary>
        /// Blocks for up to ResponseTimeout. It returns 0 on IBM firmware older than 0013p and -1
        /// when no reply comes.
        /// </summary>
        public int HeapMemoryLeft
        {
            get
            {
                if (!EbsVersionCheck("0013p", null))
                    return 0;    // this feature will not be available before version 0013p 
                return RequestMemoryStats();
            }
        }
       /// <summary>
       /// Purges every queued command and asks the station to purge as well.
       /// </summary>
       public void Purge() {
            EslNetworkController.LogMessage(this, "Purge()");
            Purge(null);
        }
        /// <summary>
        /// With a label, only that label's queued commands are removed and its firmware slot and
        /// wait state are cleared. Without one, the whole transmit queue is cleared. Either way a
        /// single purge command is queued afterwards.
        /// </summary>
        internal void Purge(RfEslLabel  esl)
        {
            int pos = 0;
            Cmd Cmd = new BaseStationCmd(BsCmdId.PURGE);

            EslNetworkController.LogMessage(this, esl, "Purge()");
            if (esl != null)
            {
                lock(txQueu)
                    txQueu.Purge(esl.MAC);  // Remove all esl specific commands in the queue
                // Older firmware purges a label through a base station command carrying its MAC.
                // Newer firmware takes a label purge command instead.
                if (!EbsVersionCheck("0025", "0057"))
                { 
                    Cmd.Data = new byte[8];
                    BinArray.WriteMAC(Cmd.Data, esl.MAC, ref pos);    
                    rxBsEvent.Reset();
                }
                else
                    Cmd = new EslCmd(esl.MAC, EslCmdId.PURGE_CMD);
                if (FirmwareUpdateList.ContainsKey(esl.MAC64))
                    FirmwareUpdateList.Remove(esl.MAC64);

                esl.WaitResponse = EslCmdFlag.None;
                esl.IsFirmwareDirty = false;
            }
            else
            {
                lock(txQueu)
                    txQueu.Clear();
                rxBsEvent.Reset();
            }
            EnqueueCmd(Cmd);
        }

        /// <summary>
        /// Scans the full channel range 11 to 26.
        /// </summary>
        public bool Scan(out byte[] data)
        {
            return Scan(11, 26, out data);
        }


        /// <summary>
        /// Blocks for up to ResponseTimeout. When start is not below end, only the flag byte is
        /// sent. _ScanResults is not cleared first, so data holds the payload of the last
        /// ENERGY_SCAN reply that had any.
        /// </summary>
        public bool Scan(int start, int end, out byte[] data)
        {
            EslNetworkController.LogMessage(this, "Scan(" + start + "," + end + ")");
            int index = 0;
            data = new byte[0];
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.ENERGY_SCAN);
            if (start < end)
            {
                Cmd.Data = new byte[3];
                BinArray.WriteByte(Cmd.Data, 0, ref index);                              // Extended info required
                BinArray.WriteByte(Cmd.Data, (byte)start, ref index);
                BinArray.WriteByte(Cmd.Data, (byte)end, ref index);

            }
            else
            {
                Cmd.Data = new byte[1];
                BinArray.WriteByte(Cmd.Data, 0, ref index);                              // Extended info required
            }

            // A reply of another type that arrives first makes this return null, and Scan then
            // reports false.
            byte[] rx_data = SendAndWaitForResponse(Cmd, ResponseTimeout);

            if (rx_data == null)
                return false;

            if (_ScanResults?.Length > 0)
            {
                data = _ScanResults;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns -2 on IBM firmware older than 0014, -1 when no reply comes, and otherwise the
        /// station's activation byte. Time is cut to one byte, so 300 becomes 44, and disabling
        /// sends 0.
        /// </summary>
        public int ReactivateESLs ( bool enable, int time)
        {
            int active_eslcount = -1;

            if (!EbsVersionCheck("0014", null))
                return -2;
            EslNetworkController.LogMessage(this, "ReactivateESLs(" + enable + "," +  time + ")");
            int index = 0;
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.ACTIVATE,1);
            BinArray.WriteByte(Cmd.Data, enable ? (byte)time : (byte)0, ref index);

            byte[] rx_data = SendAndWaitForResponse(Cmd, ResponseTimeout);

            if (rx_data != null)
                active_eslcount = _ActivationResult;
            return active_eslcount;

        }

        /// <summary>
        /// Returns -2 or -3 for firmware that is too old, -4 when no LAN ID has been reported yet,
        /// and -5 when enabling without a known variant. Otherwise it returns the activation byte,
        /// or -1 when no reply comes.
        /// </summary>
        public int ReactivateESLs (bool enable, int time, MAC_Address RangeStart, MAC_Address RangeEnd, EslVariant Variant)
        {
            int active_eslcount = -1;
            int index = 0;

            if (!EbsVersionCheck("0014", null))
                return -2;
            if (!EbsVersionCheck("0021", "0054"))
                return -3;
            if (!_lanId.HasValue)
                return -4;

            if (enable && Variant == EslVariant.UNKNOWN)
                return -5;  // need defined EslVariant in this case

            EslNetworkController.LogMessage(this, "ReactivateESLs(" + enable + "," + time + "," + RangeStart + "," + RangeEnd + "," + Variant.ToString() + ")");
            BaseStationCmd Cmd;
            if (!enable)
            {
                Cmd = new BaseStationCmd(BsCmdId.ACTIVATE, 1);
                BinArray.WriteByte(Cmd.Data, 0, ref index);
            }
            else
            {
                // Ranged reactivation takes 20 bytes: time, variant letter, LAN ID, and start and
                // end MACs, each byte reversed.
                Cmd = new BaseStationCmd(BsCmdId.ACTIVATE, 20);
                BinArray.WriteByte(Cmd.Data, (byte)time, ref index);
                // Only the first character of the variant's short name is sent.
                BinArray.WriteByte(Cmd.Data, (byte)(Variant.ToShortString()[0]), ref index);
                BinArray.WriteUInt16(Cmd.Data, (UInt16)_lanId, ref index);
                RangeStart.CopyToRev(Cmd.Data, ref index);
                RangeEnd.CopyToRev(Cmd.Data, ref index);
            }

            byte[] rx_data = SendAndWaitForResponse(Cmd, ResponseTimeout);

            if (rx_data != null)
                active_eslcount = _ActivationResult;
            return active_eslcount;        
        }

        /// <summary>
        /// Runs the test without on/off timing, so the 4-byte form is used.
        /// </summary>
        public int RfTestmode(UInt16 time, byte channel, RfTestMode mode)
        {
            return RfTestmode(time, channel, mode, 0, 0);
        }

        /// <summary>
        /// The short form is channel, 16-bit time and mode; the long form adds the on and off
        /// times. The reply is not awaited, so the return value is the result stored from the
        /// previous RF_TEST reply.
        /// </summary>
        public int RfTestmode(UInt16 time, byte channel, RfTestMode mode, byte on_time, byte off_time)
        {
            EslNetworkController.LogMessage(this, "RfTestmode(" + time + "," + channel + "," + mode + ")");
            int index = 0;

            BaseStationCmd Cmd;
            // On/off times are only sent for an active test mode when both are non-zero.
            if (mode == RfTestMode.Off || on_time == 0 || off_time == 0)
            {
                Cmd = new BaseStationCmd(BsCmdId.RF_TEST, 4);
                BinArray.WriteByte(Cmd.Data, channel, ref index);
                BinArray.WriteUInt16(Cmd.Data, time, ref index);
                BinArray.WriteByte(Cmd.Data, (byte)mode, ref index);
            }
            else
            {
                Cmd = new BaseStationCmd(BsCmdId.RF_TEST, 6);
                BinArray.WriteByte(Cmd.Data, channel, ref index);
                BinArray.WriteUInt16(Cmd.Data, time, ref index);
                BinArray.WriteByte(Cmd.Data, (byte)mode, ref index);
                BinArray.WriteByte(Cmd.Data, on_time, ref index);
                BinArray.WriteByte(Cmd.Data, off_time, ref index);
            }

            SendAndWaitAsync(Cmd);
            return _RfTestResult;
        }
        /// <summary>
        /// Blocks for up to ResponseTimeout and returns -1 without a reply. Otherwise it returns
        /// the big-endian 32-bit value the reply handler stored.
        /// </summary>
        public int RequestMemoryStats()
        {
            EslNetworkController.LogMessage(this, "RequestMemoryStats()");

            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.MEMORY_STATS, 0);
            byte[] rx_data = SendAndWaitForResponse(Cmd, ResponseTimeout);
            if (rx_data == null)
                return -1;
            return _MemoryLeft;        
        }

        /// <summary>
        /// Sends the sequence byte followed by a full packet. Example: a 1024-byte buffer with
        /// length 100 sends 100 data bytes and 924 bytes of 0xff. Five retries allow up to six
        /// attempts before the upload is abandoned.
        /// </summary>
        private bool SendEslFirmwareUpdatePacket(int seq, byte[] data, int length)
        {
            int i = 0;
            int retries = 5;
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.SOFTWARE_DATA, data.Length + 1);
            int index = 0;

            BinArray.WriteByte(Cmd.Data, (byte)seq, ref index);

            for (; i < length; i++)
                Cmd.Data[index + i] = data[i];

            // A short last packet is padded with 0xff up to the full packet size.
            if (length < data.Length)
            {
                for (; i < data.Length; i++)
                    Cmd.Data[index + i] = 0xff;
            }

            _SoftwareDataAckRcvd = false;
            // Both a reply and the SOFTWARE_DATA/EXECUTE acknowledge flag set by the receive
            // thread are needed. Either one missing aborts the upload with an exception.
            if (SendAndWaitForResponse(Cmd, ResponseTimeout, retries) == null || _SoftwareDataAckRcvd == false)
                throw new BaseStationException("Firmware update: No response from base station!", this);

            return _SoftwareDataAckRcvd;
        }

        /// <summary>
        /// On the BOOTP port there is nothing to execute and the call reports success. Otherwise it
        /// needs a live connection and waits for the station to acknowledge the execute command.
        /// </summary>
        internal bool BaseStationFirmwareUpdate()
        {
            if (Port == (int)Udp_Ports.BOOTP_CLIENT_PORT)
                return true;
            if (!Connected)
                return false;

            EslNetworkController.LogMessage(this, "BaseStationFirmwareUpdate()");
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.SOFTWARE_EXECUTE);
            byte[] rx_data = SendAndWaitForResponse(Cmd, ResponseTimeout);
            return (rx_data != null);
        }

        #endregion Methods

        #region Private Methods

        /// <summary>
        /// Fire and forget: the reply is handled on the receive thread, which updates the cached
        /// fields. Getters that read a field right after this call may still see the old value.
        /// </summary>
        private void SendAndWaitAsync(BaseStationCmd cmd)
        {
            rxBsEvent.Reset();
            EnqueueCmd(cmd);
        }

        /// <summary>
        /// Sends the command once plus once per retry. Any base station reply wakes the wait. A
        /// mismatched reply with retries left sends the command again; with none left it returns
        /// null without raising the timeout event.
        /// </summary>
        private byte[] SendAndWaitForResponse(BaseStationCmd cmd, int timeout, int retries = 0)
        {
            do
            {
                rxBsEvent.Reset();
                EnqueueCmd(cmd);

                // rxBsResponse is set by the receive thread just before rxBsEvent, so it is valid
                // here once the wait succeeds.
                if (rxBsEvent.WaitOne(timeout))
                {
                    // right response?
                    if (rxBsResponse.CmdId == cmd.CmdId)
                    {
                        byte[] rx_data = new byte[rxBsResponse.Data.Length];
                        Array.Copy(rxBsResponse.Data, rx_data, rx_data.Length);
                        return rx_data;
                    }
                    else if (retries == 0)
                    {
                        return null;
                    }
                }
            } while (retries-- > 0);

            // Only running out of retries counts as a timeout. This marks the station disconnected
            // and clears the pending update lists.
            OnBaseStationTimeoutEvent(cmd.CmdId);
            rxBsEvent.Reset();
            return null;
        }

        /// <summary>
        /// Carries the upload parameters and the progress callback into the thread as a single
        /// start argument.
        /// </summary>
        internal class FirmwareUpdateThreadParams
        {
            public FirmwareUpdateParams Params;
            public FirmwareUpdateProgress UpdateProgress;
        }
        /// <summary>
        /// Uploads an Intel HEX file in packets and reports progress through
        /// CallUpdateProgressCallBack. The final step either executes base station firmware or
        /// records label firmware as loaded for later label updates.
        /// </summary>
        private void DoSendFirmwareUpdate(object param)
        {
            EslNetworkController.LogMessage(this, "DoSendFirmwareUpdate()");

            FirmwareUpdateParams p;
            try
            {
                FirmwareUpdateThreadParams threadParams = (FirmwareUpdateThreadParams)param;
                UpdateProgressCallBack = threadParams.UpdateProgress;
                p = threadParams.Params;
            }
            catch (Exception e)
            {
                EslNetworkController.LogException(this, "Firmware Update: " + e.Message);
                return;
            }

            try
            {

                IntellHexReader r = new IntellHexReader(p.FileName, 0);

                if (r.Status != FirmwareUpdateState.FirmwareFileValid)
                {
                    p.Message = r.Message;
                    p.Status = r.Status;
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                    return;
                }

                // The first two characters of the file's version must appear in the controller's
                // supported list, and the variant must be known.
                if (r.vInfo.Variant == EslVariant.UNKNOWN || EslNetworkController.SupportedVariants.Contains(r.Version.Substring(0, 2)) == false)
                {
                    p.Message = "Firmware file not compatible";
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                    return;
                }
                p.Version = r.Version;
                // The loaded firmware is cleared before sending, so a failed or partial upload
                // leaves nothing marked as loaded.
                _FirmwareLoaded = null;
                _FirmwarePacketCount = 0;

                UInt32 addr = r.StartOffset;
                UInt32 next_addr = addr;
                UInt32 bytes_2_go = 0;

                // The packet size is the label command's maximum, rounded down to a multiple of 4
                // and capped at 4092 by the mask.
                UInt32 packetsize = (UInt32)(new EslCmd(false).MaxPacketSize & 0xffc);
                byte[] data = new byte[packetsize];

                int seq = 0;
                CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadProgress, 0);

                UInt32 last_progress = 0;
                // Example: start 0, top 10000 and 1024-byte packets give nine full packets and one
                // 784-byte packet, which is padded to 1024.
                while (next_addr < r.TopAddress)
                {
                    bytes_2_go = r.TopAddress - next_addr;
                    UInt32 length = bytes_2_go < packetsize ? bytes_2_go : packetsize;

                    r.CopyTo(data, 0, next_addr, length);

                    next_addr = next_addr + length;

                    if (SendEslFirmwareUpdatePacket(seq, data, (int)length) == false)
                    {
                        CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                        return;
                    }

                    // The sequence byte runs 0..255 and then wraps to 1, so 0 only ever marks the
                    // first packet.
                    if (seq++ == 255)
                        seq = 1;

                    // Progress is held at 99 until the final step reports 100, so completion is
                    // only reported once.
                    UInt32 procent = ((100 * (next_addr - addr)) / (r.TopAddress - addr));
                    if (procent > 99)
                        procent = 99;
                    if (last_progress != procent)
                    {
                        CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadProgress, procent);
                        last_progress = procent;
                    }
                }

                // Base station images (IBC/IBM/IBU prefix) are executed on the station. Anything
                // else stays loaded for label updates, and _FirmwarePacketCount is rounded up.
                // Example: 10000 bytes with 1024-byte packets gives 10.
                if( p.Version.Length != 0 && 
                    (p.Version.Substring(0, 3).Equals("IBC") ||
                     p.Version.Substring(0, 3).Equals("IBM") ||
                     p.Version.Substring(0, 3).Equals("IBU")))
                {
                    if (BaseStationFirmwareUpdate())
                    {
                        EslNetworkController.LogMessage(this, "Firmware update completed!");
                        CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadFirmwareComplete, 100);
                    }
                    else
                    {
                        p.Message = "Firmware update failed!";
                        CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                    }
                }
                else
                {
                    EslNetworkController.LogMessage(this, "Firmware update loaded!");
                    _FirmwarePacketCount = (r.TopAddress - addr + packetsize - 1) / packetsize;
                    _FirmwareLoaded = p.Version;
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadFirmwareComplete, 100);
                }
            }
            catch (ThreadAbortException e)
            {
                p.Message = "Aborted: " + e.Message;
                CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadAborted, 0);
            }
            catch (Exception e)
            {
                p.Message = e.Message;
                CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
            }
            return;
        }

        /// <summary>
        /// Picks the physical address of a local IPv4, non-loopback interface. The last interface
        /// with an address on the station's subnet wins. Without a match, the first qualifying
        /// interface is used, and null is returned when there is none.
        /// </summary>
        internal byte[] GetLocalMacAddress()
        {
            PhysicalAddress FirstPhysAddr = null;
            try
            {
                NetworkInterface[] Interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface Interface in Interfaces)
                {
                    if (Interface.OperationalStatus == OperationalStatus.Up)
                    {
                        IPInterfaceProperties IpProps = Interface.GetIPProperties();
                        foreach (UnicastIPAddressInformation unicast in IpProps.UnicastAddresses)
                        {
                            if (unicast.Address.AddressFamily == AddressFamily.InterNetwork && !unicast.Address.ToString().Equals("127.0.0.1"))
                            {
                                byte[] ip_local = unicast.Address.GetAddressBytes();
                                byte[] msk_local = unicast.IPv4Mask.GetAddressBytes();
                                byte[] ip_base_station = IpAddress.GetAddressBytes();
                                int i = 0;
                                for (; i < ip_local.Length; i++)
                                {
                                    if ((ip_local[i] & msk_local[i]) != (ip_base_station[i] & msk_local[i]))
                                    {
                                        break;
                                    }
                                }
                                if (i == ip_local.Length)
                                {
                                    FirstPhysAddr = Interface.GetPhysicalAddress();
                                    break;
                                }
                                else if (FirstPhysAddr == null)
                                {
                                    FirstPhysAddr = Interface.GetPhysicalAddress();
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                EslNetworkController.LogException("GetLocalMacAddress: " + e.Message);
            }
            return (FirstPhysAddr != null) ?  FirstPhysAddr.GetAddressBytes() : null;
        }

        /// <summary>
        /// Base station firmware update over BOOTP. It reads the version from the binary's header,
        /// checks that it fits the station family, chooses a local address on the station's subnet,
        /// and hands the transfer to a bootp_server.
        /// </summary>
        private void DoEbs30FirmwareUpdate(object param)
        {
            List<IPAddress> ValidIPAddress = null;
            bool MultipleNicFound = false;
            UnicastIPAddressInformation FirstLocalNic = null;
            FirmwareUpdateParams p;

            try
            {
                FirmwareUpdateThreadParams threadParams = (FirmwareUpdateThreadParams)param;
                UpdateProgressCallBack = threadParams.UpdateProgress;
                p = threadParams.Params;
            }
            catch (Exception e)
            {
                EslNetworkController.LogException(this, "Firmware update: " + e.Message );
                return;
            }

            EslNetworkController.LogMessage(this, "DoSendFirmwareUpdate()");

            if (File.Exists(p.FileName) == false)
            {
                p.Message = p.FileName + " doesn't exist";
                CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                return;
            }
            try
            {
                // Only the header is read; the BOOTP server takes care of the actual transfer of
                // the file.
                FileStream firmwareFile = File.Open(p.FileName, FileMode.Open);
                byte[] boot_header = new byte[9];

                // The boot header with the 9-character version sits at a fixed file offset that
                // depends on the variant. Unknown variants are rejected.
                if (Variant == EslBaseStationVariant.EBS30 || Variant == EslBaseStationVariant.EBS31)
                    firmwareFile.Position = 0x120;
                else if( Variant == EslBaseStationVariant.EBS40 || Variant == EslBaseStationVariant.EBS41)
                    firmwareFile.Position = 0x200;
                else
                {
                    p.Message = "Base station variant unknown";
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                    firmwareFile.Close();
                    return;
                }
                firmwareFile.Read(boot_header, 0, 9);
                firmwareFile.Close();
                p.Version = System.Text.Encoding.ASCII.GetString(boot_header);
            }
            catch (Exception e)
            {
                p.Message = "Could not open file (" + e.Message + ")";
                CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                return;
            }

            // The first three characters of the header version must match the station family: IBM
            // for EBS30/31 and IBU for EBS40/41.
            if (Variant == EslBaseStationVariant.EBS30 || Variant == EslBaseStationVariant.EBS31)
            {
                if (!p.Version.Substring(0, 3).Equals("IBM"))
                {
                    p.Message = "File not for EBS30: " + p.FileName;
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                    return;
                }
            }
            if (Variant == EslBaseStationVariant.EBS40 || Variant == EslBaseStationVariant.EBS41)
            {
                if (!p.Version.Substring(0, 3).Equals("IBU"))
                {
                    p.Message = "File not for EBS-40 / EBS-41: " + p.FileName;
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                    return;
                }
            }
            _FirmwareLoaded = null;
            _FirmwarePacketCount = 0;

            // Fills with every local IPv4 address on the station's subnet; the first entry becomes
            // the BOOTP server address.
            ValidIPAddress = new List<IPAddress>(0);

            try
            {
                NetworkInterface[] Interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface Interface in Interfaces)
                {
                    if (Interface.OperationalStatus == OperationalStatus.Up)
                    {
                        IPInterfaceProperties IpProps = Interface.GetIPProperties();
                        foreach (UnicastIPAddressInformation unicast in IpProps.UnicastAddresses)
                        {
                            if (unicast.Address.AddressFamily == AddressFamily.InterNetwork && !unicast.Address.ToString().Equals("127.0.0.1"))
                            {
                                byte[] ip_local = unicast.Address.GetAddressBytes();
                                byte[] msk_local = unicast.IPv4Mask.GetAddressBytes();
                                byte[] ip_base_station = IpAddress.GetAddressBytes();
                                int i = 0;
                                for (; i < ip_local.Length; i++)
                                {
                                    if ((ip_local[i] & msk_local[i]) != (ip_base_station[i] & msk_local[i]))
                                    {
                                        break;
                                    }
                                }
                                // Local addresses on the station's subnet are collected. The first
                                // IPv4 non-loopback address is kept as a fallback for stations
                                // that support updates across subnets.
                                if (i == ip_local.Length)
                                {
                                    ValidIPAddress.Add(unicast.Address);
                                    MultipleNicFound = true;
                                }
                                if (FirstLocalNic == null)
                                {
                                    FirstLocalNic = unicast;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                EslNetworkController.LogMessage("Error finding local network adapter: " + e.Message);
            }

            if (FirstLocalNic == null)
            {
                p.Message = "Failed to find local network adapter";
                CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                return;
            }
            bool isFirstNicCopiedToValidIP = false;
            try
            {
                // With no same-subnet address, IBM firmware older than 0018 is refused, and newer
                // or IBU firmware falls back to the first local address. The fallback is
                // remembered so error messages can add a subnet hint.
                if (ValidIPAddress.Count == 0)
                {
                    if (!EbsVersionCheck("0018", null))
                    {
                        p.Message = "Firmware versions IBMV0017 and lower do not support updating on different subnets";
                        p.Message += "\n\nTo upgrade the firmware, please make sure that the base station (" + IpAddress.ToString() +
                                            ") and ESL server (" + FirstLocalNic.Address.ToString() + ") are on the same subnet.";
                        CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                        return;
                    }
                    isFirstNicCopiedToValidIP = true;
                    ValidIPAddress.Add(FirstLocalNic.Address);
                }
                CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadProgress, 0);

                MAC_Address mac = MAC;

                if (mac != null)
                {                 
                    IPAddress ownIp;
                    // The first colon-separated field of the link name is parsed as an address. If
                    // parsing fails, ownIp is null.
                    string[] description = ip_comm.GetName().Split(':');

                    byte[] mac_address = new byte[6];
                    IPAddress.TryParse(description[0], out ownIp);
                    // An all-zero MAC, or this particular pattern, is replaced by a fixed built-in
                    // MAC for the BOOTP transfer.
                    if (mac.Int64 == 0xffffff0000ffffff || mac.Int64 == 0)
                    {
                        mac_address[0] = 0;
                        mac_address[1] = 0x1a;
                        mac_address[2] = 0xb6;
                        mac_address[3] = 0;
                        mac_address[4] = 0x64;
                        mac_address[5] = 0;
                    }
                    else
                    {
                        mac.CopyTo(mac_address, 0);
                    }
                  
                    BootpServer = new bootp_server(this, mac_address, ValidIPAddress[0], ownIp);
                    
                    // Pinging is pushed out to twice the usual interval while the BOOTP transfer
                    // runs.
                    PingBaseStation = PING_INTERVAL * 2;
                    if (BootpServer.StartBOOTPUpdate(p, CallUpdateProgressCallBack, MultipleNicFound) != Error_Code.ERROR_NONE)
                    {
                        if (isFirstNicCopiedToValidIP)
                        {
                            p.Message += "\n\nPlease make sure that the base station (" + IpAddress.ToString() +
                                                ") and ESL server (" + FirstLocalNic.Address.ToString() + ") are on the same subnet.";
                         }
                        CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                        return;
                    }

                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadFirmwareComplete, 100);
                    // After a BOOTP update the station restarts, so a reconnect is scheduled.
                    OnBaseStationResetEvent();

                }
                else
                {
                    p.Message = "MAC address required for update";
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                }
            }
            catch (Exception e)
            {
                try
                {
                    p.Message = e.Message;
                    if (isFirstNicCopiedToValidIP)
                    {
                        p.Message += "\n\nPlease make sure that the base station (" + IpAddress.ToString() +
                                            ") and ESL server (" + FirstLocalNic.Address.ToString() + ") are on the same subnet.";
                    }
                    CallUpdateProgressCallBack(p, FirmwareUpdateState.UploadError, 0);
                }
                catch
                {
                    Trace.WriteLine("Firmware update error: " + e.Message);
                }
            }    
        }

        /// <summary>
        /// Stops any running BOOTP server and upload thread before starting a new one, so only one
        /// upload runs at a time. Files ending in .hex, in any case, take the packet path; any
        /// other file takes the BOOTP path.
        /// </summary>
        public void BeginFirmwareUpdate(string name, FirmwareUpdateProgress UpdateProgress)
        {
            EslNetworkController.LogMessage(this, "BeginFirmwareUpdate(" + name + ")");

            FirmwareUpdateProgress = 0;
            FirmwareUpdateThreadParams t = new FirmwareUpdateThreadParams() { Params = new FirmwareUpdateParams() { FileName = name, BaseStation = this }, UpdateProgress = UpdateProgress };
            if (BootpServer != null)
                BootpServer.Abort();
            BootpServer = null;

            if (UpdateFirmware != null)
            {
                UpdateFirmware?.Interrupt();
                while (UpdateFirmware?.IsAlive ?? false)
                    Thread.Sleep(1);
                UpdateFirmware?.Join();
                UpdateFirmware = null;
            }
            if (Path.GetExtension(name).ToLower().Equals(".hex"))
            {
                UpdateFirmware = new Thread(new ParameterizedThreadStart(DoSendFirmwareUpdate));
                UpdateFirmware.Start(t);
            }
            else
            {
                UpdateFirmware = new Thread(new ParameterizedThreadStart(DoEbs30FirmwareUpdate));
                UpdateFirmware.Start(t);
            }
        }

        public void DisassociateAllLabels()
        {
            // Disassociating a label removes it from the list. The snapshot is taken under lock so
            // events run without holding it, and the loop repeats until the list is empty.
            while (Count > 0)
            {
                List<RfEslLabel> l = new List<RfEslLabel>();
                try
                {
                    Monitor.Enter(_LabelList);

                    foreach (KeyValuePair<UInt64, RfEslLabel> kvp in _LabelList)
                        l.Add(kvp.Value);
                }
                finally { Monitor.Exit(_LabelList); }

                foreach (RfEslLabel esl in l)
                    esl.OnDisassociateEvent();
                l.Clear();
            }
        }

        /// <summary>
        /// Needs 0013k on IBM firmware. The request is skipped from 0 to 60 seconds after a
        /// disconnect, counted by EbsReconnectedTime.
        /// </summary>
        public void RequestEslList()
        {
            if (!EbsVersionCheck("0013k", null))
                return;

            // do not request this during reconnecting phase since base station might have stopped sending this response
            if (EbsReconnectedTime >= 0 && EbsReconnectedTime <= 60)
                return;

            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.REPORT_ALL_ESLS);
            SendAndWaitAsync(Cmd);
        }
        public bool? DynamicPollIntervals {
            get => _DynamicPollIntervalRcvd;
            set
            {
                SetDynamicPollIntervals(value);
            }
        }
        public void GetDynamicPollIntervals() {
            SetDynamicPollIntervals(null);
        }
        /// <summary>
        /// Null queries the current setting and true or false sets it. Firmware older than 0028 on
        /// IBM or 0064 on IBU gets nothing.
        /// </summary>
        public void SetDynamicPollIntervals(bool? enable)
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.DYNAMIC_POLL_INT_CMD);

            if (!EbsVersionCheck("0028", "0064"))
                return;
            if (enable != null)
            {
                Cmd.Data = new byte[1];
                Cmd.Data[0] = (bool)enable ? (byte)0x1 : (byte)0x0;
            }
            SendAndWaitAsync(Cmd);
        }

        public bool? RadioTuning_SERange
        {
            get => _RadioTuning_SERangRcvd;
            set
            {
                SetRadioTuning_SERange(value);
            }
        }
        public void GetRadioTuning_SERange()
        {
            SetRadioTuning_SERange(null);
        }
        /// <summary>
        /// Same query and set rules as SetDynamicPollIntervals, but only EBS41 stations receive the
        /// command.
        /// </summary>
        public void SetRadioTuning_SERange(bool? enable)
        {
            BaseStationCmd Cmd = new BaseStationCmd(BsCmdId.SELECT_RADIO_CMD);

            if (Variant != EslBaseStationVariant.EBS41)
                return;
            if (enable != null)
            {
                Cmd.Data = new byte[1];
                Cmd.Data[0] = (bool)enable ? (byte)0x1 : (byte)0x0;
            }
            SendAndWaitAsync(Cmd);
        }
        #endregion

        #region private

        /// <summary>
        /// Removal is keyed by MAC64 under the list lock; an unknown label is a no-op.
        /// </summary>
        private void RemoveFromLabelList(RfEslLabel esl)
        {
            try
            {
                Monitor.Enter(_LabelList);
                _LabelList.Remove(esl.MAC64);
            }
            finally
            {
                Monitor.Exit(_LabelList);
            }
        }

        internal void EnqueueCmd(Cmd cmd)
        {
            // While externally connected, label commands are dropped and only base station
            // commands are queued.
            if (ExternallyConnected == false || cmd.Type != CmdType.ESL)
            {
                lock (txQueu)
                {
                    txQueu.Enqueue(cmd);
                }
            }
        }

        /// <summary>
        /// Returns true only when an image update request was actually sent to the label. Example:
        /// with MemoryLeft 500 and 40 packets, the image is sent right away, MemoryLeft drops to
        /// 460, and the method returns false.
        /// </summary>
        internal bool ImageUpdateRequest(RfEslLabel e, bool refresh)
        {
            if (e.IsPending == false || e.IsBusy)
                return false;

            // CurrentImageUpdateRequest is pushed 5 s ahead after each request to the label. With
            // no memory budget left, no new transfer starts until then.
            if (DateTime.UtcNow < CurrentImageUpdateRequest && MemoryLeft == 0)
                return false;

            // already in the pending download list?
            if (ImageUpdateList.ContainsKey(e.MAC64) == false)
            {
                if (RequestParallelUpdate(e, false) == false)
                    return false;
            }

            UInt32 PacketCount = (UInt32)(2 + e.Images.PacketCount);
            // A count of exactly 2 means the label has no image packets, so the update fails as a
            // content error.
            if (PacketCount == 2)
            {
                OnImageUpdateError(e, EslCmdError.IMAGE_CONTENT_ERROR, null);
                return false;
            }

            // If the image fits the remaining budget it is sent now. Returning false here means no
            // image update request was sent to the label, not that the transfer failed.
            if (PacketCount != 2 && PacketCount < MemoryLeft)
            {
                if (ImageUpdateList.ContainsKey(e.MAC64) == false)
                {
                    ImageUpdateList.Add(e.MAC64, e);
                    UpdateDataPacketsPerSecond(e, false);
                }

                MemoryLeft -= PacketCount;

                e.SendAllImageData(refresh);
                return false;
            } else
            {
                // request for parallel image update straight away
                if (DateTime.UtcNow < CurrentImageUpdateRequest)
                    return false;

                CurrentImageUpdateRequest = DateTime.UtcNow.AddSeconds(5);
                e.RequestImageUpdate();
                e.PollsReceived = 0;
            }
            return true;
        }

        /// <summary>
        /// The label's own request must succeed too before the label is queued and counted as a
        /// firmware transfer.
        /// </summary>
        internal bool FirmwareUpdateRequest(RfEslLabel e)
        {
            if (RequestParallelUpdate(e, true) == false)
                return false;
            if (e.RequestFirmwareUpdate() == false)
                return false;
            OnEslFirmwareUpdateQueued(e);
            return true;
        }

        /// <summary>
        /// Each BUFFER_ERROR creates a new one-shot timer, and this callback disposes it once it
        /// has fired. Example: the 102nd such pause without an acknowledge in between purges
        /// everything.
        /// </summary>
        private void delayTimerCallback(object stateInfo)
        {
            txHold = false;
            // After more than 100 back-to-back buffer errors without an acknowledge, the whole
            // transmit queue is purged.
            if ((_tx_retry_count++) > 100)
            {
                _tx_retry_count = 0;
                Purge();
            }
            retryDelayTimer.Dispose();
        }

        /// <summary>
        /// Closing the link makes the comm thread take its reopen path on the next pass.
        /// </summary>
        private void timeoutTimerCallback(object stateInfo)
        {
            txHold = false;
            timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
            if (expectedResponses > 0)
            {
                expectedResponses = 0;
                _rx_timeout++;
                ip_comm.Close();
            }
            EslNetworkController.LogMessage(this, "No response from base station");
            
        }

        /// <summary>
        /// Loops until StopThreads is set. On each pass with the link open, it sends everything
        /// queued and then reads at most one frame. With the link closed, it reopens it with
        /// pauses. Any exception closes the link.
        /// </summary>
        private void ESLCommThread_DoWork(object sender)
        {
            int result;
            int bytes_2_read;
            EbsBaseStation bsStation = (EbsBaseStation)sender;
            CrcTool crcGenerator = new CrcTool(CrcTool.CrcCodeTypes.Crc16);
            timeoutTimer = new System.Threading.Timer(new TimerCallback(timeoutTimerCallback), this, Timeout.Infinite, Timeout.Infinite);

            // Sized for the largest frame: a length byte of 255 needs 3 + 255 + 2 = 260 bytes.
            byte[] current_data = new byte[3 + 255 + 2];  // header + max payload + CRC
            UInt64 calc_crc;

            Cmd cmd = null;

            int tx_queu_count = 0;

            while (bsStation.StopThreads == false)
            {
                try
                {
                    if (ip_comm.IsOpen())
                    {
                        // The count is sampled under the lock. The inner loop refreshes it after
                        // every dequeue, so commands added meanwhile go out in the same batch.
                        lock (txQueu)
                        {
                            tx_queu_count = txQueu.Count;
                        }

                        // Handle send
                        if (tx_queu_count > 0 && txHold == false)
                        {
                            // More elements have been added while processing. Lets start again.
                            while (tx_queu_count > 0 && txHold == false)
                            {
                                lock (txQueu)
                                {
                                    cmd = txQueu.Peek();
                                }

                                // The command is only dequeued after a full write, so a short
                                // write leaves it at the head to be sent again after the link
                                // recovers.
                                if (ip_comm.Write(cmd) != cmd.Length())
                                {
                                    EslNetworkController.WriteLnIf(Config.LogComm, ">> " + (ip_comm.GetName() + " " + cmd.ToString()) + "FAILED!!!");
                                    break;
                                }

                                EslNetworkController.WriteLnIf(Config.LogComm, ">> " + (this.ip_comm.GetName() + " " + cmd.ToString()));
                                _tx_packets++;
                                if (cmd.Type == CmdType.BS)
                                {
                                    // Every base station command restarts a 5 s one-shot timeout.
                                    // If replies are still owed when it fires, the link is closed
                                    // and reopened.
                                    timeoutTimer.Change(5000, 0);
                                    expectedResponses++;
                                }
                                
                                lock (txQueu)
                                {
                                    txQueu.Dequeue(cmd);
                                    tx_queu_count = txQueu.Count;
                                }

                            }   // end of while

                            // Flushes once per batch rather than per command.
                            ip_comm.Flush();
                        }

                        // Handle receive
                        if (ip_comm.BytesToRead() >= 3)
                        {
                            ip_comm.Read(current_data, 0, 1); // STX
                            // Frames start with 'B' (base station) or 'E' (label) followed by two
                            // header bytes; byte 2 is the payload length. Any other first byte
                            // except 'P' is dropped one byte at a time until a known start byte
                            // comes in line.
                            if (current_data[0] == 0x42 || current_data[0] == 0x45) // 'B' or 'E'
                            {
                                ip_comm.Read(current_data, 1, 2);
                                // Reads payload plus two CRC bytes after the three-byte header.
                                // Example: a length byte of 10 gives 12 more bytes, filling
                                // current_data[3..14].
                                int payloadAndCrcLength = current_data[2] + 2; // LEN + CRC Length      
                                result = 0;
                                do
                                {
                                    // A read of zero bytes means the frame is cut short. The
                                    // exception is caught below and closes the link, so the next
                                    // pass reopens it.
                                    bytes_2_read = ip_comm.Read(current_data, 3 + result, payloadAndCrcLength - result);
                                    if (bytes_2_read == 0)
                                    {
                                        throw new InvalidDataException();
                                    }
                                    result += bytes_2_read;
                                } while (result < payloadAndCrcLength && bytes_2_read != 0);

                                // Check CRC
                                // For base station to base station communication the byte is set to 0x0 when no CRC is calculated
                                if (current_data[payloadAndCrcLength + 2] != 0x0 && current_data[payloadAndCrcLength + 1] != 0x0)
                                {
                                    // The CRC covers header and payload (payloadAndCrcLength + 1 bytes) and
                                    // is compared low byte first, high byte second in the trailing
                                    // two bytes.
                                    calc_crc = crcGenerator.ComputeCRC16(current_data, payloadAndCrcLength + 3 - 2, 0) & 0xffff;
                                    if (current_data[payloadAndCrcLength + 2] != ((calc_crc & 0xff00) >> 8) || current_data[payloadAndCrcLength + 1] != (calc_crc & 0xff))
                                    {
                                        // A bad frame clears the pending-response count and the
                                        // hold so sending does not stall waiting for a reply that
                                        // will never match.
                                        expectedResponses = 0;
                                        txHold = false;
                                        _rx_checksum_error++;
                                        EslNetworkController.LogException(this, "RX Checksum error.");
                                        // The rejected frame is discarded, and the loop moves on
                                        // without the 1 ms pause.
                                        continue;
                                    }
                                }


                                cmd = Cmd.Create(current_data);
                                _rx_packets++;
                                EslNetworkController.WriteLnIf(Config.LogComm, "<< " + (this.ip_comm.GetName() + " " + cmd.ToString()));

                                // Any valid frame reloads the keep-alive countdown. While
                                // disconnected, the countdown is cut to 2 s to get a fast
                                // reconnect, unless a firmware upload is in progress.
                                if (Connected)
                                {
                                    PingBaseStation = PING_INTERVAL;
                                }
                                else if (PingBaseStation > 2 && UpdateProgressCallBack == null)
                                    PingBaseStation = 2;

                                // Label frames are handed to RxEventThread. Base station replies
                                // are sorted below.
                                if(cmd.Type == CmdType.ESL)
                                {
                                    lock(rxQueu)
                                    {
                                        rxQueu.Enqueue(cmd);
                                    }
                                    rxQueuEvent.Set();
                                }
                                else if (cmd.Type == CmdType.BS)
                                {
                                    // Stops the response timeout only when the last outstanding
                                    // base station reply arrives. A stray reply with nothing
                                    // pending also stops it.
                                    if (expectedResponses == 0 || --expectedResponses == 0)
                                        timeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);

                                    switch (((BaseStationCmd)cmd).CmdId)
                                    {
                                        case BsCmdId.BUFFER_ERROR:
                                            // A buffer error from the station pauses sending until
                                            // delayTimerCallback clears txHold after PING_CHECK
                                            // ms. The unsent command stays at the head of the
                                            // queue and is sent again.
                                            txHold = true;
                                            EslNetworkController.LogMessage(this.ip_comm.GetName() + " NAK " + cmd.ToString());
                                            _tx_retried_packets++;
                                            retryDelayTimer = new System.Threading.Timer(new TimerCallback(delayTimerCallback), this, PING_CHECK, -1);
                                            break;
                                        case BsCmdId.ACKNOWLEDGED:
                                            _tx_retry_count = 0;
                                            break;
                                        case BsCmdId.FORMATTING_ERROR:
                                        default:
                                            _tx_retry_count = 0;
                                            lock (rxQueu)
                                            {
                                                rxQueu.Enqueue(cmd);
                                            }
                                            rxQueuEvent.Set();
                                            break;
                                    }
                                }
                            }
                            else if (current_data[0] == 0x50)       //  = 'P'
                            {
                                if (Connected)
                                {
                                    PingBaseStation = PING_INTERVAL;
                                }
                                else if (PingBaseStation > 2 && UpdateProgressCallBack == null)
                                    PingBaseStation = 2;
                            }
                        }
                    }
                    else
                    {
                        // Closes and reopens the link after PING_CHECK ms; an interrupt during the
                        // pause only shortens it.
                        try
                        {
                            ip_comm.Close();
                            try
                            {
                                Thread.Sleep(PING_CHECK);
                            }
                            catch (ThreadInterruptedException) {}
                            ip_comm.Open();                            
                        }
                        catch (Exception e)
                        {
                            EslNetworkController.LogException(this, "Comm.Open: " + e.Message);
                        }
                        // After a failed reopen, waits another 5 s before the next attempt.
                        if (ip_comm.IsOpen() == false)
                        {
                            try { Thread.Sleep(5000); } catch (ThreadInterruptedException) { }
                        }
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        ip_comm.Close();
                        EslNetworkController.LogException(this, "Comm.Close: " + e.Message);
                    }
                    catch (Exception)
                    {
                        EslNetworkController.LogException(this, "Comm.Close: " + e.Message);
                    }

                }
                try { Thread.Sleep(1); } catch (ThreadInterruptedException) { }
            }
        }

        /// <summary>
        /// Runs on RxEventThread. Label frames are routed to the matching label, which is created
        /// if needed. Base station replies update cached settings, and every handled reply then
        /// signals waiters and marks the station connected.
        /// </summary>
        private void HandleBaseStationCommand(Cmd cmd)
        {
            RfEslLabel esl = null;

            if (cmd.Type == CmdType.ESL)
            {
                MAC_Address mac = new MAC_Address(((EslCmd)cmd).mac);
                if (mac.IsValid == false)
                {
                    EslNetworkController.LogMessage(this, "Invalid MAC: " + mac.ToLongString());
                    return;
                }

                try
                {
                    Monitor.Enter(_LabelList);
                    EslCmdId eslcmd_id = (EslCmdId)cmd.CmdId;
                    // Unknown labels are only created from associate, poll, info, poll-interval or
                    // reactivate messages. Other messages from unknown MACs are dropped.
                    if (_LabelList.ContainsKey(mac.Int64) == false)
                    {
                        if ( eslcmd_id == EslCmdId.ASSOCIATE         || 
                             eslcmd_id == EslCmdId.POLL              || 
                             eslcmd_id == EslCmdId.INFO              || 
                             eslcmd_id == EslCmdId.ACTIVE_POLL_INTERVAL || 
                             eslcmd_id == EslCmdId.REACTIVATE_EVENT)
                        {
                            esl = new RfEslLabel(this, mac);
                            _LabelList.Add(esl.MAC64, esl);
                            esl.Status = EslStatus.ASSOCIATED;
                        }
                    }
                    else
                    {
                        esl = _LabelList[mac.Int64];
                        esl.Status = EslStatus.POLLING;
                    }
                }
                finally
                {
                    Monitor.Exit(_LabelList);
                }

                // The label processes its command outside the list lock, so label code can take
                // the lock itself without deadlock.
                if (esl != null)
                    esl.ProcessEslCommand(cmd, this);
                return;
            }
            else if (cmd.Type == CmdType.BS)
            {
                bool InfoChanged = false;

                // Every case that ends in break, including the early length checks, continues to
                // the shared tail after the switch. So even a short or unchanged reply raises the
                // completion event and counts as proof of life.
                switch ((BsCmdId)cmd.CmdId)
                {
                    case BsCmdId.RESET:
                        OnBaseStationResetEvent();
                        break;

                    case BsCmdId.MAC_ADDRESS:
                        {
                            if (cmd.Data?.Length != 8)
                                break;
                            MAC_Address mac = new MAC_Address(cmd.Data, 0);

                            // EBS50 MAC reports never replace the stored MAC. A change on other
                            // stations triggers a reconnect.
                            if (mac.Int64 == _mac?.Int64 || Variant == EslBaseStationVariant.EBS50)
                                break;

                            InfoChanged = true;
                            if (_mac != null)
                                OnBaseStationResetEvent();
                            _mac = mac;
                            break;
                        }
                    // Each byte becomes one character. An empty payload leaves the name unchanged.
                    case BsCmdId.LOCAL_NAME:
                        {
                            if ((cmd.Data?.Length ?? 0) <= 0)
                                break;
                            StringBuilder sb = new StringBuilder(cmd.Data.Length);
                            foreach (byte c in cmd.Data)
                                sb.Append((char)c);

                            if (sb.ToString().Equals(_name))
                                break;

                            InfoChanged = true;
                            _name = sb.ToString();
                            UpdateRadioConfigFile("name", _name);
                            break;
                        }
                    case BsCmdId.PAN_ID:
                        {
                            if (cmd.Data?.Length != 2)
                                break;

                            // Big-endian. Example: bytes 12 34 give 0x1234. An equal value changes
                            // nothing, while a first value or any difference goes to the reconnect
                            // logic below.
                            UInt16 p = cmd.Data[0];
                            p <<= 8;
                            p += cmd.Data[1];

                            if (p == _panId)
                                break;

                            InfoChanged = true;

                            UpdateRadioConfigFile("panid", p.ToString("X4"));

                            // A changed PAN ID, LAN ID or channel on a station that already had
                            // one forces a reconnect. EBS50 stations, or a first value, only drop
                            // the label list.
                            if (_panId.HasValue && Variant != EslBaseStationVariant.EBS50)
                                OnBaseStationResetEvent();
                            else
                                DisassociateAllLabels();

                            _panId = p;
                            break;
                        }
                    // Same rules as PAN_ID: a big-endian 16-bit value, and a change on a station
                    // that already had one triggers a reconnect.
                    case BsCmdId.LAN_ID:
                        {
                            if (cmd.Data?.Length != 2)
                                break;

                            UInt16 l = cmd.Data[0];
                            l <<= 8;
                            l += cmd.Data[1];

                            if (l == _lanId)
                                break;

                            InfoChanged = true;

                            UpdateRadioConfigFile("lanid", l.ToString("X4"));

                            if (_lanId.HasValue && Variant != EslBaseStationVariant.EBS50)
                                OnBaseStationResetEvent();
                            else
                                DisassociateAllLabels();

                            _lanId = l;
                            break;
                        }
                    // A single byte. The nullable comparison treats the first value after a
                    // connect as a change.
                    case BsCmdId.RF_CHANNEL:
                        {
                            if (cmd.Data?.Length != 1)
                                break;
                            UInt16 c = cmd.Data[0];

                            if (c == _channel)
                                break;

                            InfoChanged = true;

                            UpdateRadioConfigFile("channel", c.ToString());

                            if (_channel.HasValue && Variant != EslBaseStationVariant.EBS50)
                                OnBaseStationResetEvent();
                            else
                                DisassociateAllLabels();

                            _channel = c;


                            break;
                        }
                    case BsCmdId.BOOT_EVENT:
                        EslNetworkController.LogMessage(this, "Base station reboot");
                        OnBaseStationResetEvent();
                        break;
                    // Payloads of one byte or less are ignored. Subcommand 2 carries the loaded
                    // label firmware name. A first byte above 3 means the whole payload is version
                    // text.
                    case BsCmdId.VERSION:
                        {
                            if ((cmd.Data?.Length ?? 0) <= 1)
                                break;

                            int index = 0;
                            byte subcmd = BinArray.ReadByte(cmd.Data, ref index);
                            if (subcmd == 2)    // 2 = FIRMWARE_LOADED_VERSION
                            {
                                _FirmwareLoaded = "";
                                // Collects every remaining byte as a character. An empty name
                                // leaves an empty string, which LoadedFirmwareVersion returns as
                                // null.
                                while (index < cmd.Data.Length)
                                {
                                    subcmd = BinArray.ReadByte(cmd.Data, ref index);
                                    _FirmwareLoaded += string.Format("{0}", (char)subcmd);
                                }
                                break;
                            }
                            if (subcmd <= 3)
                                break;

                            StringBuilder sb = new StringBuilder(cmd.Data.Length - 1);
                            foreach (byte c in cmd.Data)
                                sb.Append((char)c);

                            // The version is built from all bytes including the subcommand byte,
                            // and sub-responses 0..3 are ignored above.
                            if (sb.ToString().Equals(_version) == false)
                            {
                                InfoChanged = true;
                                _version = sb.ToString();
                            }

                            // The version family overrides the configured variant: IBM means
                            // EBS30/31 and IBU means EBS40/41.
                            if (_version.Length >= 8 
                                && _version.Substring(0, 3).Equals("IBM") 
                                && Variant != EslBaseStationVariant.EBS30 
                                && Variant != EslBaseStationVariant.EBS31)
                            {
                                Variant = EslBaseStationVariant.EBS30;
                                InfoChanged = true;
                            }

                            else if (_version.Length >= 8 
                                && _version.Substring(0, 3).Equals("IBU")
                                && Variant != EslBaseStationVariant.EBS40
                                && Variant != EslBaseStationVariant.EBS41)
                            {
                                Variant = EslBaseStationVariant.EBS40;
                                InfoChanged = true;
                            }

                            // Full settings are requested once per connection, and only after both
                            // the MAC and the version are known.
                            if (MAC == null || RequestSettings == false)
                                break;

                            RequestSettings = false;
                            RequestAllSettings();
                            break;
                        }

                    case BsCmdId.MIN_MAX_ESL_COUNT:
                        {
                            // Needs more than 4 bytes, although only the first four are read as
                            // two big-endian 16-bit values.
                            if ((cmd.Data?.Length ?? 0) <= 4)
                                break;

                            // Example: bytes 00 64 01 2C give MinLoad 100 and MaxLoad 300.
                            _EslLoad.MinLoad = cmd.Data[0];
                            _EslLoad.MinLoad *= 256;
                            _EslLoad.MinLoad += cmd.Data[1];
                            _EslLoad.MaxLoad = cmd.Data[2];
                            _EslLoad.MaxLoad *= 256;
                            _EslLoad.MaxLoad += cmd.Data[3];
                            break;
                        }
                    // The payload is copied into _ScanResults, where Scan reads it after waking.
                    case BsCmdId.ENERGY_SCAN:
                        {
                            if ((cmd.Data?.Length ?? 0) <= 0)
                                break;

                            _ScanResults = new byte[cmd.Data.Length];
                            Array.Copy(cmd.Data, _ScanResults, cmd.Data.Length);
                            break;
                        }
                    case BsCmdId.ACTIVATE:
                        {
                            if (cmd.Data?.Length > 0)
                            {
                                _ActivationResult = cmd.Data[0];
                                // An activation result of 0 is treated like a radio change:
                                // reconnect, or on EBS50 drop all labels.
                                if (_ActivationResult == 0)
                                {
                                    if (Variant != EslBaseStationVariant.EBS50)
                                        OnBaseStationResetEvent();
                                    else
                                        DisassociateAllLabels();
                                }
                            }
                            else
                                _ActivationResult = -1;
                            break;
                        }
                    // Any RF_TEST reply with data drops every label, whatever the result value.
                    case BsCmdId.RF_TEST:
                        {
                            if (cmd.Data?.Length > 0)
                            {
                                _RfTestResult = cmd.Data[0];
                                DisassociateAllLabels();
                            }
                            else
                                _RfTestResult = -1;
                            break;
                        }
                    case BsCmdId.MEMORY_STATS:
                        {
                            // Big-endian. Example: 00 01 00 00 gives 65536; shorter replies store
                            // -1.
                            if (cmd.Data?.Length >= 4)
                            {
                                _MemoryLeft = cmd.Data[0] << 24;
                                _MemoryLeft |= cmd.Data[1] << 16;
                                _MemoryLeft |= cmd.Data[2] << 8;
                                _MemoryLeft |= cmd.Data[3];
                            }
                            else _MemoryLeft = -1;
                            break;
                        }
                    // Both ids only set the acknowledge flag that SendEslFirmwareUpdatePacket
                    // checks after its wait.
                    case BsCmdId.SOFTWARE_DATA:
                    case BsCmdId.SOFTWARE_EXECUTE:
                        {
                            _SoftwareDataAckRcvd = true;
                            break;
                        }
                    // Big-endian 16-bit count. Example: 01 2C gives 300.
                    case BsCmdId.REPORT_ALL_ESLS:
                        {
                            if (cmd.Data?.Length >= 2)
                            {
                                _ReportedEslCount = cmd.Data[0];
                                _ReportedEslCount *= 256;
                                _ReportedEslCount += cmd.Data[1];
                            }
                            else _ReportedEslCount = 0;
                            break;
                        }

                    case BsCmdId.DYNAMIC_POLL_INT_CMD:
                        {
                            // An empty reply reads as false.
                            _DynamicPollIntervalRcvd = (cmd.Data?.Length ?? 0) < 1 ? false : (cmd.Data[0] == 1) ? true : false;
                            break;
                        }
                    case BsCmdId.SELECT_RADIO_CMD:
                        {
                            // _old is null on the first report, so the first reply never triggers
                            // the reconnect below.
                            bool? _old = _RadioTuning_SERangRcvd;
                            
                            _RadioTuning_SERangRcvd = (cmd.Data?.Length ?? 0) < 1 ? false : (cmd.Data[0] == 1) ? true : false;
                            OnBaseStationCommandCompleteEvent((BaseStationCmd)cmd, InfoChanged);
                            // A change of radio range on a station that had already reported one
                            // triggers a reconnect.
                            if (_old != null && cmd.Data?.Length >= 1 && _old != _RadioTuning_SERangRcvd) 
                                OnBaseStationResetEvent();

                        break;
                        }
                    // These replies skip the completion event, the response signal and connection
                    // marking. Anything that waits on them times out.
                    case BsCmdId.RS232_SETUP:
                    case BsCmdId.PURGE:
                    case BsCmdId.ENABLE_ENCRYPTION:
                    case BsCmdId.PING:
                    default:
                        {
                        //Silent to avoid reset
                        return;
                    }
                }   // end of switch

                // Any handled base station reply counts as proof of life and marks the station
                // connected.
                OnBaseStationCommandCompleteEvent((BaseStationCmd)cmd, InfoChanged);
                rxBsResponse = (BaseStationCmd)cmd;
                rxBsEvent.Set();

                // After a disconnect, the first handled reply reconnects the station, which starts
                // the MAC and version requests again.
                OnBaseStationConnectionEvent(true);

            }   // end of if (cmd.Type == CmdType.BS)

        }   // end of HandleBaseStationCommand

        /// <summary>
        /// Runs on a timer thread every PING_CHECK ms. It refreshes the load rates and counts down
        /// to the next keep-alive or reconnect, and it advances the power-on and reconnect clocks.
        /// </summary>
        private void PingCallback(object state)
        {
            if (PingBaseStation > 0)
            {
                UpdatePacketsPerSecond();
                // PingBaseStation counts down once per second. On zero, an RF channel query is
                // sent as a keep-alive. A closed link triggers the reconnect path instead.
                if (--PingBaseStation == 0)	// Ping base station
                {
                    PingBaseStation = PING_INTERVAL;
                    try
                    {
                        if (ip_comm.IsOpen())
                        {
                            GetRFChannel(); // Send ping
                        }
                        else
                        {
                            OnBaseStationResetEvent();
                        }
                    }
                    catch (Exception e)
                    {
                        EslNetworkController.LogException(this, "Reconnect: " + e.Message);
                    }
                }
            }
            EbsPowerOnTime++;
            // EbsReconnectedTime is -1 until the first disconnect, then counts seconds.
            // RequestEslList is skipped during its first 60 seconds.
            if (EbsReconnectedTime >= 0)
                EbsReconnectedTime++;
        }

        /// <summary>
        /// The timer is halted before Reset, whose Stop disposes it and whose Start creates a new
        /// disabled one. This keeps a second tick from running during the restart.
        /// </summary>
        private void AutoReconnectTimer_Tick(object state)
        {
            try
            {
                if (AutoReconnectTimer != null)
                    AutoReconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
                Reset();
                // Reset restarts with a 2 s ping, and this then pushes it out to 5 s.
                PingBaseStation = 5;    // Ping in 5 seconds
                if (BaseStationResetEvent != null)
                    BaseStationResetEvent(this, new EslEventArgs());
            }
            catch (Exception e)
            {
                Trace.WriteLine("Reconnect exception: " + e.Message);
            }
        }

        /// <summary>
        /// Example: 3 ticks after a connect, with 3 labels already in ImageUpdateList, any new
        /// request is refused. The same cap applies to firmware requests, which also need loaded
        /// firmware and a free firmware slot.
        /// </summary>
        internal bool RequestParallelUpdate(RfEslLabel esl, bool isFirmware)
        {
            // EbsPowerOnTime counts PingCallback ticks (about one per second) since the last
            // connection change. This throttles parallel updates right after a connect: at most N
            // images in progress after N seconds.
            if (ImageUpdateList.Count >= EbsPowerOnTime)
                return false;

            if (isFirmware)
            {
                if (_FirmwareLoaded == null)
                    return false;

                if (FirmwareUpdateList.Count >= MAX_FIRMWAREUPDATECOUNT)
                    return false;
            }

            // Load check: polls plus data packets per second, scaled by 10/1000. An update is
            // allowed while the total stays under 1. Example: 500 polls/s gives 5, so data traffic
            // would already be over budget.
            double PollsPerSecondTimes10 = PollsPerSecond * 10 / 1000;
            double PacketsPerSecondTimes10 = (DataPacketsPerSecond + PacketsPerSecond(esl, isFirmware)) * 10 / 1000;

            // Example: 200 polls/s gives 2 and 30 data packets/s gives 0.3; since 1 - 2 - 0.3 is
            // not above 0 and 0.3 is not under 0.25, the call falls back to the starvation rule
            // below.
            if(PacketsPerSecondTimes10 < 0.25|| 1 - PollsPerSecondTimes10 - PacketsPerSecondTimes10 > 0)
                return true;
            // Even over budget, one firmware update or up to five image transfers not yet being
            // processed are still allowed, so updates cannot starve.
            if(isFirmware && FirmwareUpdateList.Count() == 0 || !isFirmware && ImageUpdateList.Count(kvp => kvp.Value.Status != EslStatus.IMAGE_PROCESSING) <= 5)
                return true;
            
            return false;
        }

        /// <summary>
        /// Firmware rates use the label's configured poll interval. Image rates prefer the active
        /// poll interval and fall back to the label's poll interval, then to 20 s.
        /// </summary>
        internal double PacketsPerSecond(RfEslLabel esl, bool isFirmware)
        {
            double PacketsPerSecond;
            if (isFirmware)
            {
                // Firmware is spread over ten poll intervals. Example: 200 packets at a 20 s poll
                // interval gives 200 / 200 = 1 packet/s.
                PacketsPerSecond = _FirmwarePacketCount / ((float)(esl.Settings.PollInterval ?? DEFAULT_POLL_INTERVAL) * 10);
            }
            else
            {
                // An image costs its packets plus 2 over two poll intervals. The active poll
                // interval wins when non-zero. Example: 38 packets at 20 s gives 40 / 40 = 1
                // packet/s.
                PacketsPerSecond = (esl.Images.PacketCount + 2) / ((float)(esl.ActivePollInterval == 0 ? (esl.PollInterval ?? DEFAULT_POLL_INTERVAL) : esl.ActivePollInterval) * 2);
            }
            return PacketsPerSecond;
        }

        /// <summary>
        /// Computed on first read and then refreshed by PingCallback. The cast assumes
        /// UpdatePacketsPerSecond filled the value; it stays null if that refresh threw.
        /// </summary>
        internal double PollsPerSecond
        {
            get
            {
                if (_PollPerSecond == null)
                    UpdatePacketsPerSecond();
                return (double)_PollPerSecond;
            }
        }
        internal double DataPacketsPerSecond
        {
            get
            {
                if (_DataPacketsPerSecond == null)
                    UpdatePacketsPerSecond();
                return (double)_DataPacketsPerSecond;
            }
            set
            {
                _DataPacketsPerSecond = value;
            }
        }

        /// <summary>
        /// Adds one label's share to the running total right after it joins an update list. This
        /// image estimate uses the configured poll interval, while the full rebuild uses
        /// PacketsPerSecond.
        /// </summary>
        internal void UpdateDataPacketsPerSecond(RfEslLabel esl, bool isFirmware)
        {
            try
            {
                if (!isFirmware && ImageUpdateList.ContainsKey(esl.MAC64))
                {
                    // This is a running increase that PingCallback rebuilds from scratch through
                    // UpdatePacketsPerSecond. Adding to a null value keeps it null until that
                    // rebuild runs.
                    _DataPacketsPerSecond = 
                        _DataPacketsPerSecond + ((esl.Images.PacketCount + 2) / ((esl.Settings.PollInterval ?? DEFAULT_POLL_INTERVAL) * 2.0f));
                }
                if (isFirmware && FirmwareUpdateList.ContainsKey(esl.MAC64))
                {
                    _DataPacketsPerSecond = _DataPacketsPerSecond + ( _FirmwarePacketCount/ ((float)(esl.Settings.PollInterval ?? DEFAULT_POLL_INTERVAL) * 10.0f));
                }
            }
            catch { }
        }
        /// <summary>
        /// Rebuilds both rates from the label list under its lock. Example: 100 labels at a 20 s
        /// poll interval give 5 polls per second. Labels processing an image are left out of the
        /// data-packet load.
        /// </summary>
        internal void UpdatePacketsPerSecond()
        {
            try
            {
                Monitor.Enter(_LabelList);

                double pollsPerSecond = 0;
                double dataPacketsPerSecond = 0;

                foreach (RfEslLabel esl in _LabelList.Values)
                {
                    pollsPerSecond = pollsPerSecond + ((float)1 / (esl.Settings.PollInterval ?? DEFAULT_POLL_INTERVAL));
                    if (ImageUpdateList.ContainsKey(esl.MAC64) && esl.Status != EslStatus.IMAGE_PROCESSING)
                    {
                        dataPacketsPerSecond += PacketsPerSecond(esl, false);
                    }

                    // Firmware load is counted only while firmware is loaded; with
                    // _FirmwarePacketCount at 0 it would add nothing.
                    if (FirmwareUpdateList.ContainsKey(esl.MAC64) && _FirmwarePacketCount != 0)
                    {
                        dataPacketsPerSecond += PacketsPerSecond(esl, true);
                    }
                }
                _DataPacketsPerSecond = dataPacketsPerSecond;

                // With no labels the poll rate defaults to 25 per second instead of 0.
                if (pollsPerSecond == 0)
                    _PollPerSecond = (double)25;
                else
                    _PollPerSecond = pollsPerSecond;
            }
            catch { }
            finally { Monitor.Exit(_LabelList); }
        }

        /// <summary>
        /// While ExternallyConnected is set, it only sleeps 1 ms per pass and leaves rxQueu
        /// untouched. An interrupt from Stop is absorbed, and the loop then sees StopThreads.
        /// </summary>
        private void RxEventThread_DoWork(object sender)
        {
            while (StopThreads == false)
            {
                try
                {
                    if (!ExternallyConnected)
                    {
                        // Waits for the receive thread's signal, then empties the whole queue.
                        rxQueuEvent.WaitOne();
                        // Count is read without the lock. This works because only this thread
                        // dequeues, so a non-zero count cannot drop to zero before the Dequeue.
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
                    Thread.Sleep(1);
                }
                catch (ThreadInterruptedException) { }
                catch (Exception e)
                {
                    EslNetworkController.LogMessage(this, "RxEventThread: " + e.Message);
                }
            }
        }

        #endregion

        #region IDisposable Members   
        /// <summary>
        /// Same as Stop: a full teardown, including any upload thread.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        #endregion

        #region IComparable Members
        public int CompareTo(object bs)
        {
            return IpAddress.ToString().CompareTo(((EslBaseStation)(bs)).IpAddress.ToString());
        }
        #endregion
    }
}
