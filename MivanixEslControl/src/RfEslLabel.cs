/*
 * Tracks one radio-linked shelf label for a base station. It decodes every response frame
 * forwarded for the label, keeps the label's status, settings and link quality, and builds the
 * outgoing frames for images, settings, LEDs, sound, NFC, firmware and association. Incoming
 * frames enter through ProcessEslCommand, which updates state and then calls the base station's
 * event methods. Outgoing frames pass through SendCommandToEbs, which stamps CmdStart and raises
 * WaitResponse flags; later replies clear those flags, and CheckCommandTimeouts measures from
 * CmdStart. Image layers in the nested ImageList move through pending, released, queued and
 * dequeued as AddImage, StartImageUpdate, SendImageData and the verify replies run in turn, while
 * poll frames drive retries through OnPollEvent and PollsReceived.
 */
using ImageManipulation;
using NdefLibrary.Ndef;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Text;

namespace Mivanix.EslControl
{
    /// <summary>
    /// One instance per label address. Label-level properties are guarded by rwLock, the image
    /// queue by ImageList's own lock and the peripheral command table by lock(PeripheralCmds), so
    /// holding one of these does not block the others. Dispose is empty.
    /// </summary>
    internal class RfEslLabel : EslLabel, IDisposable
    {
        /// <summary>
        /// Lock-guarded queue of the image layers for one label. Each EslImage carries IsPending
        /// (set by AddImage, cleared by Dequeue), IsReleased (set by Release), IsQueued (set once
        /// its packets are handed to the base station) and DoRefresh. The derived properties below
        /// scan the list in order, and most report the last match, so list order decides which
        /// layer is sent first and which one counts as last.
        /// </summary>
        internal class ImageList
        {
            /// <summary>
            /// Kept in insertion order. AddImage inserts colour layers before the base layer, so
            /// the base layer sits at the end of the list.
            /// </summary>
            internal List<EslImage> _Images = new List<EslImage>();
            /// <summary>
            /// Separate from the label's rwLock. Each acquire waits at most 100 ms and throws if
            /// the lock is not obtained in that time.
            /// </summary>
            System.Threading.ReaderWriterLock rwLock = new System.Threading.ReaderWriterLock();

            public ImageList()
            {
            }

            /// <summary>
            /// Appends without checking for an existing ImageId, so duplicate ids can coexist; Find
            /// and Remove then act on the first one.
            /// </summary>
            public void Add(EslImage Image)
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _Images.Add(Image);
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }

            /// <summary>
            /// Removes only the first image with a matching id. The break right after Remove is
            /// required, because continuing a foreach over a List after modifying it throws
            /// InvalidOperationException.
            /// </summary>
            public void Remove(byte ImageId)
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    foreach (EslImage eslImage in _Images)
                    {
                        if (eslImage.ImageId == ImageId)
                        {
                            _Images.Remove(eslImage);
                            break;
                        }
                    }
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }

            public void Clear()
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _Images.Clear();
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }

            public int Count
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        return _Images.Count;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }

            /// <summary>
            /// Returns the first matching layer, or null when none matches. ProcessEslCommand
            /// treats null as an id that belongs to no queued layer.
            /// </summary>
            public EslImage Find(byte ImageID)
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return _Images.Find(obj => { return obj.ImageId == ImageID; });
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

            /// <summary>
            /// Returns the live internal list, not a copy. The reader lock covers only fetching the
            /// reference, so callers such as DequeueAll, GenerateAllImageData and SendAllImageData
            /// iterate the list without the lock held.
            /// </summary>
            public List<EslImage> List
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        return _Images;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }


            /// <summary>
            /// Sums the clear and image packets held by all layers. For example, one layer with 2
            /// clear and 40 image packets plus one with 0 and 25 gives 67. RequestImageUpdate
            /// announces this number and sends nothing when it is 0.
            /// </summary>
            public int PacketCount
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        int cnt = 0;
                        foreach (EslImage image in _Images)
                        {
                            if (image.ClearPacketList != null)
                                cnt += image.ClearPacketList.Count;
                            if (image.ImagePacketList != null)
                                cnt += image.ImagePacketList.Count;
                        }
                        return cnt;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }

            /// <summary>
            /// Id of the last layer that is both pending and released, or 0 when no layer is. With
            /// the order AddImage uses, this is the base layer while it is still pending and
            /// released. Callers compare against it to decide which layer carries the NFC commands
            /// and the final refresh.
            /// </summary>
            public byte LastImageId
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        byte id = 0;
                        foreach (EslImage image in _Images)
                        {
                            if (image.IsPending == true && image.IsReleased == true)
                                id = image.ImageId;
                        }
                        return id;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }

            /// <summary>
            /// Last layer whose packets have been queued, or null. Verify retries, timeouts and
            /// sync errors use it as the layer in flight.
            /// </summary>
            public EslImage ActiveImage
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        EslImage img = null;
                        foreach (EslImage image in _Images)
                        {
                            if (image.IsQueued == true)
                                img = image;
                        }
                        return img;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }

            /// <summary>
            /// Id of the last pending layer, whether released or not; 0 when there is none.
            /// StartImageUpdate logs it.
            /// </summary>
            public int PendingImgId
            {
                get
                {
                    try
                    {
                        rwLock.AcquireWriterLock(100);
                        int id = 0;
                        foreach (EslImage image in _Images)
                        {
                            if (image.IsPending == true)
                                id = image.ImageId;
                        }
                        return id;
                    }
                    finally
                    {
                        rwLock.ReleaseWriterLock();
                    }
                }
            }

            /// <summary>
            /// Marks every pending layer as released with the given refresh choice and returns the
            /// id of the last one, or 0 when nothing is pending. After this call IsDirty turns
            /// true, so OnPollEvent starts asking the base station for an image update.
            /// </summary>
            public int Release(bool DoRefresh)
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    int id = 0;
                    foreach (EslImage image in _Images)
                    {
                        if (image.IsPending == true)
                        {
                            image.IsReleased = true;
                            image.DoRefresh = DoRefresh;
                            id = image.ImageId;
                        }
                    }
                    return id;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }

            /// <summary>
            /// True when any released layer is still pending or queued, meaning work remains for
            /// this update. The label exposes it as IsPending.
            /// </summary>
            public bool IsDirty
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        foreach (EslImage image in _Images)
                        {
                            if ((image.IsPending == true || image.IsQueued == true) && image.IsReleased == true)
                                return true;
                        }
                        return false;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }

            /// <summary>
            /// True while a released layer has its packets queued. CheckCommandTimeouts and the
            /// error handlers treat this state as an image transfer in progress.
            /// </summary>
            public bool IsBusy
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        foreach (EslImage image in _Images)
                        {
                            if (image.IsQueued == true && image.IsReleased == true)
                                return true;
                        }
                        return false;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }
            /// <summary>
            /// True if any layer asked for a refresh, whether released or not; the label-level
            /// DoRefresh forwards this value.
            /// </summary>
            public bool DoRefresh
            {
                get
                {
                    try
                    {
                        rwLock.AcquireReaderLock(100);
                        foreach (EslImage image in _Images)
                        {
                            if (image.DoRefresh)
                                return true;
                        }
                        return false;
                    }
                    finally
                    {
                        rwLock.ReleaseReaderLock();
                    }
                }
            }
        }

        /// <summary>
        /// Null for labels created without a base station. Most request methods return early in
        /// that case, and ProcessEslCommand assigns it from the sender before anything else.
        /// </summary>
        private EbsBaseStation _BaseStation;
        private MAC_Address _MAC;
        /// <summary>
        /// Assigned only in the first constructor; the other constructors leave it false. That
        /// choice selects FIRMWARE_UPDATE_REQ_OLD in RequestFirmwareUpdate and the first set of
        /// version checks in FirmwareUpdate.
        /// </summary>
        private bool _HasExt32kHz;
        /// <summary>
        /// Start time of the exchange currently awaited. SendCommandToEbs, GenerateImageData and
        /// several reply handlers reset it, and every limit in CheckCommandTimeouts and
        /// ResendPeripheralCmds is measured from it.
        /// </summary>
        [NonSerialized]
        private DateTime _CmdStart;

        /// <summary>
        /// Bit set of replies still awaited. The PeripheralCmd bit is normally derived from
        /// PeripheralCmds by the WaitResponse getter rather than written directly.
        /// </summary>
        private EslCmdFlag _WaitResponse;
        /// <summary>
        /// Both stay null until the label reports WHITE_LIST_CNT or the CRC bytes. UpdateWhiteList
        /// returns at once while the CRC is null, and SetLanId then uses the plain LAN id frame.
        /// </summary>
        private byte? _WhiteListedCount;
        private ushort? _WhiteListCrc;
        /// <summary>
        /// Set by FirmwareUpdate to mark firmware as due. OnPollEvent then starts the upload on a
        /// later poll. While it is set, disassociation reports a software update error and a
        /// command timeout purges the label's queue.
        /// </summary>
        private bool _IsFirmwareDirty;
        public bool IsFirmwareDirty
        {
            get
            {
                return _IsFirmwareDirty;
            }

            set
            {
                _IsFirmwareDirty = value;
            }
        }

        internal ImageList Images = new ImageList();
        /// <summary>
        /// When true, every poll that reaches OnPollEvent is also passed to the base station's
        /// OnPollEvent.
        /// </summary>
        private bool _ForwardPoll = true;
        /// <summary>
        /// The last LQI_MOVING_AVG_CNT link-quality samples for frames from the label, oldest
        /// first, which the lqi getter averages. _lqi_rx_list holds the label's own RX_LQI reports
        /// in the same way.
        /// </summary>
        private List<byte> _lqi_list = new List<byte>();
        private List<byte> _lqi_rx_list = new List<byte>();
        /// <summary>
        /// Target moment for a synchronised display update, kept in local time (DateTime.Now)
        /// unlike the UtcNow used for polls and commands. A future value, here or in
        /// EslNetworkController, switches StartImageUpdate and OnImageUpdateEvent into synchronised
        /// mode.
        /// </summary>
        internal DateTime SynchronisedImageUpdateTime = DateTime.Now;
        #region privates
        /// <summary>
        /// A stalled transfer or peripheral command is retried on every fourth poll, that is at
        /// PollsReceived 4, 8 and 12. Image verify retries stop after 4 × 3 = 12 polls.
        /// </summary>
        private static readonly ulong RETRY_AFTER_X_POLL_INTERVALS = 4;
        private static readonly ulong MAX_RETRIES_AFTER_X_POLLS = 3;

        /// <summary>
        /// Synchronised, SyncSeqNR and SynchronizedImageUpdate track the sync exchange in
        /// OnSyncResponseEvent. SoundId, NfcId, NfcSettingsId and LedId are rolling tags written
        /// into the first data byte of their commands; each increment skips 0 when the byte wraps.
        /// A reply completes its command only when its first byte matches the stored tag.
        /// </summary>
        internal bool Synchronised;
        internal byte SyncSeqNR;
        internal bool SynchronizedImageUpdate;
        internal byte SoundId;
        internal byte NfcId;
        internal byte NfcSettingsId;
        internal byte LedId;
        internal byte SecId;
        private const double baselineDutyCycle = 2.0;
        private const double baselineBrightness = 100.0;
        /// <summary>
        /// 0xFF; besides its use in CalculateTargetBrightness it serves as the "no slot" value of
        /// RequestImageRefresh.
        /// </summary>
        private const int maxRGBValue = 0xFF;
        /// <summary>
        /// 10, the size of both LQI windows. The same constant is also the offset added to raw LQI
        /// bytes and the divisor used for fast-poll and sync intervals, so changing it changes all
        /// of those.
        /// </summary>
        private const int LQI_MOVING_AVG_CNT = 10;


        /// <summary>
        /// Values of the display-variant byte after masking in the DISPLAY_VARIANT handler. Each
        /// value selects the colour, NFC and power flags that are added to Variant.
        /// </summary>
        private const byte BLACK_TYPE = 0x40;               // black, power
        private const byte RED_TYPE = 0x60;               // red, power?
        private const byte RED_YELLOW_TYPE = 0xC0;               // red / yellow, power?
        private const byte BLACK_N_POWER = 0x00;
        private const byte BLACK_N_POWER_N_NFC = 0xe0;
        private const byte RED_N_POWER = 0x20;
        private const byte RED_N_POWER_N_NFC = 0xa0;
        private const byte RED_N_NFC = 0x80;
        internal EslSettings Settings = new EslSettings();
        internal EslStatusses Statusses = new EslStatusses();
        /// <summary>
        /// Holds at most one outstanding command per command id; a newer command of the same kind
        /// replaces the older one. Access is guarded by lock(PeripheralCmds), not by rwLock.
        /// </summary>
        internal Dictionary<EslCmdId, EslCmd> PeripheralCmds = new Dictionary<EslCmdId, EslCmd>();
        /// <summary>
        /// Guards the label-level properties. ReaderWriterLock lets the thread that holds the
        /// writer lock also take reader locks, which UpdateLqi and the Variant and Version setters
        /// rely on when they read other properties while writing.
        /// </summary>
        System.Threading.ReaderWriterLock rwLock = new System.Threading.ReaderWriterLock();

        /// <summary>
        /// Reads OR in PeripheralCmd while any peripheral command is outstanding. Writing None
        /// marks every outstanding peripheral command COMMAND_TIMEOUT and drops it. Compound
        /// updates such as WaitResponse &amp;= ~flag go through the getter, so they store the
        /// derived PeripheralCmd bit into _WaitResponse whenever it is set at that moment.
        /// </summary>
        internal EslCmdFlag WaitResponse
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return (_WaitResponse | ((PeripheralCmds.Count > 0) ? EslCmdFlag.PeripheralCmd : EslCmdFlag.None));
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _WaitResponse = value;
                    if (value == EslCmdFlag.None)
                    {
                        lock (PeripheralCmds)
                        {
                            foreach (EslCmdId CmdId in PeripheralCmds.Keys)
                            {
                                Statusses.CommandStatus[(EslCmdType)CmdId] = EslStatus.COMMAND_TIMEOUT;
                            }
                            PeripheralCmds.Clear();
                        }
                    }
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        internal DateTime CmdStart
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return _CmdStart;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _CmdStart = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

#endregion

        /// <summary>
        /// Derives the variant and the crystal flag from the address through EslNetworkController's
        /// tables.
        /// </summary>
        public RfEslLabel(EbsBaseStation base_station, MAC_Address address)
        {
            _BaseStation = base_station;
            _MAC = address;
            Statusses.Variant = EslNetworkController.EslVariantByAddress(_MAC);
            _HasExt32kHz = EslNetworkController.EslHasExt32kHzCrystal(_MAC);
            Statusses.BaseStation = base_station;
        }

        /// <summary>
        /// Creates a label with no base station. Request methods return early until a frame arrives
        /// through ProcessEslCommand, which sets BaseStation.
        /// </summary>
        public RfEslLabel(MAC_Address address)
        {
            _BaseStation = null;
            _MAC = address;
            Statusses.Variant = EslNetworkController.EslVariantByAddress(address);
            Statusses.BaseStation = null;
        }

        /// <summary>
        /// Takes the variant from the caller instead of the address table; _HasExt32kHz stays
        /// false.
        /// </summary>
        public RfEslLabel(EbsBaseStation base_station, MAC_Address address, EslVariant Variant)
        {
            _BaseStation = base_station;
            _MAC = address;
            Statusses.Variant = Variant;
            Statusses.BaseStation = base_station;
        }

        /// <summary>
        /// Status and the accessors that follow wrap one field of Statusses or Settings in rwLock,
        /// so each read or write can wait up to 100 ms.
        /// </summary>
        public EslStatus Status
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.Status;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.Status = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public DateTime LastPoll
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.LastPoll;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.LastPoll = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public DateTime LastInfo
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.LastInfo;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.LastInfo = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }


        public DateTime LastImage
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.LastImage;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.LastImage = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Reads return the stored variant without the BootMode bit. Writes add EXTERNAL_FLASH when
        /// no SubVersion is known yet and a version string of at least 8 characters has 'X' at
        /// index 3, the position that the SUBPROCESSOR_VERSION handler patches with a revision
        /// letter. Such a version therefore puts EXTERNAL_FLASH back on every later Variant
        /// assignment.
        /// </summary>
        public EslVariant Variant
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.Variant & ~EslVariant.BootMode;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    if (SubVersion == null && !string.IsNullOrEmpty(Version) && Version.Length >= 8 &&
                         Version[3] == 'X'
                        )
                        value |= EslVariant.EXTERNAL_FLASH;
                    Statusses.Variant = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// True when the second character of Version is 'A', the "IA…" form written by
        /// BOOTLOADER_VERSION. The application form built by ESL_VERSION has a colour letter there,
        /// and none of those letters is 'A'.
        /// </summary>
        public bool IsBootLoader
        {
            get
            {
                string Version = this.Version;
                if (string.IsNullOrEmpty(Version))
                    return false;
                return (Version[1] == 'A');
            }
        }

        /// <summary>
        /// Applies the same EXTERNAL_FLASH rule as the Variant setter, but only once a variant is
        /// known. A version that arrives before any variant therefore sets no flag.
        /// </summary>
        public string Version
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.Version;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    if (Statusses.Variant != EslVariant.UNKNOWN &&
                        SubVersion == null && !string.IsNullOrEmpty(value) && value.Length >= 8 &&
                        value[3] == 'X'
                          )
                        Statusses.Variant |= EslVariant.EXTERNAL_FLASH;
                    Statusses.Version = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }
        /// <summary>
        /// A non-null SubVersion turns off the EXTERNAL_FLASH rule in the Variant and Version
        /// setters.
        /// </summary>
        public string SubVersion
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.SubVersion;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.SubVersion = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// The setter casts to EbsBaseStation, so assigning any other EslBaseStation type throws
        /// InvalidCastException; null passes through.
        /// </summary>
        public EslBaseStation BaseStation
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return _BaseStation;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _BaseStation = (EbsBaseStation)value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }


        public BatteryLevels? BatteryStatus
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.BatteryStatus;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.BatteryStatus = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public float? BatteryVoltage
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.BatteryVoltage;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.BatteryVoltage = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Recomputes the average on every read and caches it in Statusses.LQI; the result is null
        /// when no samples exist. For example, samples 40, 50 and 60 give 150 / 3 = 50. The sum is
        /// a short, and ten bytes of at most 255 total at most 2550.
        /// </summary>
        public int? lqi
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);

                    lock (_lqi_list)
                    {
                        if (_lqi_list.Count > 0)
                        {
                            short sum = 0;
                            foreach (byte i in _lqi_list)
                            {
                                sum += i;
                            }
                            Statusses.LQI = sum / _lqi_list.Count;
                        }
                        else
                        {
                            Statusses.LQI = null;
                        }
                        return Statusses.LQI;
                    }
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Appends one sample after padding the window with zeros for polls that never arrived.
        /// Padding happens only when the window already has data and the label is idle and has
        /// reported its info. Example: ActivePollInterval 15 s and previous poll 50 s ago. 50 &gt;
        /// 18 adds a zero, 35 &gt; 18 another, 20 &gt; 18 a third, and 5 stops the loop, so three
        /// zeros come before the new sample. At most LQI_MOVING_AVG_CNT zeros are added, then the
        /// oldest entries are trimmed back to that count.
        /// </summary>
        private void UpdateLqi(byte value)
        {
            try
            {
                rwLock.AcquireWriterLock(100);

                lock (_lqi_list)
                {
                    if (_lqi_list.Count > 0 && HasInfo && !IsBusy && !IsFirmwareBusy)
                    {
                        // Add missed lqi measurements
                        int skips = 0;
                        while ((DateTime.UtcNow - LastPoll - TimeSpan.FromSeconds(Settings.ActivePollInterval * skips)) >
                          (TimeSpan.FromSeconds(Settings.ActivePollInterval + 3)))
                        {
                            _lqi_list.Add(0x00);
                            skips++;
                            if (skips == LQI_MOVING_AVG_CNT)
                                break;
                        }
                    }
                    _lqi_list.Add(value);
                    while (_lqi_list.Count > LQI_MOVING_AVG_CNT)
                        _lqi_list.RemoveAt(0);
                }
                // Reads through the lqi getter, taking the reader lock under the held writer lock,
                // to refresh the cached average.
                Statusses.LQI = lqi;
            }
            finally
            {
                rwLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Same averaging as lqi, over the label's own RX_LQI reports.
        /// </summary>
        public int? lqi_rx
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);

                    lock (_lqi_rx_list)
                    {
                        if (_lqi_rx_list.Count > 0)
                        {
                            short sum = 0;

                            foreach (byte i in _lqi_rx_list)
                            {
                                sum += i;
                            }

                            Statusses.LQI_RX = sum / _lqi_rx_list.Count;
                        }
                        else
                        {
                            Statusses.LQI_RX = null;
                        }

                        return Statusses.LQI_RX;
                    }
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Same padding and trimming as UpdateLqi, applied to the RX_LQI window.
        /// </summary>
        private void UpdateLqiRx(byte value)
        {
            try
            {
                rwLock.AcquireWriterLock(100);

                lock (_lqi_rx_list)
                {
                    if (_lqi_rx_list.Count > 0 && HasInfo && !IsBusy && !IsFirmwareBusy)
                    {
                        // Add missed lqi measurements
                        int skips = 0;
                        while ((DateTime.UtcNow - LastPoll - TimeSpan.FromSeconds(Settings.ActivePollInterval * skips)) >
                          (TimeSpan.FromSeconds(Settings.ActivePollInterval + 3)))
                        {
                            _lqi_rx_list.Add(0x00);
                            skips++;
                            if (skips == LQI_MOVING_AVG_CNT)
                                break;
                        }
                    }
                    _lqi_rx_list.Add(value);
                    while (_lqi_rx_list.Count > LQI_MOVING_AVG_CNT)
                        _lqi_rx_list.RemoveAt(0);
                }
                Statusses.LQI_RX = lqi_rx;
            }
            finally
            {
                rwLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// The size comes from the variant table, so it follows any change of Variant.
        /// </summary>
        internal void InitSize()
        {
            Statusses.Width = EslVariantInfo.Info(Variant).Width;
            Statusses.Height = EslVariantInfo.Info(Variant).Height;
        }

        /// <summary>
        /// Every read reloads the size from the variant table through InitSize. A value written
        /// through the internal setter lasts only until the next read; Height behaves the same way.
        /// </summary>
        public int Width
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    InitSize();
                    return Statusses.Width;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.Width = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public int Height
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    InitSize();
                    return Statusses.Height;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.Height = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Id of the image the label reports as displayed. RequestReset with DEFAULT_IMAGE or
        /// FACTORY_DEFAULT sets it to null until the label reports again.
        /// </summary>
        public ushort? ImageId
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.ImageId;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.ImageId = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public bool HasInfo
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.HasInfo;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.HasInfo = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }


        /// <summary>
        /// An id of 0 counts as the default image only outside bootloader mode.
        /// </summary>
        public bool HasDefaultImage
        {
            get
            {
                return ImageId == 0 && !IsBootLoader;
            }
        }

        public ushort? BootCounter
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.BootCounter;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.BootCounter = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public sbyte? Temperature
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.Temperature;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.Temperature = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Hands out the shared Statusses object itself; the lock covers only fetching the
        /// reference. SettingsInfo below does the same for Settings.
        /// </summary>
        public EslStatusses StatusInfo
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

        }

        public EslSettings SettingsInfo
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

        }

        public ushort? WhiteListedLanId
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Statusses.WhiteListedLanId;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Statusses.WhiteListedLanId = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public byte? WhiteListCount
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return _WhiteListedCount;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _WhiteListedCount = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public ushort? WhiteListCrc
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return _WhiteListCrc;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _WhiteListCrc = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public bool ForwardPolls
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return _ForwardPoll;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    _ForwardPoll = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public bool IsBusy
        {
            get { return Images.IsBusy; }
        }

        /// <summary>
        /// Clears the flags on every layer but keeps the layers in the list, so PacketCount still
        /// counts their packets.
        /// </summary>
        public void DequeueAll()
        {
            foreach (EslImage image in Images.List)
            {
                image.IsPending = false;
                image.IsQueued = false;
                image.IsReleased = false;
            }
        }

        /// <summary>
        /// Clearing all three flags removes the layer from IsDirty, IsBusy, ActiveImage and
        /// LastImageId; an id with no matching layer is ignored.
        /// </summary>
        public void Dequeue(byte ImageId)
        {
            EslImage image = Images.Find(ImageId);
            if (image != null)
            {
                image.IsPending = false;
                image.IsQueued = false;
                image.IsReleased = false;
            }
        }

        /// <summary>
        /// Reads the stored _WaitResponse directly, so only the FirmwareUpdateRequest bit set
        /// through RequestFirmwareUpdate counts.
        /// </summary>
        internal bool IsFirmwareBusy
        {
            get
            {
                bool Busy = false;
                try
                {
                    rwLock.AcquireReaderLock(100);
                    if ((_WaitResponse & EslCmdFlag.FirmwareUpdateRequest) != EslCmdFlag.None)
                        Busy = true;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
                return Busy;
            }
        }

        /// <summary>
        /// True while a released layer is pending or queued; this is what makes OnPollEvent push
        /// image work.
        /// </summary>
        public bool IsPending
        {
            get { return Images.IsDirty; }
        }

        internal bool DoRefresh
        {
            get { return Images.DoRefresh; }
        }

        /// <summary>
        /// Entry point for every frame the base station receives from this label. It filters
        /// duplicate polls, updates link quality and LastPoll, and associates a label whose status
        /// is unknown. It then dispatches on the command id: INFO frames are parsed field by field,
        /// replies clear their WaitResponse flag and raise completion events, verify replies
        /// advance the image queue, and error reports go to the base station's error callbacks.
        /// </summary>
        public void ProcessEslCommand(Cmd cmd, EslBaseStation ebs)
        {
            // The label may have moved to another base station, so the sender becomes the current
            // one before any callback below uses _BaseStation.
            BaseStation = (EbsBaseStation)ebs;
            // A second POLL within one second of the last poll is dropped entirely, so it neither
            // adds an LQI sample nor counts toward PollsReceived. Frames with other command ids
            // are not filtered here.
            if (DateTime.UtcNow - LastPoll < TimeSpan.FromSeconds(1) && cmd.CmdId == (byte)EslCmdId.POLL)
            {
                return;
            }

            if (cmd.CmdId == (byte)EslCmdId.POLL && cmd.Data.Length > 0)
            {
                // Stores the raw LQI byte plus LQI_MOVING_AVG_CNT, so 45 is stored as 55. This
                // runs before LastPoll is updated, so UpdateLqi measures the gap from the previous
                // poll when padding missed ones.
                UpdateLqi((byte)(cmd.Data[0] + LQI_MOVING_AVG_CNT));
            }

            LastPoll = DateTime.UtcNow;
            // A label with unknown status is treated as newly seen. Both LQI windows restart so
            // older samples do not mix in, and any command id above 3 triggers association.
            if (Status == EslStatus.UNKNOWN)
            {
                lock (_lqi_list)
                {
                    _lqi_list.Clear();
                }
                lock (_lqi_rx_list)
                {
                    _lqi_rx_list.Clear();
                }
                if (cmd.CmdId > 3)
                    OnAssociateEvent();
            }
            switch ((EslCmdId)cmd.CmdId)
            {
                default:
                    break;
                case EslCmdId.POLL:
                    // An unknown label is associated instead of polled. OnAssociateEvent sets
                    // Status to ASSOCIATED, so the following polls reach OnPollEvent.
                    if (Status == EslStatus.UNKNOWN)
                        OnAssociateEvent();
                    else
                        OnPollEvent();
                    break;
                // The first data byte is the event; an empty payload counts as association.
                case EslCmdId.ASSOCIATE:
                    if (cmd.Data.Length > 0)
                    {
                        int pos = 0;
                        byte event_id = BinArray.ReadByte(cmd.Data, ref pos);
                        switch (event_id)
                        {
                            // Layout: event, channel, 16-bit PAN id. Association is confirmed only
                            // when both the channel and the PAN id equal this base station's. A
                            // mismatch, a null base station or a payload shorter than 4 bytes ends
                            // in disassociation.
                            case 0x01:  // association request
                                WaitResponse &= ~EslCmdFlag.Associate;
                                if (cmd.Data.Length >= 4)
                                {
                                    byte Channel = BinArray.ReadByte(cmd.Data, ref pos);
                                    ushort PanId = BinArray.ReadUInt16(cmd.Data, ref pos);
                                    if (_BaseStation?.Channel == Channel && _BaseStation?.PanId == PanId
                                        )
                                        OnAssociateEvent();
                                    else
                                        OnDisassociateEvent();
                                }
                                else
                                    OnDisassociateEvent();
                                break;
                            // Both events clear the DisAssosiate wait set by Associate and
                            // Disassociate, but only event 0x02 raises the disassociate event.
                            case 0x02:  // clear association
                            case 0x03:  // deactivate
                                WaitResponse &= ~EslCmdFlag.DisAssosiate;
                                if (event_id == 0x02)
                                    OnDisassociateEvent();
                                break;
                            default:
                                OnAssociateEvent();
                                break;
                        }
                    }
                    else
                        OnAssociateEvent();
                    break;
                // The payload is a sequence of fields, each an id byte followed by a value whose
                // width depends on the id. The loop needs at least two bytes left, so a trailing
                // lone id byte is ignored. Several fields depend on earlier ones in the same
                // frame: DISPLAY_VARIANT sets OldVariant for SUBPROCESSOR_VERSION, REPORT_RATIO
                // sets skip_position for IMAGE_ID and SEC_SINCE_LAST_POLL, and the CRC high byte
                // must come before the low byte.
                case EslCmdId.INFO:
                    {
                        int pos = 0;
                        // Stays UNKNOWN unless DISPLAY_VARIANT appears earlier in this frame;
                        // while it is UNKNOWN, SUBPROCESSOR_VERSION takes its generic branches.
                        EslVariant OldVariant = EslVariant.UNKNOWN;
                        bool skip_position = false;
                        while (pos < cmd.Data.Length - 1)
                        {
                            EslInfoIds info = (EslInfoIds)cmd.Data[pos++];
                            switch (info)
                            {
                                // Rebuilds Variant from the reported byte. Flags the byte does not
                                // carry (housing, low temperature, rechargeable battery, yellow,
                                // MLINE, SLINE, SLINE_B) are first captured from the previous
                                // variant. The byte then supplies the model and the colour, NFC
                                // and power flags, and the captured flags are put back afterwards
                                // unless the label is in bootloader mode.
                                case EslInfoIds.DISPLAY_VARIANT:
                                    {
                                        HasInfo = true;
                                        Statusses.LastInfo = DateTime.UtcNow;
                                        EslVariant tempVariant = (EslVariant)BinArray.ReadByte(cmd.Data, ref pos);
                                        bool NewHousingBit = false;
                                        bool LowTemperatureBit = false;
                                        bool RechargebleBatBit = false;
                                        bool HasYellowBit = false;
                                        bool SlineBit = false;
                                        bool SlineB = false;
                                        bool MlineBit = false;
                                        EslVariant StatusVariant = Statusses.Variant;
                                        if (StatusVariant != EslVariant.UNKNOWN)
                                        {
                                            if (StatusVariant.HasFlag(EslVariant.NEW_HOUSING))
                                                NewHousingBit = true;
                                            if (StatusVariant.HasFlag(EslVariant.LOW_TEMPERATURE))
                                                LowTemperatureBit = true;
                                            if (StatusVariant.HasFlag(EslVariant.RECHARGEBLE_BATT))
                                                RechargebleBatBit = true;
                                            if ((StatusVariant & EslVariant.COLOR_MASK) == EslVariant.HAS_YELLOW)
                                                HasYellowBit = true;
                                            if (StatusVariant.HasFlag(EslVariant.MLINE))
                                                MlineBit = true;
                                            if (StatusVariant.HasFlag(EslVariant.SLINE))
                                                SlineBit = true;
                                            if (StatusVariant.HasFlag(EslVariant.SLINE_B))
                                                SlineB = true;
                                        }
                                        // Masking keeps only the model part of the byte, and
                                        // OldVariant records that bare model before any flag is
                                        // added. Each Variant assignment in this block passes
                                        // through the setter, which may add EXTERNAL_FLASH again
                                        // from the version string.
                                        Variant = tempVariant & EslVariant.VARIANT_MASK;
                                        OldVariant = Variant;
                                        // Keys on the byte's remaining bits. For example, a masked
                                        // value equal to RED_N_POWER adds HAS_RED and HAS_POWER,
                                        // RED_YELLOW_TYPE adds all of COLOR_MASK, and BLACK_TYPE
                                        // or any unlisted value adds nothing.
                                        switch ((byte)((int)tempVariant & 0x1F7FE0))
                                        {
                                            case BLACK_N_POWER:
                                                Variant |= EslVariant.HAS_POWER;
                                                break;
                                            case RED_TYPE:
                                                Variant |= EslVariant.HAS_RED;
                                                break;
                                            case BLACK_N_POWER_N_NFC:
                                                Variant |= EslVariant.HAS_NFC | EslVariant.HAS_POWER;
                                                break;
                                            case RED_N_POWER_N_NFC:
                                                Variant |= EslVariant.HAS_RED | EslVariant.HAS_NFC | EslVariant.HAS_POWER;
                                                break;
                                            case RED_N_POWER:
                                                Variant |= EslVariant.HAS_RED | EslVariant.HAS_POWER;
                                                break;
                                            case RED_N_NFC:
                                                Variant |= EslVariant.HAS_RED | EslVariant.HAS_NFC;
                                                break;
                                            case RED_YELLOW_TYPE:
                                                Variant |= EslVariant.COLOR_MASK;
                                                break;
                                            case BLACK_TYPE:
                                            default:
                                                break;
                                        }
                                        if (!IsBootLoader)
                                        {
                                            if (NewHousingBit)
                                                Variant |= EslVariant.NEW_HOUSING;
                                            if (LowTemperatureBit)
                                                Variant |= EslVariant.LOW_TEMPERATURE;
                                            if (RechargebleBatBit)
                                                Variant |= EslVariant.RECHARGEBLE_BATT;
                                            // A label that was yellow before keeps being reported
                                            // as yellow: HAS_RED from the byte is replaced by
                                            // HAS_YELLOW.
                                            if (HasYellowBit)
                                            {
                                                Variant &= ~EslVariant.HAS_RED;
                                                Variant |= EslVariant.HAS_YELLOW;
                                            }
                                            if (MlineBit)
                                                Variant |= EslVariant.MLINE;
                                            if (SlineBit)
                                                Variant |= EslVariant.SLINE;
                                            if (SlineB)
                                                Variant |= EslVariant.SLINE_B;
                                        }
                                    }
                                    break;
                                // Builds the application version string: 'I', a colour letter from
                                // the colour, NFC and power flags, the model's short string, 'V'
                                // and the revision as four digits. For example, a red label with
                                // power and revision 42 gives "IT" + short string + "V0042".
                                // Temperature is cleared for every model except EE200, EE201 and
                                // EE202, so a later TEMPERATURE_RANGE in the same frame does not
                                // OR into a value from an earlier frame.
                                case EslInfoIds.ESL_VERSION:
                                    {
                                        ushort revision = BinArray.ReadUInt16(cmd.Data, ref pos);
                                        char ColorCode;
                                        switch (Variant & (EslVariant.HAS_RED | EslVariant.HAS_YELLOW | EslVariant.HAS_NFC | EslVariant.HAS_POWER))
                                        {
                                            case EslVariant.COLOR_MASK:
                                                ColorCode = 'Y';
                                                break;
                                            case EslVariant.HAS_RED:
                                            case EslVariant.HAS_YELLOW:
                                                ColorCode = 'R';
                                                break;
                                            case EslVariant.HAS_RED | EslVariant.HAS_NFC | EslVariant.HAS_POWER:
                                                ColorCode = 'S';
                                                break;
                                            case EslVariant.HAS_RED | EslVariant.HAS_POWER:
                                                ColorCode = 'T';
                                                break;
                                            case EslVariant.HAS_RED | EslVariant.HAS_NFC:
                                                ColorCode = 'N';
                                                break;
                                            case EslVariant.HAS_NFC | EslVariant.HAS_POWER:
                                                ColorCode = 'L';
                                                break;
                                            case EslVariant.HAS_POWER:
                                                ColorCode = 'P';
                                                break;
                                            default:
                                                ColorCode = 'B';
                                                break;
                                        }
                                        Version = string.Format("I{0:c}{1:s}V{2:d04}", ColorCode, Variant.ToShortString(), revision);
                                        if (Variant != EslVariant.EE200 &&
                                            Variant != EslVariant.EE201 &&
                                            Variant != EslVariant.EE202)
                                        {
                                            Temperature = null;
                                        }
                                    }
                                    break;
                                // The values 0 and 1 are status codes (Node_Failure and OK), not
                                // voltages. Any other value is in hundredths of a volt, so 295
                                // becomes 2.95 V, and the battery level is then taken from
                                // Battery.GetBatteryStatus.
                                case EslInfoIds.BATT_VOLTAGE:
                                    {
                                        ushort value = BinArray.ReadUInt16(cmd.Data, ref pos);
                                        if (value == 0 || value == 1)
                                        {
                                            BatteryStatus = (value == 1) ? BatteryLevels.OK : BatteryLevels.Node_Failure;
                                        }
                                        else
                                        {
                                            BatteryVoltage = value / 100.0f;
                                            BatteryStatus = Battery.GetBatteryStatus(this);
                                        }
                                    }
                                    break;
                                case EslInfoIds.ASSOCIATE_INTERVAL:
                                    Settings.AssociateInterval = BinArray.ReadUInt16(cmd.Data, ref pos);
                                    break;
                                // A poll interval longer than the active one raises the active
                                // interval to match, and the fast interval becomes a tenth rounded
                                // up: 30 gives (30 + 9) / 10 = 3.
                                case EslInfoIds.POLLING_INTERVAL:
                                    Settings.PollInterval = BinArray.ReadUInt16(cmd.Data, ref pos);
                                    if (Settings.PollInterval > Settings.ActivePollInterval)
                                    {
                                        Settings.ActivePollInterval = Settings.PollInterval.Value;
                                        Settings.ActiveFastPollInterval = (ushort)((Settings.PollInterval + 9) / LQI_MOVING_AVG_CNT);
                                    }
                                    break;
                                case EslInfoIds.POLLING_TIMEOUT:
                                    Settings.PollTimeout = BinArray.ReadByte(cmd.Data, ref pos);
                                    break;
                                // The label's own reception quality, stored with the same +10
                                // offset. It also seeds the transmit-side window when that window
                                // has no samples yet, so lqi is not left null after this field.
                                case EslInfoIds.RX_LQI:
                                    {
                                        byte value = BinArray.ReadByte(cmd.Data, ref pos);
                                        UpdateLqiRx((byte)(value + LQI_MOVING_AVG_CNT));
                                        if (lqi == null)
                                            UpdateLqi((byte)(value + LQI_MOVING_AVG_CNT));
                                    }
                                    break;
                                // Ignored when roaming is enabled and REPORT_RATIO earlier in this
                                // frame found no RX LQI history. An id with the top bit set is
                                // stored as its low seven bits minus one, so 0x83 becomes 2.
                                case EslInfoIds.IMAGE_ID:
                                    {
                                        byte value = BinArray.ReadByte(cmd.Data, ref pos);
                                        if (!skip_position || !Config.RoamingEnabled)
                                        {
                                            ImageId = value;
                                            if ((ImageId & 0x80) != 0)
                                                ImageId = (ushort)((ImageId & 0x7f) - 1);
                                        }
                                    }
                                    break;
                                // The flag records that no RX LQI history exists yet; it affects
                                // only the fields after this one in the same frame.
                                case EslInfoIds.REPORT_RATIO:
                                    Settings.PollInfoRatio = BinArray.ReadUInt16(cmd.Data, ref pos);
                                    skip_position = (_lqi_rx_list.Count == 0);
                                    break;
                                case EslInfoIds.BOOT_COUNTER:
                                    BootCounter = BinArray.ReadUInt16(cmd.Data, ref pos);
                                    break;
                                // On EE200, EE201 and EE202 the byte is a temperature setting. On
                                // other models it is the temperature itself, read as signed (0xF6
                                // gives −10), and TEMPERATURE_RANGE may OR more bits into it
                                // later.
                                case EslInfoIds.TEMPERATURE_FACT:
                                    {
                                        byte value = BinArray.ReadByte(cmd.Data, ref pos);
                                        if (Variant == EslVariant.EE200 ||
                                         Variant == EslVariant.EE201 ||
                                         Variant == EslVariant.EE202)
                                        {
                                            Settings.TemperatureSetting = value;
                                        }
                                        else
                                        {
                                            Temperature = (sbyte)value;
                                        }
                                    }
                                    break;
                                // The 16-bit list is shifted left by 11 into the scan-channel
                                // flags, so bit 0 of the field becomes bit 11. ApplySettings
                                // shifts right by 11 to send it back.
                                case EslInfoIds.CHANNEL_LIST:
                                    Settings.ScanChannels = (EslScanChannelType)(BinArray.ReadUInt16(cmd.Data, ref pos) << 11);
                                    break;
                                // A FLIPPED_EBS report is stored as FLIPPED, with REFRESH cleared.
                                case EslInfoIds.DISPLAY_OPTIONS:
                                    {
                                        EslDisplayOptionType value = (EslDisplayOptionType)BinArray.ReadByte(cmd.Data, ref pos);
                                        if ((value & EslDisplayOptionType.FLIPPED_EBS) == EslDisplayOptionType.FLIPPED_EBS)
                                        {
                                            value &= ~EslDisplayOptionType.REFRESH;
                                            value |= EslDisplayOptionType.FLIPPED;
                                        }
                                        Settings.DisplayOptions = value;
                                    }
                                    break;
                                case EslInfoIds.BACKLIGHT:
                                    Settings.BackLight = BinArray.ReadByte(cmd.Data, ref pos);
                                    break;
                                // Records the second processor's revision. ET1002, EE440 and EE740
                                // get a decimal string split at the hundreds: 1203 gives
                                // "IBNV1203" or "PICO1203", and 507 gives "IBNV0507". For the
                                // listed models, letter revisions are patched into Version or
                                // become an "M0C" or "X07" SubVersion; other models patch a letter
                                // or keep four hex digits. Every patch needs Version to be set and
                                // at least four characters long.
                                case EslInfoIds.SUBPROCESSOR_VERSION:
                                    {
                                        ushort revision = BinArray.ReadUInt16(cmd.Data, ref pos);
                                        if (Variant == EslVariant.ET1002)
                                        {
                                            SubVersion = string.Format("IBNV{0:d02}{1:d02}", revision / 100, revision % 100);
                                        }
                                        else if (Variant == EslVariant.EE440
                                            || Variant == EslVariant.EE740
                                            )
                                        {
                                            SubVersion = string.Format("PICO{0:d02}{1:d02}", revision / 100, revision % 100);
                                        }
                                        else if (OldVariant == EslVariant.EE150 ||
                                          OldVariant == EslVariant.EE202 ||
                                          OldVariant == EslVariant.EE213 ||
                                          OldVariant == EslVariant.EE214 ||
                                          OldVariant == EslVariant.EE266 ||
                                          OldVariant == EslVariant.EE290 ||
                                          OldVariant == EslVariant.EE420 ||
                                          OldVariant == EslVariant.EE583 ||
                                          OldVariant == EslVariant.EE584 ||
                                          OldVariant == EslVariant.EE750 ||
                                          OldVariant == EslVariant.EE1160 ||
                                          OldVariant == EslVariant.EE1330)
                                        {
                                            // Applies when the variant, masked as shown, equals
                                            // EE152 or EE292. Only a revision in 0x41–0x5A
                                            // ('A'–'Z') changes anything: the letter replaces
                                            // index 3 of Version, 'B' adds housing and battery
                                            // flags and drops EXTERNAL_FLASH, and 'F' adds housing
                                            // and low-temperature flags.
                                            if ((Variant & (EslVariant.HAS_NFC | EslVariant.HAS_POWER | EslVariant.EE200 | EslVariant.EE202 | EslVariant.EE214 | EslVariant.EE266 | EslVariant.ET3200)) == EslVariant.EE152 ||
                                              (Variant & (EslVariant.HAS_NFC | EslVariant.HAS_POWER | EslVariant.EE200 | EslVariant.EE202 | EslVariant.EE214 | EslVariant.EE266 | EslVariant.ET3200)) == EslVariant.EE292)
                                            {
                                                if (revision >= 0x41 && revision <= 0x5a)
                                                {
                                                    Version = Version.Substring(0, 3) + ((char)revision).ToString() + Version.Substring(4);
                                                    if (revision == 'B')
                                                    {
                                                        Variant |= EslVariant.NEW_HOUSING | EslVariant.RECHARGEBLE_BATT;
                                                        Variant &= ~EslVariant.EXTERNAL_FLASH;
                                                    }
                                                    else if (revision == 'F')
                                                        Variant |= EslVariant.NEW_HOUSING | EslVariant.LOW_TEMPERATURE;
                                                }
                                            }
                                            else if (revision == 0x46)
                                            {
                                                Version = Version.Substring(0, 3) + ((char)revision).ToString() + Version.Substring(4);
                                                if (OldVariant == EslVariant.EE214)
                                                    Variant |= EslVariant.SLINE | EslVariant.LOW_TEMPERATURE;
                                                else
                                                    Variant |= EslVariant.NEW_HOUSING | EslVariant.LOW_TEMPERATURE;
                                            }
                                            else if (revision == 0x4e)
                                            {
                                                Version = Version.Substring(0, 3) + ((char)revision).ToString() + Version.Substring(4);
                                                Variant &= ~EslVariant.EXTERNAL_FLASH;
                                            }
                                            else if (revision == 'S' || revision == 'M')
                                            {
                                                Version = Version.Substring(0, 3) + ((char)revision).ToString() + Version.Substring(4);
                                                Variant |= (revision == 'S') ? EslVariant.SLINE : EslVariant.MLINE;
                                                Variant &= ~EslVariant.EXTERNAL_FLASH;
                                            }
                                            else if (revision == 0x41)
                                            {
                                                Version = Version.Substring(0, 3) + ((char)revision).ToString() + Version.Substring(4);
                                                Variant |= EslVariant.SLINE_B;
                                            }
                                            else if (revision == 0x58)
                                            {
                                                if (IsBootLoader && Variant == EslVariant.EE150)
                                                {
                                                    Variant |= EslVariant.HAS_POWER;
                                                }
                                                Variant |= EslVariant.EXTERNAL_FLASH;
                                                Variant &= ~EslVariant.EXTERNAL_FLASH;
                                                Version = Version.Substring(0, 3) + ((char)revision).ToString() + Version.Substring(4);
                                            }
                                            else if (((ushort)(revision & byte.MaxValue)) >= 0x41 && (ushort)(revision & 0xff) <= 0x5a && ((ushort)(revision >> 8) == 0x48))
                                            {
                                                // A letter in the low byte with 0x48 ('H') in the
                                                // high byte patches two characters. For example,
                                                // 0x4843 writes 'C' at index 3 and 'H' at index 4.
                                                Version = Version.Substring(0, 3) + ((char)(revision & 0xff)).ToString() + ((char)(revision >> 8)).ToString() + Version.Substring(5);
                                            }
                                            else if (((ushort)(revision & byte.MaxValue)) >= 0x41 && (ushort)(revision & 0xff) <= 0x5a)
                                            {
                                                // Any other uppercase low byte becomes a SubVersion.
                                                // It is "M0C" plus the letter when the high byte is
                                                // zero (0x0043 gives "M0CC"), and otherwise also the
                                                // high byte in hex (0x0243 gives "M0CC_02").
                                                if (revision >= 0x41 && revision <= 0x5a)
                                                {
                                                    SubVersion = string.Format("M0C{0:c}", (char)(revision & byte.MaxValue));
                                                }
                                                else
                                                {
                                                    SubVersion = string.Format("M0C{0:c}_{1:X02}", (char)(revision & byte.MaxValue), revision >> 8);
                                                }
                                            }
                                            else if (((ushort)(revision & byte.MaxValue)) >= 0x61 && (ushort)(revision & 0xff) <= 0x7a)
                                            {
                                                // Lowercase low bytes are made uppercase by
                                                // subtracting 32 and prefixed with "X07". For
                                                // example, 0x0062 gives "X07B" and 0x0162 gives
                                                // "X07B_01".
                                                if (revision >= 0x61 && revision <= 0x7a)
                                                {
                                                    SubVersion = string.Format("X07{0:c}", (char)((revision & byte.MaxValue) - 32));
                                                }
                                                else
                                                {
                                                    SubVersion = string.Format("X07{0:c}_{1:X02}", (char)((revision & byte.MaxValue) - 32), revision >> 8);
                                                }
                                            }
                                        }
                                        else if (revision >= 0x41 && revision <= 0x5a)
                                        {
                                            // For models outside the lists, an uppercase letter is
                                            // patched into Version, and any other value is kept as
                                            // four hex digits, e.g. 0x1A2B gives "1A2B".
                                            Version = Version.Substring(0, 3) + ((char)revision).ToString() + Version.Substring(4);
                                        }
                                        else
                                        {
                                            SubVersion = string.Format("{0:X04}", revision);
                                        }
                                    }
                                    break;
                                // A full 32-bit scan mask. ApplySettings sends this form when CH27
                                // or CH28 is set.
                                case EslInfoIds.CHANNEL_LIST_EXT:
                                    Settings.ScanChannels = (EslScanChannelType)(int)BinArray.ReadUInt32(cmd.Data, ref pos);
                                    break;
                                // Two 16-bit values: the active poll interval, then the fast
                                // interval, which is stored as a tenth rounded up (25 becomes 3).
                                case EslInfoIds.ACTIVE_POLL_INTERVALS:
                                    Settings.ActivePollInterval = BinArray.ReadUInt16(cmd.Data, ref pos);
                                    Settings.ActiveFastPollInterval =
                                      (ushort)((BinArray.ReadUInt16(cmd.Data, ref pos) + 9) / LQI_MOVING_AVG_CNT);
                                    break;
                                // Rewrites Version to the "IA" form that IsBootLoader tests, and
                                // logs only when the label enters that mode. The variant is then
                                // taken from the address table when the table has an entry,
                                // overriding what DISPLAY_VARIANT set.
                                case EslInfoIds.BOOTLOADER_VERSION:
                                    {
                                        ushort revision = BinArray.ReadUInt16(cmd.Data, ref pos);
                                        if (string.IsNullOrEmpty(Version) || !Version.Contains("IA"))
                                            EslNetworkController.LogMessage(this, "ESL in bootloader mode detected");
                                        Version = string.Format("IA{1:s}V{0:d04}", revision, Variant.ToShortString());
                                        var variant = EslNetworkController.EslVariantByAddress(MAC);
                                        if (variant != EslVariant.UNKNOWN)
                                        {
                                            Variant = variant;
                                        }
                                    }
                                    break;
                                // Back-dates LastPoll by the reported seconds unless the roaming
                                // skip applies. A gap longer than the active interval plus 3 s
                                // records a sample of LQI_MOVING_AVG_CNT in both windows, which
                                // equals a raw reading of 0 after the usual +10 offset. For
                                // example, interval 15 and value 20 give 18 < 20, so the samples
                                // are added.
                                case EslInfoIds.SEC_SINCE_LAST_POLL:
                                    {
                                        ushort value = BinArray.ReadUInt16(cmd.Data, ref pos);
                                        if (!skip_position || !Config.RoamingEnabled)
                                        {
                                            LastPoll = DateTime.UtcNow - TimeSpan.FromSeconds(value);
                                            if (Settings.ActivePollInterval + 3 < value)
                                            {
                                                UpdateLqi(LQI_MOVING_AVG_CNT);
                                                UpdateLqiRx(LQI_MOVING_AVG_CNT);
                                            }
                                        }
                                    }
                                    break;
                                case EslInfoIds.WHITE_LIST_LAN_ID:
                                    WhiteListedLanId = BinArray.ReadUInt16(cmd.Data, ref pos);
                                    break;
                                case EslInfoIds.WHITE_LIST_CNT:
                                    WhiteListCount = BinArray.ReadByte(cmd.Data, ref pos);
                                    break;
                                // On EE200, EE201 and EE202 the byte is the temperature. On other
                                // models it is shifted into the upper four bits on top of the
                                // TEMPERATURE_FACT value, so 0x05 with a range of 2 gives 0x25.
                                // When no earlier value exists, the byte is stored as is.
                                case EslInfoIds.TEMPERATURE_RANGE:
                                    {
                                        byte value = BinArray.ReadByte(cmd.Data, ref pos);
                                        if (Variant == EslVariant.EE200 ||
                                            Variant == EslVariant.EE201 ||
                                            Variant == EslVariant.EE202)
                                        {
                                            Temperature = (sbyte)value;
                                        }
                                        else if (Temperature != null)
                                        {
                                            Temperature = (sbyte)((sbyte)Temperature | (sbyte)(value << 4));
                                        }
                                        else
                                        {
                                            Temperature = (sbyte)value;
                                        }
                                    }
                                    break;
                                // Only the low two bits carry the mode.
                                case EslInfoIds.POWER_SAVING_MODE:
                                    {
                                        byte value = (byte)(BinArray.ReadByte(cmd.Data, ref pos) & 0x03);
                                        PowerSaving = (EslPowerSavingType)value;
                                    }
                                    break;
                                // The BlockLocked bit is removed before the options are stored.
                                case EslInfoIds.CARD_OPTIONS:
                                    {
                                        byte value = BinArray.ReadByte(cmd.Data, ref pos);
                                        NfcOptions = (EslNfcOptionType)(value & ~(byte)EslNfcOptionType.BlockLocked);
                                    }
                                    break;
                                // The whitelist CRC arrives as two one-byte fields. The high byte
                                // replaces the value and the low byte is ORed in, so the high
                                // field must come first: 0x12 then 0x34 gives 0x1234.
                                case EslInfoIds.WHITE_LIST_CRC_H:
                                    WhiteListCrc = (ushort)(BinArray.ReadByte(cmd.Data, ref pos) << 8);
                                    break;
                                case EslInfoIds.WHITE_LIST_CRC_L:
                                    // If no high byte came first and the CRC is still null, the OR
                                    // leaves it null.
                                    WhiteListCrc = (ushort?)(WhiteListCrc | BinArray.ReadByte(cmd.Data, ref pos));
                                    break;
                                // Read only to keep the position aligned; the value is not stored.
                                case EslInfoIds.NORDIC_OPTIONS:
                                    BinArray.ReadByte(cmd.Data, ref pos);
                                    break;
                                // A field id without a case has an unknown width, so parsing stops
                                // here instead of misreading the rest of the frame.
                                default:
                                    pos = cmd.Data.Length;
                                    break;
                            }
                        }
                        // After all fields are applied, an unknown label is associated, and a
                        // known one moves to INFO_RECEIVED and is handled as a poll.
                        if (Status == EslStatus.UNKNOWN)
                            OnAssociateEvent();
                        else
                        {
                            Status = EslStatus.INFO_RECEIVED;
                            OnPollEvent();
                        }

                        // Completes a RequestSettings or ApplySettings call, both of which set
                        // RequestSetting.
                        if ((WaitResponse & EslCmdFlag.RequestSetting) == EslCmdFlag.RequestSetting)
                        {
                            WaitResponse &= ~EslCmdFlag.RequestSetting;
                            Status = EslStatus.INFO_RECEIVED;
                            _BaseStation.OnEslCommandCompleteEvent(this, (EslCmdId)cmd.CmdId, cmd.Data);
                        }
                        // A label that is in a firmware update and now reports exactly the version
                        // the base station holds has finished updating.
                        if (IsFirmwareBusy && Version != null &&
                            _BaseStation != null && _BaseStation.HasFirmwareLoaded && _BaseStation.FirmwareLoaded.Equals(Version))
                        {
                            _BaseStation.OnEslFirmwareUpdateCompleteEvent(this);
                        }
                    }
                    break;
                // A DEACTIVATE reset gives DEACTIVATED. A RESET on a SLINE or MLINE label counts
                // as completed, with ImageId set to 0 and no disassociation. Any other reset, or
                // an empty payload, gives DISASSOCIATED. The completion event is raised only when
                // RequestReset set the Reset wait.
                case EslCmdId.RESET:
                    {
                        bool DoDisassociateEvent = true;
                        if (cmd.Data.Length > 0 && cmd.Data[0] == (byte)EslResetType.DEACTIVATE)
                            Status = EslStatus.DEACTIVATED;
                        else if (cmd.Data.Length > 0 && cmd.Data[0] == (byte)EslResetType.RESET && (Variant & EslVariant.SLINE_MLINE) != 0)
                        {
                            DoDisassociateEvent = false;
                            ImageId = 0;
                            Status = EslStatus.COMMAND_COMPLETED;
                        }
                        else
                            Status = EslStatus.DISASSOCIATED;
                        if ((WaitResponse & EslCmdFlag.Reset) == EslCmdFlag.Reset)
                        {
                            WaitResponse &= ~EslCmdFlag.Reset;
                            _BaseStation.OnEslCommandCompleteEvent(this, (EslCmdId)cmd.CmdId, cmd.Data);
                        }
                        if (DoDisassociateEvent)
                            OnDisassociateEvent();
                    }
                    break;
                // The payload has 2 or 4 bytes: the active interval, then optionally the fast
                // interval as a rounded-up tenth. While image work is pending, a label that is
                // neither transferring nor updating firmware is pushed through OnPollEvent. A
                // label in mid-transfer gets CmdStart refreshed, which restarts the transfer
                // timeout.
                case EslCmdId.ACTIVE_POLL_INTERVAL:
                    if (cmd.Data.Length >= 2)
                    {
                        int pos = 0;
                        Settings.ActivePollInterval = BinArray.ReadUInt16(cmd.Data, ref pos);
                        if (cmd.Data.Length >= 4)
                        {
                            Settings.ActiveFastPollInterval = (ushort)((BinArray.ReadUInt16(cmd.Data, ref pos) +
                                                                        9) / LQI_MOVING_AVG_CNT);
                        }
                    }
                    if ((WaitResponse & EslCmdFlag.ActivePollUpdate) == EslCmdFlag.ActivePollUpdate)
                    {
                        WaitResponse &= ~EslCmdFlag.ActivePollUpdate;
                        Status = EslStatus.COMMAND_COMPLETED;
                        _BaseStation.OnEslCommandCompleteEvent(this, (EslCmdId)cmd.CmdId, cmd.Data);
                    }
                    if (IsPending)
                    {
                        if (!IsBusy && !IsFirmwareBusy)
                            OnPollEvent();
                        else if (IsBusy)
                            CmdStart = DateTime.UtcNow;
                    }
                    break;
                // Forwards the answer to RequestImageUpdate only while that answer is awaited;
                // later duplicates are ignored.
                case EslCmdId.IMAGE_UPDATE_REQ:
                    if ((WaitResponse & EslCmdFlag.UpdateRequest) == EslCmdFlag.UpdateRequest)
                    {
                        WaitResponse &= ~EslCmdFlag.UpdateRequest;

                        _BaseStation.OnImageUpdateRequestEvent(this, cmd.Data);
                    }
                    break;
                // Acknowledges an image packet; it is handled only when the base station passes
                // EbsVersionCheck for the given versions. A known layer puts the label into the
                // VerifyImage wait, which CheckCommandTimeouts limits to 120 s and OnPollEvent
                // answers with a verify retry. Ids with the top bit set are logged with an 'R'
                // suffix and are not reported as verifying.
                case EslCmdId.IMAGE_DATA:
                    if (((EbsBaseStation)BaseStation).EbsVersionCheck("0028", "0064"))
                    {
                        int pos = 0;
                        byte ImageId = BinArray.ReadByte(cmd.Data, ref pos);
                        ushort Sequence = BinArray.ReadUInt16(cmd.Data, ref pos);
                        EslImage eslImage = Images.Find(ImageId);
                        if (eslImage != null)
                        {
                            WaitResponse |= EslCmdFlag.VerifyImage;
                            if ((ImageId & 0x80) == 0)
                                _BaseStation.OnImageVerifyingEvent(this, cmd.Data);
                        }
                        if ((ImageId & 0x80) == 0)
                            EslNetworkController.LogMessage(this, "Image transferred (" + ImageId + "): " + Sequence);
                        else
                            EslNetworkController.LogMessage(this, "Image transferred (" + (ImageId & 0x7f) + "R): " + Sequence);
                    }
                    break;
                case EslCmdId.IMAGE_CLEAR:
                    WaitResponse &= ~EslCmdFlag.ClearImage;
                    break;
                // The first byte is the refreshed image id. The lookup and dequeue use the raw id,
                // and afterwards ids with the top bit set are mapped to their low seven bits minus
                // one. A 4-byte reply carries, after two skipped bytes, the backlight level on
                // ET1002 or a temperature on other models. The update counts as finished when the
                // id matched a layer or a forced refresh was awaited.
                case EslCmdId.IMAGE_REFRESH:
                    {
                        if (cmd.Data.Length == 0)
                        {
                            EslNetworkController.LogException(this, "Invalid image refresh response");
                            break;
                        }
                        int pos = 0;
                        ImageId = BinArray.ReadByte(cmd.Data, ref pos);
                        var Image = Images.Find((byte)ImageId);
                        if (Image != null)
                            Dequeue((byte)ImageId);
                        if ((ImageId & 0x80) != 0)
                            ImageId = (ushort)((ImageId & 0x7f) - 1);
                        if (cmd.Data.Length == 4)
                        {
                            pos += 2;
                            if (Statusses.Variant == EslVariant.ET1002)
                            {
                                BackLight = BinArray.ReadByte(cmd.Data, ref pos);
                            }
                            else
                            {
                                Temperature = (sbyte)BinArray.ReadByte(cmd.Data, ref pos);
                            }
                        }
                        if (Image != null || ((WaitResponse & EslCmdFlag.ImageForceRefresh) == EslCmdFlag.ImageForceRefresh))
                        {
                            WaitResponse &= ~EslCmdFlag.ImageForceRefresh;
                            LastImage = DateTime.UtcNow;
                            OnImageUpdateEvent(true);
                        }
                    }
                    break;
                // The label accepted the firmware request. CmdStart restarts, so the 600 s
                // firmware window in CheckCommandTimeouts counts from here.
                case EslCmdId.FIRMWARE_UPDATE_REQ_OLD:
                case EslCmdId.FIRMWARE_UPDATE_REQ:
                    CmdStart = DateTime.UtcNow;
                    break;
                // After a finished update, a label that is neither SLINE nor MLINE is reset when
                // it has 1024-byte pages or external flash. Every label then goes through
                // disassociation.
                case EslCmdId.FIRMWARE_UPDATE_DONE:
                    _BaseStation.OnEslFirmwareUpdateCompleteEvent(this);
                    if ((Variant & (EslVariant.SLINE_MLINE)) == 0)
                    {
                        if (EslVariantInfo.Info(Variant).PageSize == 1024
                            || (Statusses.Variant & EslVariant.EXTERNAL_FLASH) != 0)
                        {
                            RequestReset(EslResetType.RESET);
                        }
                    }
                    OnDisassociateEvent();
                    break;
                // Passes a copy of the payload, so the receiver works on its own array rather than
                // on cmd.Data.
                case EslCmdId.RF_TEST:
                    {
                        WaitResponse &= ~EslCmdFlag.RfTransmitTest;
                        byte[] dataCopy = new byte[cmd.Data.Length];
                        cmd.Data.CopyTo(dataCopy, 0);
                        _BaseStation.OnRfTestCommand(this, dataCopy);
                    }
                    break;
                // The first byte is the error code, and the rest depends on the code. Errors
                // during an image transfer mostly go to OnImageUpdateError, the same errors
                // outside a transfer to OnEslErrorReport. Codes without a case are dropped without
                // a callback.
                case EslCmdId.ERROR_REPORT:
                    {
                        if (cmd.Data.Length == 0)
                        {
                            EslNetworkController.LogException(this, "Invalid error response");
                            break;
                        }
                        int pos = 0;
                        byte ErrorCode = BinArray.ReadByte(cmd.Data, ref pos);
                        EslCmdError Error = EslCmdError.UNKNOWN;
                        try { Error = (EslCmdError)ErrorCode; }
                        catch (Exception)
                        {
                            EslNetworkController.LogException(this, "Unknown error (" + ErrorCode + ")");
                            break;
                        }
                        switch (Error)
                        {
                            // A failed firmware update clears HasInfo and resets the label, so the
                            // label counts as unreported until its next INFO.
                            case EslCmdError.SOFTWARE_UPDATE_ERROR:
                                _BaseStation.OnEslFirmwareUpdateError(this, Error);
                                HasInfo = false;
                                RequestReset(EslResetType.RESET);
                                break;
                            // A subprocessor error in mid-transfer drops every layer, which ends
                            // the update.
                            case EslCmdError.SUBPROCESSOR_ERROR:
                                if (IsBusy)
                                {
                                    Images.Clear();
                                    _BaseStation.OnImageUpdateError(this, (EslCmdError)ErrorCode, cmd.Data);
                                }
                                else
                                    _BaseStation.OnEslErrorReport(this, (EslCmdError)ErrorCode, cmd.Data);
                                break;
                            // After the code and one skipped byte, the remaining bytes are
                            // collected as the missing-frame list and reported against the active
                            // layer. Without an active layer that has packets, they become an
                            // update error instead.
                            case EslCmdError.IMAGE_UPDATE_SYNC_ERROR:
                                BinArray.ReadByte(cmd.Data, ref pos);
                                List<byte> missing_frames = new List<byte>(1);
                                while (pos < cmd.Data.Length)
                                {
                                    missing_frames.Add(BinArray.ReadByte(cmd.Data, ref pos));
                                }
                                byte[] arr = missing_frames.ToArray();

                                if (Images.ActiveImage != null && Images.ActiveImage.ImagePacketList != null)
                                    _BaseStation.OnImageVerifyError(this, Images.ActiveImage.ImageId, (EslCmdError)ErrorCode, arr);
                                else
                                    _BaseStation.OnImageUpdateError(this, Error, cmd.Data);
                                break;
                            // Layout: code, image id, then 16-bit sequence numbers. Payloads of 3
                            // bytes or fewer, and ids with no layer, are reported as plain errors.
                            // Collection stops at the first number beyond the layer's packets and
                            // raises an update error, but the numbers gathered up to then are
                            // still passed to OnImageVerifyError.
                            case EslCmdError.IMAGE_MISSING_FRAME_ERROR:
                                {
                                    if (cmd.Data.Length <= 3)
                                    {
                                        if (IsBusy)
                                            _BaseStation.OnImageUpdateError(this, Error, cmd.Data);
                                        else
                                            _BaseStation.OnEslErrorReport(this, Error, cmd.Data);
                                        break;
                                    }
                                    byte ImageId = BinArray.ReadByte(cmd.Data, ref pos);
                                    EslImage eslImage = Images.Find(ImageId);
                                    if (eslImage == null)
                                    {
                                        if (IsBusy)
                                            _BaseStation.OnImageUpdateError(this, Error, cmd.Data);
                                        else
                                            _BaseStation.OnEslErrorReport(this, Error, cmd.Data);
                                        break;
                                    }
                                    if (!IsBusy)
                                    {
                                        _BaseStation.OnEslErrorReport(this, Error, cmd.Data);
                                    }
                                    else {
                                        List<ushort> missing_packets = new List<ushort>();
                                        while (pos < cmd.Data.Length)
                                        {
                                            ushort seq_nr = BinArray.ReadUInt16(cmd.Data, ref pos);
                                            if (seq_nr >= eslImage.ImagePacketList.Count)
                                            {
                                                _BaseStation.OnImageUpdateError(this, Error, cmd.Data);
                                                break;
                                            }
                                            missing_packets.Add(seq_nr);
                                        }
                                        _BaseStation.OnImageVerifyError(this, ImageId, (EslCmdError)ErrorCode, missing_packets);
                                    }
                                }
                                break;
                            case EslCmdError.IMAGE_ID_ERROR:
                            case EslCmdError.IMAGE_OUT_OF_BOUNDS:
                                _BaseStation.OnEslErrorReport(this, Error, cmd.Data);
                                break;
                            // A hardware failure is always routed as an update error, with a
                            // temperature byte read at offset 2 when the payload has at least 3
                            // bytes. A decompression error counts as an update error only during a
                            // transfer.
                            case EslCmdError.IMAGE_DECOMPRESSION_ERROR:
                            case EslCmdError.HARDWARE_FAILURE:
                                if (IsBusy || ErrorCode == (byte)EslCmdError.HARDWARE_FAILURE)
                                {
                                    if (ErrorCode == (byte)EslCmdError.HARDWARE_FAILURE && cmd.Data.Length >= 3)
                                    {
                                        pos = 2;
                                        Temperature = (sbyte)BinArray.ReadByte(cmd.Data, ref pos);
                                    }
                                    _BaseStation.OnImageUpdateError(this, Error, cmd.Data);
                                }
                                else
                                    _BaseStation.OnEslErrorReport(this, Error, cmd.Data);
                                break;
                        }
                    }
                    break;
                // The label confirmed a layer. A waveform layer only updates SubVersion and raises
                // completion. Otherwise the layer is dequeued, and then the next released layer is
                // sent, or a refresh is requested for this layer when refresh was asked, or the
                // update is finished by setting the displayed ImageId. A reply for an id with no
                // layer is reported as not done.
                case EslCmdId.VERIFY_IMAGE:
                    {
                        if (cmd.Data.Length == 0)
                        {
                            EslNetworkController.LogException(this, "Invalid Image Update Complete");
                            if (IsBusy)
                                _BaseStation.OnImageUpdateError(this, EslCmdError.BOOTLOADER_ERROR, cmd.Data);
                            else
                                _BaseStation.OnEslErrorReport(this, EslCmdError.BOOTLOADER_ERROR, cmd.Data);
                            break;
                        }
                        int pos = 0;
                        byte ImageId = BinArray.ReadByte(cmd.Data, ref pos);
                        // A reply of 4 or more bytes carries, after two skipped bytes, a backlight
                        // level on ET1002 or a temperature on other models.
                        if (cmd.Data.Length >= 4)
                        {
                            pos += 2;
                            if (Statusses.Variant == EslVariant.ET1002)
                            {
                                BackLight = BinArray.ReadByte(cmd.Data, ref pos);
                            }
                            else
                            {
                                Temperature = (sbyte)BinArray.ReadByte(cmd.Data, ref pos);
                            }
                        }
                        EslImage Image = Images.Find(ImageId);
                        // For waveform uploads the new revision comes from bytes 17 and 13 of the
                        // first packet, which are data bytes 5 and 1 after its 12-byte header. An
                        // uppercase revision is shown as a letter ('C' with 0x02 gives "M0CC_02");
                        // any other revision is shown in hex.
                        if (Image != null && Image.ImageFormat == EslImageFormat.WAVEFORM_FILE
                            && Image.ImagePacketList != null && Image.ImagePacketList.Count > 0)
                        {
                            byte rev = Image.ImagePacketList[0].Data[17];
                            byte sub_version = Image.ImagePacketList[0].Data[13];
                            SubVersion = (rev >= 0x41 && rev <= 0x5a) ?
                                string.Format("M0C{0:c}_{1:X02}", (char)rev, sub_version) :
                                string.Format("M0{0:X02}_{1:X02}", rev, sub_version);
                            EslNetworkController.LogMessage(this, "WaveForm Updated (" + SubVersion + ")");
                            _BaseStation.OnEslCommandCompleteEvent(this, EslCmdId.VERIFY_IMAGE, Encoding.ASCII.GetBytes(SubVersion));
                            break;
                        }
                        if (Image != null)
                        {
                            WaitResponse &= ~EslCmdFlag.VerifyImage;
                            if ((ImageId & 0x80) == 0)
                                EslNetworkController.LogMessage(this, "Image verified (" + ImageId + ")");
                            else
                                EslNetworkController.LogMessage(this, "Image verified (" + (ImageId & 0x7f) + "R)");
                            Dequeue(Image.ImageId);
                        }
                        // Only a known layer advances the queue, and SendAllImageData sends the
                        // first layer that is still pending and released.
                        if (IsPending && Image != null)
                        {
                            SendAllImageData(DoRefresh);
                        }
                        else
                        {
                            // The refresh is requested separately. Marking the layer queued and
                            // released again keeps IsBusy true until the IMAGE_REFRESH reply
                            // dequeues it.
                            if (DoRefresh && Image != null)
                            {
                                Image.IsQueued = true;
                                Image.IsReleased = true;
                                RequestImageRefresh(false, ImageId);
                            }
                            else
                            {
                                if ((ImageId & 0x80) != 0)
                                    this.ImageId = (ushort)((ImageId & 0x7f) - 1);
                                else
                                    this.ImageId = ImageId;
                                LastImage = DateTime.UtcNow;
                                if (Image == null)
                                {
                                    EslNetworkController.LogMessage(this, "Unexpected Image Update Complete (" + (ImageId & 0x7f) + ((ImageId & 0x80) != 0 ? "R" : "") + ")");
                                    OnImageUpdateEvent(false);
                                }
                                else
                                    OnImageUpdateEvent(true);
                            }
                        }
                    }
                    break;
                // Verify and refresh in one reply, requested for the last layer when refresh was
                // asked. Unlike VERIFY_IMAGE, ImageId keeps only the low seven bits with no minus
                // one, and a reply for id 0 with no matching layer is accepted without an event.
                case EslCmdId.VERIFY_N_REFRESH:
                    {
                        if (cmd.Data.Length == 0)
                        {
                            EslNetworkController.LogException(this, "Invalid Image Update Complete");
                            if (IsBusy)
                                _BaseStation.OnImageUpdateError(this, EslCmdError.BOOTLOADER_ERROR, cmd.Data);
                            else
                                _BaseStation.OnEslErrorReport(this, EslCmdError.BOOTLOADER_ERROR, cmd.Data);
                            break;
                        }
                        int pos = 0;
                        byte ImageId = BinArray.ReadByte(cmd.Data, ref pos);
                        if (cmd.Data.Length >= 4)
                        {
                            pos += 2;
                            if (Statusses.Variant == EslVariant.ET1002)
                            {
                                BackLight = BinArray.ReadByte(cmd.Data, ref pos);
                            }
                            else
                            {
                                Temperature = (sbyte)BinArray.ReadByte(cmd.Data, ref pos);
                            }
                        }
                        EslImage Image = Images.Find(ImageId);
                        if (Image != null)
                        {
                            Dequeue(ImageId);
                            if (Image.ImageFormat == EslImageFormat.WAVEFORM_FILE
                                && Image.ImagePacketList != null && Image.ImagePacketList.Count > 0)
                            {
                                byte rev = Image.ImagePacketList[0].Data[17];
                                byte sub_version = Image.ImagePacketList[0].Data[13];
                                SubVersion = (rev >= 0x41 && rev <= 0x5a) ?
                                    string.Format("M0C{0:c}_{1:X02}", (char)rev, sub_version) :
                                    string.Format("M0{0:X02}_{1:X02}", rev, sub_version);
                                EslNetworkController.LogMessage(this, "WaveForm Updated (" + SubVersion + ")");
                                _BaseStation.OnEslCommandCompleteEvent(this, EslCmdId.VERIFY_N_REFRESH, Encoding.ASCII.GetBytes(SubVersion));
                                break;
                            }
                            this.ImageId = (ushort)(ImageId & 0x7f);
                            OnImageUpdateEvent(true);
                        }
                        else
                        {
                            this.ImageId = (ushort)(ImageId & 0x7f);
                            if (ImageId != 0)
                            {
                                EslNetworkController.LogMessage(this, "Unexpected Image Update Complete (" + ImageId + ")");
                                OnImageUpdateEvent(false);
                            }
                        }
                        LastImage = DateTime.UtcNow;
                    }
                    break;
                // An 8-byte reply confirms the new address, and any other length counts as
                // rejected. Disassociation follows in both cases, whether a change was awaited or
                // not.
                case EslCmdId.ADDR_CHANGE:
                    if ((WaitResponse & EslCmdFlag.RequestAddrChange) == EslCmdFlag.RequestAddrChange)
                    {
                        WaitResponse &= ~EslCmdFlag.RequestAddrChange;
                        Status = (cmd.Data.Length == 8) ? EslStatus.ADDRESS_CHANGED : EslStatus.ADDRESS_REJECTED;
                        _BaseStation.OnEslCommandCompleteEvent(this, (EslCmdId)cmd.CmdId, cmd.Data);
                    }
                    OnDisassociateEvent();
                    break;
                case EslCmdId.REACTIVATE_EVENT:
                    _BaseStation.OnReactivateEvent(this);
                    break;
                case EslCmdId.INPUT_EVENT:
                    _BaseStation.OnInputEvent(this, cmd.Data);
                    break;
                case EslCmdId.INPUT_EVENT_ENCRYPTED:
                    _BaseStation.OnEncryptedInputEvent(this, cmd.Data);
                    break;
                // With at least 6 bytes, the 16-bit value at offset 4 divided by 10 becomes the
                // active poll interval, so 150 gives 15. The whole payload then drives the sync
                // exchange in OnSyncResponseEvent.
                case EslCmdId.SYNC_REQUEST_CMD:
                    {
                        if (cmd.Data.Length >= 6)
                        {
                            int pos = 4;
                            Settings.ActivePollInterval = (ushort)(BinArray.ReadUInt16(cmd.Data, ref pos) / LQI_MOVING_AVG_CNT);
                        }
                        OnSyncResponseEvent(this, cmd.Data);
                        _BaseStation.OnEslCommandCompleteEvent(this, (EslCmdId)cmd.CmdId, cmd.Data);
                    }
                    break;
                // A peripheral reply completes the stored command with the same id only when its
                // first byte, the rolling tag, matches. A mismatched reply returns from
                // ProcessEslCommand at once and leaves the command outstanding for
                // ResendPeripheralCmds.
                case EslCmdId.LED_CONTROL_CMD:
                case EslCmdId.SOUND_CONTROL_CMD:
                case EslCmdId.VIBRATE_CONTROL_CMD:
                case EslCmdId.MIDI_SOUND_CMD:
                case EslCmdId.NFC_WRITE_CMD:
                case EslCmdId.NFC_SETTINGS_CMD:
                    if (PeripheralCmds.ContainsKey((EslCmdId)cmd.CmdId) && cmd.Data.Length > 0)
                    {
                        lock (PeripheralCmds)
                        {
                            byte[] Data = PeripheralCmds[(EslCmdId)cmd.CmdId].Data;
                            if (Data.Length < 1 || cmd.Data[0] != Data[0])
                                return;
                            Statusses.CommandStatus[(EslCmdType)cmd.CmdId] = EslStatus.COMMAND_COMPLETED;
                            PeripheralCmds.Remove((EslCmdId)cmd.CmdId);
                        }
                        _BaseStation.OnEslCommandCompleteEvent(this, (EslCmdId)cmd.CmdId, cmd.Data);
                    }
                    break;
                case EslCmdId.PURGE_CMD:
                    _BaseStation.OnEslCommandCompleteEvent(this, (EslCmdId)cmd.CmdId, cmd.Data);
                    break;
                case EslCmdId.STORE_IMAGE:
                    break;
            }
        }

        /// <summary>
        /// Reports the update result to the base station. When a synchronised update time lies in
        /// the future, it first starts the sync exchange with sequence 1, taking the global time
        /// when the local one has passed. The delay sent is that time minus 4 s in 100 ms units: 30
        /// s ahead gives 26 s, sent as 260.
        /// </summary>
        private void OnImageUpdateEvent(bool done)
        {
            Synchronised = false;
            if (SynchronisedImageUpdateTime > DateTime.Now ||
                EslNetworkController.SynchronisedImageUpdateTime > DateTime.Now)
            {
                SyncSeqNR = 1;
                if (SynchronisedImageUpdateTime <= DateTime.Now)
                {
                    SynchronisedImageUpdateTime = EslNetworkController.SynchronisedImageUpdateTime;
                }
                TimeSpan SyncTime = (SynchronisedImageUpdateTime - DateTime.Now) - TimeSpan.FromSeconds(4);

                RequestSynchronizedImageUpdate((byte)ImageId, SyncSeqNR, (ushort)(SyncTime.TotalMilliseconds / 100));
                EslNetworkController.LogMessage(this,
                  "Syncing(" + ((byte)ImageId) + ", " + SyncSeqNR + "): " + 0 + ",- , " + 0 + ", " + (int)SyncTime.TotalMilliseconds);
            }
            _BaseStation.OnImageUpdateEvent(this, done);
        }

        /// <summary>
        /// Re-enqueues every outstanding peripheral command. It does nothing when the last poll
        /// came within 1 s of CmdStart. It sets PollsReceived to the retry threshold and moves
        /// CmdStart forward by two active poll intervals, or by 120 s before info is known, which
        /// postpones the next timeout (interval 15 gives 30 s).
        /// </summary>
        internal void ResendPeripheralCmds()
        {
            if (PeripheralCmds.Count == 0 || (LastPoll - CmdStart) < TimeSpan.FromSeconds(1))
                return;
            PollsReceived = RETRY_AFTER_X_POLL_INTERVALS;
            foreach (var c in PeripheralCmds.Values)
            {
                EslNetworkController.LogMessage(this, string.Format("Retry command: {0} ({1:X02})", c.CmdId, c.Data[0]));
                _BaseStation.EnqueueCmd(c);
            }
            CmdStart += TimeSpan.FromSeconds(HasInfo ? ActivePollInterval * 2 : 120);
        }

        /// <summary>
        /// Steers a synchronised update from the label's reports. Byte 1 holds a 6-bit sequence and
        /// two flag bits, bytes 2–3 the big-endian elapsed time, and bytes 4–7 optional minimum and
        /// maximum mask times in 100 ms units. Both flag bits set means the label is synchronised.
        /// Without the top flag, the next request carries the remaining time minus the minimum
        /// mask. With it, a remaining time within 500 ms of the maximum mask is sent as final;
        /// anything else is sent as a re-sync.
        /// </summary>
        private void OnSyncResponseEvent(RfEslLabel Esl, byte[] data)
        {
            try
            {
                if (data != null && data.Length >= 4 && SynchronizedImageUpdate)
                {
                    EbsBaseStation ebs = (EbsBaseStation)Esl.BaseStation;
                    int elapsed_time = (data[2] << 8) | data[3];
                    // A repeat of the same sequence with zero elapsed time is ignored. The stored
                    // sequence is one past the reported one, so a report of 5 stores 6.
                    if (elapsed_time == 0 && Esl.SyncSeqNR == ((data[1] & 0x3f) + 1))
                        return;
                    Esl.SyncSeqNR = (byte)((data[1] & 0x3f) + 1);
                    int min_mask_time = 0;
                    int max_mask_time = 0;
                    if (data.Length >= 8)
                    {
                        min_mask_time = (data[4] << 8) | data[5];
                        max_mask_time = (data[6] << 8) | data[7];
                    }
                    if ((data[1] & 0xc0) == 0xc0)
                    {
                        EslNetworkController.LogMessage(Esl,
                          "Synchronisation done(" + ((byte)Esl.ImageId) + ", " + Esl.SyncSeqNR + "): " + elapsed_time + ", " +
                            min_mask_time + ", " + max_mask_time);
                        Esl.Synchronised = true;
                        return;
                    }
                    TimeSpan SyncTime = (SynchronisedImageUpdateTime - DateTime.Now);
                    Esl.Synchronised = false;
                    if ((data[1] & 0x80) == 0)
                    {
                        if ((SyncTime - TimeSpan.FromMilliseconds(min_mask_time * 100)) > TimeSpan.FromSeconds(0))
                        {
                            SyncTime -= TimeSpan.FromMilliseconds(min_mask_time * 100);
                            Esl.RequestSynchronizedImageUpdate((byte)Esl.ImageId, Esl.SyncSeqNR,
                              (ushort)(SyncTime.TotalMilliseconds / 100));
                            EslNetworkController.LogMessage(Esl,
                              "Syncing(" + ((byte)Esl.ImageId) + ", " + Esl.SyncSeqNR + "): " + elapsed_time + ", " +
                                min_mask_time + ", " + max_mask_time + ", " + (int)SyncTime.TotalMilliseconds);
                        }
                    }
                    else
                    {
                        // For example, 12 s remaining and a maximum mask of 118 (11.8 s) differ by
                        // 200 ms, inside ±500 ms, so the final request follows. A maximum of 100
                        // (10 s) differs by 2 s and triggers a re-sync. A request is sent only if
                        // the remaining time minus the minimum mask stays positive.
                        if ((SyncTime - TimeSpan.FromMilliseconds(max_mask_time * 100)) <
                        TimeSpan.FromMilliseconds(-500) ||
                        (SyncTime - TimeSpan.FromMilliseconds(max_mask_time * 100)) >
                        TimeSpan.FromMilliseconds(500))
                        {
                            if ((SyncTime - TimeSpan.FromMilliseconds(min_mask_time * 100)) >
                                TimeSpan.FromSeconds(0))
                            {
                                SyncTime -= TimeSpan.FromMilliseconds(min_mask_time * 100);
                                Esl.RequestSynchronizedImageUpdate((byte)Esl.ImageId, (byte)(Esl.SyncSeqNR | 0x80),
                                  (ushort)(SyncTime.TotalMilliseconds / 100));
                                EslNetworkController.LogMessage(Esl,
                                  "Re-Sync(" + ((byte)Esl.ImageId) + ", " + Esl.SyncSeqNR + "): " + elapsed_time + ", " +
                                    min_mask_time + ", " + max_mask_time + ", " + (int)SyncTime.TotalMilliseconds);
                            }
                        }
                        else
                        {
                            if ((SyncTime - TimeSpan.FromMilliseconds(min_mask_time * 100)) >
                                TimeSpan.FromSeconds(0))
                            {
                                SyncTime -= TimeSpan.FromMilliseconds(min_mask_time * 100);
                                EslNetworkController.LogMessage(Esl,
                                  "Synchronised(" + ((byte)Esl.ImageId) + ", " + Esl.SyncSeqNR + "): " +
                                    elapsed_time +
                                    ", " + min_mask_time + ", " + max_mask_time + ", " +
                                    (int)SyncTime.TotalMilliseconds);
                                Esl.RequestSynchronizedImageUpdate((byte)Esl.ImageId, (byte)(Esl.SyncSeqNR | 0xc0),
                                  (ushort)(SyncTime.TotalMilliseconds / 100));
                                Esl.Synchronised = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                EslNetworkController.LogMessage(Esl, "Synchronisation error: " + exception.Message);
            }
        }

        /// <summary>
        /// Builds a semicolon-separated line of address, last poll, lqi, lqi_rx, voltage with two
        /// decimals, image id and boot counter; unknown values are left empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder line = new StringBuilder(500);
            line.AppendFormat("{0};{1};{2};{3};{4};{5};{6}", _MAC.ToString(), Statusses.LastPoll.ToString(),
              lqi != null ? lqi.ToString() : "", lqi_rx != null ? lqi_rx.ToString() : "",
              Statusses.BatteryVoltage != null ? string.Format("{0:f2}", Statusses.BatteryVoltage) : "",
              Statusses.ImageId != null ? Statusses.ImageId.ToString() : "",
              Statusses.BootCounter != null ? Statusses.BootCounter.ToString() : "");
            return line.ToString();
        }

        /// <summary>
        /// Uploads a waveform table as a single pseudo image. The hex file must parse, name a known
        /// variant and carry an "M0" version. The layer is added with id 1 because AddImage refuses
        /// id 0, then switched to id 0 and released with refresh. Exactly 640 bytes from the file's
        /// start offset are packetised, and the base station is asked to start the transfer.
        /// </summary>
        public FirmwareUpdateState UpdateWaveForm(string FileName)
        {
            EslNetworkController.LogMessage(this, "UpdateWaveForm(" + FileName + ")");
            IntellHexReader hex = new IntellHexReader(FileName, 0);
            if (hex.Status != FirmwareUpdateState.FirmwareFileValid)
                return hex.Status;
            if (hex.vInfo.Variant == EslVariant.UNKNOWN || !hex.Version.StartsWith("M0"))
                return FirmwareUpdateState.FilewareFileNotValid;
            EslImage Image = new EslImage()
            {
                ImageFormat = EslImageFormat.WAVEFORM_FILE,
                ImageId = 1
            };
            Images.Clear();
            AddImage(Image);
            Image.ImageId = 0;
            Image.IsReleased = true;
            Image.DoRefresh = true;
            byte[] packets = new byte[640];
            Array.ConstrainedCopy(hex.BinaryData, (int)hex.StartOffset, packets, 0, packets.Length);
            GenerateImageDataPackets(Image, packets, packets.Length, hex.vInfo.Width, hex.vInfo.Height);
            _BaseStation.ImageUpdateRequest(this, true);
            return FirmwareUpdateState.UploadProgress;
        }

        /// <summary>
        /// These statuses mean the label is no longer attached to this base station.
        /// </summary>
        public bool IsDisassociated
        {
            get
            {
                return (Status == EslStatus.DISASSOCIATED ||
                        Status == EslStatus.DEACTIVATED ||
                        Status == EslStatus.ADDRESS_CHANGED ||
                        Status == EslStatus.REACTIVATED);
            }
        }

        /// <summary>
        /// Returns true once, on the change into POLL_TIMEOUT. It checks only when the label is
        /// idle and has been silent between 30 s and 15 min, and the silence must exceed
        /// PollTimeout × ActivePollInterval (3 × 15 = 45 s). Beyond 15 min it returns false and
        /// leaves Status unchanged.
        /// </summary>
        public bool CheckPollTimeout()
        {
            if (Status == EslStatus.POLL_TIMEOUT)
                return false;
            if (IsBusy || IsFirmwareBusy)
                return false;
            if (DateTime.UtcNow - LastPoll > TimeSpan.FromMinutes(15))
                return false;
            if (DateTime.UtcNow - LastPoll > TimeSpan.FromSeconds(30))
            {
                if (PollTimeout != null && ActivePollInterval != 0)
                {
                    if ((DateTime.UtcNow - LastPoll) > TimeSpan.FromSeconds(PollTimeout.Value * ActivePollInterval))
                    {
                        Status = EslStatus.POLL_TIMEOUT;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether an awaited reply is overdue, measured from CmdStart. Anything older than
        /// 15 min times out. With known poll settings, firmware waits at least 600 s and
        /// PollTimeout × interval, a verify wait 120 s, an image transfer max(PollTimeout ×
        /// interval, 30 s) plus one interval per 30 packets of the last layer, and other commands
        /// at least 30 s and PollTimeout × interval. Without poll settings the limit is 300 s.
        /// </summary>
        public bool CheckCommandTimeouts()
        {
            EbsBaseStation ebs = (EbsBaseStation)BaseStation;
            bool TimeOut = false;

            if (IsBusy || IsFirmwareBusy || WaitResponse != EslCmdFlag.None)
            {
                if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromMinutes(15))
                    TimeOut = true;
                else if (PollTimeout != null && ActivePollInterval != 0)
                {
                    if (IsFirmwareBusy)
                    {
                        if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromSeconds(600))
                        {
                            if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromSeconds(PollTimeout.Value * ActivePollInterval))
                                TimeOut = true;
                        }
                    }
                    else if (IsBusy)
                    {
                        if ((WaitResponse & EslCmdFlag.VerifyImage) != EslCmdFlag.None)
                        {
                            if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromSeconds(120))
                                TimeOut = true;
                        }
                        else
                        {
                            // For example, PollTimeout 3, interval 15 and 90 packets give max(45,
                            // 30) = 45 plus 90 / 30 × 15 = 45, so 90 s.
                            double RetryTime = Math.Max(PollTimeout.Value * ActivePollInterval, 30);

                            try
                            {
                                var img_id = Images.LastImageId;
                                var img = Images.Find(img_id);
                                if (img?.ImagePacketList != null)
                                    RetryTime += ((img.ImagePacketList.Count / 30f) * ActivePollInterval);
                            }
                            catch { }

                            if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromSeconds(RetryTime))
                                TimeOut = true;
                        }
                    }
                    else
                    {
                        if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromSeconds(30))
                        {
                            if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromSeconds(PollTimeout.Value * ActivePollInterval))
                                TimeOut = true;
                        }
                    }
                }
                else if ((DateTime.UtcNow - CmdStart) > TimeSpan.FromSeconds(300))
                    TimeOut = true;
            }

            // On timeout, a transfer in flight fails with the active layer's id in byte 1, and a
            // firmware update that is still due fails and is purged. Otherwise outstanding
            // peripheral commands are resent while fewer than four polls have arrived; after that
            // WaitResponse is reset to None, which also marks those commands timed out.
            if (TimeOut == false)
                return false;
            if (IsBusy)
            {
                EslImage img = Images.ActiveImage;
                Status = EslStatus.COMMAND_TIMEOUT;
                ebs.OnImageUpdateError(this, EslCmdError.TIMEOUT_ERROR,
                        (img != null ? new byte[] { 0, img.ImageId } : null));
            }
            else if (IsFirmwareDirty)
            {
                ebs.OnEslFirmwareUpdateError(this, EslCmdError.TIMEOUT_ERROR);
                ebs.Purge(this);
            }
            else
            {
                if ((WaitResponse & EslCmdFlag.PeripheralCmd) != EslCmdFlag.None && PollsReceived < RETRY_AFTER_X_POLL_INTERVALS)
                    ResendPeripheralCmds();
                else
                {
                    WaitResponse = EslCmdFlag.None;
                    ebs.OnCommandTimeout(this);
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on each poll to push pending work. PollsReceived counts polls since the last work
        /// was started, and retries fire on its multiples of four. Checks run in order: start a
        /// firmware upload that is due, supervise one already running, start or retry the image
        /// update, otherwise resend peripheral commands on the fourth poll.
        /// </summary>
        internal void OnPollEvent()
        {
            PollsReceived += 1;

            if (ForwardPolls)
                _BaseStation.OnPollEvent(this);

            // The variant check runs before each upload request, and a mismatch is reported as a
            // content error.
            if (IsFirmwareDirty && !IsFirmwareBusy && !_BaseStation.FirmwareUploadInProgress)
            {
                if (FirmwareUpdateVariantCheck())
                    _BaseStation.FirmwareUpdateRequest(this);
                else
                    _BaseStation.OnEslFirmwareUpdateError(this, EslCmdError.IMAGE_CONTENT_ERROR);
            }
            else if (IsFirmwareBusy && _BaseStation.HasFirmwareLoaded)
            {
                if (!FirmwareUpdateVariantCheck())
                {
                    _BaseStation.OnEslFirmwareUpdateError(this, EslCmdError.IMAGE_CONTENT_ERROR);
                    Purge();
                }
                // SLINE and MLINE labels still in a firmware update on the fourth poll are failed,
                // purged and reset.
                if ((Variant & EslVariant.SLINE_MLINE) != 0 && (PollsReceived == RETRY_AFTER_X_POLL_INTERVALS))
                {
                    _BaseStation.OnEslFirmwareUpdateError(this, EslCmdError.TIMEOUT_ERROR);
                    _BaseStation.Purge(this);
                    RequestReset(EslResetType.RESET);
                }
            }
            else if (IsPending)
            {
                // A label that is not yet transferring asks the base station to start. A label in
                // mid-transfer retries the verify of the active layer when a VerifyImage wait was
                // set or on polls 4, 8 and 12; the wait bit is cleared before the retry.
                if (!IsBusy)
                {
                    if (!IsFirmwareBusy)
                        _BaseStation.ImageUpdateRequest(this, DoRefresh);
                }
                else if ((WaitResponse & EslCmdFlag.VerifyImage) != EslCmdFlag.None ||
                  ((PollsReceived % RETRY_AFTER_X_POLL_INTERVALS == 0) &&
                  (PollsReceived <= (RETRY_AFTER_X_POLL_INTERVALS * MAX_RETRIES_AFTER_X_POLLS))))
                {
                    EslImage eslImage = Images.ActiveImage;
                    WaitResponse &= ~EslCmdFlag.VerifyImage;
                    if (eslImage != null && eslImage.ImagePacketList != null)
                    {
                        byte LastImageId = Images.LastImageId;
                        EslNetworkController.LogMessage(this,
                          "Retry Verify on image(" + (eslImage.ImageId & 0x7f) + (((eslImage.ImageId & 0x80) != 0) ? "R" : "") + ")");
                        RequestImageVerifyAction(eslImage, (eslImage.ImageId == (LastImageId)), DoRefresh);
                    }
                }
            }
            else
            {
                if ((WaitResponse & EslCmdFlag.PeripheralCmd) != EslCmdFlag.None && PollsReceived == RETRY_AFTER_X_POLL_INTERVALS)
                    ResendPeripheralCmds();
            }
        }

        /// <summary>
        /// Resets the poll counter, so retry counting starts fresh.
        /// </summary>
        internal void OnAssociateEvent()
        {
            Status = EslStatus.ASSOCIATED;
            PollsReceived = 0;
            _BaseStation.OnAssociateEvent(this);
        }

        /// <summary>
        /// Fails whatever was in flight: a firmware update that was due, an image transfer, and
        /// each outstanding peripheral command, which gets status DISASSOCIATED. Status becomes
        /// DISASSOCIATED unless it already says DEACTIVATED, ADDRESS_CHANGED or REACTIVATED.
        /// Exceptions are traced and swallowed, so ProcessEslCommand carries on after the call.
        /// </summary>
        internal void OnDisassociateEvent()
        {
            try
            {
                if (IsFirmwareDirty)
                {
                    _BaseStation.OnEslFirmwareUpdateError(this, EslCmdError.SOFTWARE_UPDATE_ERROR);
                }
                if (IsBusy)
                {
                    EslImage img = Images.ActiveImage;
                    _BaseStation.OnImageUpdateError(this,
                            EslCmdError.TIMEOUT_ERROR, (img != null) ? new byte[] { 0, img.ImageId } : null);
                }
                lock (PeripheralCmds)
                {
                    foreach (EslCmdId CmdId in PeripheralCmds.Keys)
                    {
                        Statusses.CommandStatus[(EslCmdType)CmdId] = EslStatus.DISASSOCIATED;
                    }
                    PeripheralCmds.Clear();
                }
                if (Status != EslStatus.DEACTIVATED &&
                    Status != EslStatus.ADDRESS_CHANGED &&
                    Status != EslStatus.REACTIVATED)
                    Status = EslStatus.DISASSOCIATED;
                _BaseStation.OnDisassociateEvent(this);
            }
            catch (Exception exception)
            {
                Trace.WriteLine("OnDisassociateEvent: " + exception.Message);
            }
        }

        /// <summary>
        /// Every command sent through here restarts the timeout clock, and its flag is ORed into
        /// the awaited replies before the command is queued, so the flag is already set when the
        /// reply is handled.
        /// </summary>
        internal void SendCommandToEbs(EslCmd cmd, EslCmdFlag eslCmdFlag = EslCmdFlag.None)
        {
            CmdStart = DateTime.UtcNow;
            WaitResponse |= eslCmdFlag;
            _BaseStation.EnqueueCmd(cmd);
        }

        public void RequestStatus()
        {
            RequestSettings();
        }

        public byte Sound(ushort Duration, SoundVolume Volume, List<ushort> Tones)
        {
            return RequestSound(Duration, (byte)Volume, Tones);
        }

        public byte MidiSound(ushort Duration, SoundVolume Volume, List<EslMidiSoundOptionType> Tones)
        {
            return RequestMidiSound(Duration, (byte)Volume, Tones);
        }

        /// <summary>
        /// block_offset is truncated to a byte.
        /// </summary>
        public byte NfcWriteCommand(int block_offset, byte[] Data)
        {
            return RequestNfcWriteCommand((byte)block_offset, Data);
        }
        /// <summary>
        /// Returns 0 without sending when there is no base station or no options.
        /// </summary>
        public byte LedCommand(byte SettingsSetLED, EslLedOptionType? Options, ushort Duration, byte Duty_Cycle, ushort Reps)
        {
            if (_BaseStation == null || !Options.HasValue)
                return 0;
            return RequestLedCommand(SettingsSetLED, Options.Value, Duration, Duty_Cycle, Reps);
        }

        /// <summary>
        /// 10-byte payload: event, ack/nak, then the sequence number and the control word, each
        /// big-endian (0x01020304 goes out as 01 02 03 04). No wait flag is set, so no reply is
        /// awaited.
        /// </summary>
        public byte InputResponse(byte Event, byte AckNak, uint SeqNumber, uint Control)
        {
            if (_BaseStation == null)
                return 0;
            EslNetworkController.LogMessage(this, string.Format("InputResponse(" +
              Event + ", " + AckNak + ", {0:X08}, {1:X08})", SeqNumber, Control));
            EslCmd cmd = new EslCmd(MAC, EslCmdId.INPUT_EVENT)
            {
                Data = new byte[10]
            };
            cmd.Data[0] = Event;
            cmd.Data[1] = AckNak;
            cmd.Data[2] = (byte)(SeqNumber >> 24);
            cmd.Data[3] = (byte)(SeqNumber >> 16);
            cmd.Data[4] = (byte)(SeqNumber >> 8);
            cmd.Data[5] = (byte)(SeqNumber);
            cmd.Data[6] = (byte)(Control >> 24);
            cmd.Data[7] = (byte)(Control >> 16);
            cmd.Data[8] = (byte)(Control >> 8);
            cmd.Data[9] = (byte)(Control);
            SendCommandToEbs(cmd);
            return Event;
        }


        /// <summary>
        /// The 8-byte address is copied in reverse byte order, and the ADDR_CHANGE handler checks
        /// the reply length against 8.
        /// </summary>
        public void RequestAddressChange(MAC_Address Address)
        {
            if (Address == null)
                return;
            EslNetworkController.LogMessage(this, "RequestAddressChange(" + Address + ")");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ADDR_CHANGE)
            {
                Data = new byte[8]
            };
            int pos = 0;
            Address.CopyToRev(cmd.Data, ref pos);
            SendCommandToEbs(cmd, EslCmdFlag.RequestAddrChange);
        }

        /// <summary>
        /// An empty INFO request asks the label to report its fields, and the INFO case parses the
        /// reply.
        /// </summary>
        public void RequestSettings()
        {
            EslNetworkController.LogMessage(this, "RequestSettings()");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.INFO)
            {
                Data = new byte[0]
            };
            SendCommandToEbs(cmd, EslCmdFlag.RequestSetting);
        }

        /// <summary>
        /// Payload: tag, big-endian duration, volume, then each tone low byte first, followed by a
        /// 0,0 terminator; 3 tones give 4 + 4 × 2 = 12 bytes. Tones must not be null.
        /// </summary>
        public byte RequestSound(ushort Duration, byte Volume, List<ushort> Tones)
        {
            if (_BaseStation == null)
                return 0;
            EslNetworkController.LogMessage(this, "RequestSound(" + Duration + ", " + Volume + ", ...)");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.SOUND_CONTROL_CMD)
            {
                Data = new byte[4 + (Tones.Count + 1) * 2]
            };
            if (++SoundId == 0)
                SoundId = 1;
            cmd.Data[0] = SoundId;
            cmd.Data[1] = (byte)(Duration >> 8);
            cmd.Data[2] = (byte)Duration;
            cmd.Data[3] = Volume;
            for (int i = 0; i < Tones.Count; i++)
            {
                cmd.Data[4 + (i * 2)] = (byte)Tones[i];
                cmd.Data[5 + (i * 2)] = (byte)(Tones[i] >> 8);
            }
            cmd.Data[4 + Tones.Count * 2] = 0;
            cmd.Data[5 + Tones.Count * 2] = 0;
            AddToPendingPeripheralCmds(cmd);
            SendCommandToEbs(cmd);
            return SoundId;
        }
        /// <summary>
        /// Same header as RequestSound, then one byte per tone and a 0xFF terminator; 3 tones give
        /// 8 bytes.
        /// </summary>
        public byte RequestMidiSound(ushort Duration, byte Volume, List<EslMidiSoundOptionType> Tones)
        {
            if (_BaseStation == null)
                return 0;
            EslNetworkController.LogMessage(this, "RequestMidiSound(" + Duration + ", " + Volume + ", ...)");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.MIDI_SOUND_CMD)
            {
                Data = new byte[4 + Tones.Count + 1]
            };
            if (++SoundId == 0)
                SoundId = 1;
            cmd.Data[0] = SoundId;
            cmd.Data[1] = (byte)(Duration >> 8);
            cmd.Data[2] = (byte)Duration;
            cmd.Data[3] = Volume;
            for (int i = 0; i < Tones.Count; i++)
            {
                cmd.Data[4 + (i)] = (byte)Tones[i];
            }
            cmd.Data[4 + Tones.Count] = 0xff;
            AddToPendingPeripheralCmds(cmd);
            SendCommandToEbs(cmd);
            return SoundId;
        }

        /// <summary>
        /// Registers the command as outstanding before it is sent. It replaces any earlier command
        /// with the same id, sets that command's status to COMMAND_PENDING and resets the poll
        /// count, so a resend waits for four new polls.
        /// </summary>
        private void AddToPendingPeripheralCmds(EslCmd cmd)
        {
            PollsReceived = 0;
            lock (PeripheralCmds)
            {
                if (PeripheralCmds.ContainsKey(cmd.CmdId))
                    PeripheralCmds[cmd.CmdId] = cmd;
                else
                    PeripheralCmds.Add(cmd.CmdId, cmd);
                if (Statusses.CommandStatus.ContainsKey((EslCmdType)cmd.CmdId))
                    Statusses.CommandStatus[(EslCmdType)cmd.CmdId] = EslStatus.COMMAND_PENDING;
                else
                    Statusses.CommandStatus.Add((EslCmdType)cmd.CmdId, EslStatus.COMMAND_PENDING);
            }
            _BaseStation.OnCommandPending(this);
        }

        /// <summary>
        /// Splits the data into chunks of 96 bytes (6 × 16). Each chunk gets its own tag and the
        /// block number block_offset + bytes sent / 16, so 200 bytes at offset 0 give chunks of 96,
        /// 96 and 8 bytes at blocks 0, 6 and 12. Each chunk replaces the previous one in
        /// PeripheralCmds, so only the last chunk is tracked for completion, and the returned tag
        /// is the last one.
        /// </summary>
        public byte RequestNfcWriteCommand(byte block_offset, byte[] Data)
        {
            if (_BaseStation == null)
                return 0;
            EslNetworkController.LogMessage(this, "RequestNfcWriteCommand(" + block_offset + ", ...)");
            int offset = 0;
            while (offset < Data.Length)
            {
                EslCmd cmd = new EslCmd(MAC, EslCmdId.NFC_WRITE_CMD)
                {
                    Data = new byte[2 + (((Data.Length - offset) < (6 * 16)) ? (Data.Length - offset) : (6 * 16))],
                };
                if (++NfcId == 0)
                    NfcId = 1;
                cmd.Data[0] = NfcId;
                cmd.Data[1] = (byte)(block_offset + offset / 16);
                Array.Copy(Data, offset, cmd.Data, 2, cmd.Data.Length - 2);
                offset += (6 * 16);
                AddToPendingPeripheralCmds(cmd);
                SendCommandToEbs(cmd);
            }
            return NfcId;
        }

        /// <summary>
        /// 11-byte payload: tag, LED setting, a zero byte, a 16-bit option word, duty cycle,
        /// period, flash count and a target brightness byte. SLINE and MLINE labels use a different
        /// option-word layout and get a computed brightness; other labels send brightness 0.
        /// </summary>
        public byte RequestLedCommand(byte SettingsSetLED, EslLedOptionType LedOptions, ushort Period, byte LedDutyCycle, ushort LedFlashCount)
        {
            if (_BaseStation == null)
                return 0;

            EslNetworkController.LogMessage(this, "RequestLedCommand(" + LedOptions.ToString() +
              ", " + LedDutyCycle + ", " + Period + ", " + LedFlashCount + ")");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.LED_CONTROL_CMD);
            cmd.Data = new byte[11];
            if (++LedId == 0)
                LedId = 1;
            int pos = 0;
            BinArray.WriteByte(cmd.Data, LedId = (byte)(LedId + 1), ref pos);
            BinArray.WriteByte(cmd.Data, SettingsSetLED, ref pos);
            BinArray.WriteByte(cmd.Data, 0, ref pos);
            ushort opts;
            if ((Variant & EslVariant.SLINE_MLINE) != EslVariant.UNKNOWN)
                opts = (ushort)(((ushort)(LedOptions & EslLedOptionType.MODE_MASK) << 5) | // mode like enable, flash etc
                                ((ushort)(LedOptions & EslLedOptionType.WHITE) >> 3));      // WHITE has different shift
            else
                opts = (ushort)(((ushort)(LedOptions & EslLedOptionType.MODE_MASK) << 8) | // mode like enable, flash etc
                                ((ushort)(LedOptions & EslLedOptionType.COLOR_MASK) >> 4));

            BinArray.WriteUInt16(cmd.Data, opts, ref pos);
            BinArray.WriteByte(cmd.Data, LedDutyCycle, ref pos);
            BinArray.WriteUInt16(cmd.Data, Period, ref pos);
            BinArray.WriteUInt16(cmd.Data, LedFlashCount, ref pos);

            // Add target brightness for edge devices
            int targetBrightness = 0;
            if ((Variant & EslVariant.SLINE_MLINE) != EslVariant.UNKNOWN)
            {
                switch (LedOptions & EslLedOptionType.WHITE)
                {
                    case EslLedOptionType.RED:
                    case EslLedOptionType.GREEN:
                    case EslLedOptionType.BLUE:
                        targetBrightness = CalculateTargetBrightness(255, 0, 0, LedDutyCycle);
                        break;
                    case EslLedOptionType.ORANGE: // Yellow
                    case EslLedOptionType.MAGENTA: // Pink
                    case EslLedOptionType.CYAN: // Light Blue
                        targetBrightness = CalculateTargetBrightness(255, 255, 0, LedDutyCycle);
                        break;
                    case EslLedOptionType.WHITE:
                        targetBrightness = CalculateTargetBrightness(255, 255, 0, LedDutyCycle);
                        break;
                }
            }
            // The brightness byte goes last, after the flash count.
            BinArray.WriteByte(cmd.Data, (byte)targetBrightness, ref pos);

            // The label-level LedOptions records the request: with ON or FLASH set, the OFF flag
            // is removed; otherwise the options become just OFF.
            this.LedOptions = LedOptions;
            if ((this.LedOptions & (EslLedOptionType.ON | EslLedOptionType.FLASH)) != EslLedOptionType.OFF)
                this.LedOptions &= ~EslLedOptionType.OFF;
            else
                this.LedOptions = EslLedOptionType.OFF;
            AddToPendingPeripheralCmds(cmd);
            SendCommandToEbs(cmd);
            return LedId;
        }

        /// <summary>
        /// Logs even when nothing is sent. A DEACTIVATE request is skipped for variants without a
        /// battery, and DEFAULT_IMAGE and FACTORY_DEFAULT resets clear ImageId until the label
        /// reports again.
        /// </summary>
        public void RequestReset(EslResetType Type)
        {
            EslNetworkController.LogMessage(this, "RequestReset(" + Type + ")");
            if (_BaseStation == null)
                return;
            if (Type == EslResetType.DEACTIVATE &&
              EslVariantInfo.Info(Variant).BatteryType == BatteryType.None)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.RESET)
            {
                Data = new byte[1]
            };
            cmd.Data[0] = (byte)Type;
            if (Type == EslResetType.DEFAULT_IMAGE || Type == EslResetType.FACTORY_DEFAULT)
                ImageId = null;
            SendCommandToEbs(cmd, EslCmdFlag.Reset);
        }

        /// <summary>
        /// Writes every known setting as an id byte plus value into an INFO frame. The 32-bit
        /// channel list is used when CH27 or CH28 is set, otherwise the 16-bit list shifted right
        /// by 11. The buffer has 20 or 22 bytes, and unused tail bytes stay zero. HasInfo is
        /// cleared, so the label counts as unreported until its INFO reply arrives.
        /// </summary>
        public void ApplySettings()
        {
            EslNetworkController.LogMessage(this, "ApplySettings()");
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.INFO);
            if (Settings.ScanChannels != null &&
                (Settings.ScanChannels & (EslScanChannelType.CH27 | EslScanChannelType.CH28)) != 0)
                cmd.Data = new byte[22];
            else
                cmd.Data = new byte[20];
            int pos = 0;
            if (Settings.AssociateInterval != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.ASSOCIATE_INTERVAL, ref pos);
                BinArray.WriteUInt16(cmd.Data, Settings.AssociateInterval.Value, ref pos);
            }
            if (Settings.PollInterval != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.POLLING_INTERVAL, ref pos);
                BinArray.WriteUInt16(cmd.Data, Settings.PollInterval.Value, ref pos);
            }
            if (Settings.PollTimeout != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.POLLING_TIMEOUT, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)Settings.PollTimeout.Value, ref pos);
            }
            if (Settings.PollInfoRatio != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.REPORT_RATIO, ref pos);
                BinArray.WriteUInt16(cmd.Data, Settings.PollInfoRatio.Value, ref pos);
            }
            if (Settings.ScanChannels != null)
            {
                if ((Settings.ScanChannels & (EslScanChannelType.CH27 | EslScanChannelType.CH28)) != 0)
                {
                    BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.CHANNEL_LIST_EXT, ref pos);
                    BinArray.WriteUInt32(cmd.Data, (uint)Settings.ScanChannels.Value, ref pos);
                }
                else
                {
                    BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.CHANNEL_LIST, ref pos);
                    BinArray.WriteUInt16(cmd.Data, (ushort)((uint)Settings.ScanChannels.Value >> 11), ref pos);
                }
            }
            if (Settings.TemperatureSetting != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.TEMPERATURE_FACT, ref pos);
                BinArray.WriteByte(cmd.Data, Settings.TemperatureSetting.Value, ref pos);
            }

            if (Settings.DisplayOptions != null)
            {

                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.DISPLAY_OPTIONS, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)Settings.DisplayOptions.Value, ref pos);
            }
            if (Variant == EslVariant.ET1002 && Settings.BackLight != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.BACKLIGHT, ref pos);
                BinArray.WriteByte(cmd.Data, Settings.BackLight.Value, ref pos);
            }
            if (Settings.PowerSaving != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.POWER_SAVING_MODE, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)Settings.PowerSaving.Value, ref pos);
            }

            HasInfo = false;
            SendCommandToEbs(cmd, EslCmdFlag.RequestSetting);
        }

        /// <summary>
        /// Announces the total packet count of all layers as a 32-bit value followed by a 32-bit
        /// zero. With no packets, nothing is sent and no wait is set.
        /// </summary>
        internal void RequestImageUpdate()
        {
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.IMAGE_UPDATE_REQ)
            {
                Data = new byte[8]
            };
            ulong count = (ulong)Images.PacketCount;

            if (count != 0)
            {
                int pos = 0;
                BinArray.WriteUInt32(cmd.Data, (uint)count, ref pos);
                BinArray.WriteUInt32(cmd.Data, 0, ref pos);
                SendCommandToEbs(cmd, EslCmdFlag.UpdateRequest);
            }
        }

        /// <summary>
        /// Sends the list of base stations with this LAN id. Entries are keyed channel &lt;&lt; 16
        /// | PAN id, so they go out sorted and without duplicates; channel 11 with PAN 0x1234 gives
        /// key 0x000B1234. Payload: 0x03, LAN id, then 3 bytes per entry. A CRC computed from the
        /// frame is compared with the one the label reported, and nothing is sent when they match.
        /// An empty list is sent only to clear a non-empty whitelist.
        /// </summary>
        public void UpdateWhiteList(List<EslBaseStation> BaseStations, ushort LanId)
        {
            if (_BaseStation == null || LanId == 0xffff || WhiteListCrc == null)
                return;
            int pos = 0;
            SortedList<uint, EslBaseStation> list = new SortedList<uint, EslBaseStation>();
            if (Config.RoamingEnabled && BaseStations != null)
            {
                foreach (var bs in BaseStations)
                {
                    // An exact type test, so instances of types derived from EbsBaseStation are
                    // skipped.
                    if (bs.GetType() == typeof(EbsBaseStation))
                    {
                        var ebs = (EbsBaseStation)bs;
                        if (ebs.LanId == LanId)
                        {
                            if (ebs.PanId != null && ebs.Channel != null)
                            {
                                if (!list.ContainsKey((uint)bs.Channel << 16 | (uint)bs.PanId))
                                    list.Add((uint)bs.Channel << 16 | (uint)bs.PanId, bs);
                            }
                        }
                    }
                }
            }
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE)
            {
                Data = new byte[3 + list.Count * 3]
            };
            BinArray.WriteByte(cmd.Data, 0x03, ref pos);
            BinArray.WriteUInt16(cmd.Data, LanId, ref pos);
            if (list.Count != 0)
            {
                foreach (var bs in list.Values)
                {
                    BinArray.WriteByte(cmd.Data, (byte)bs.Channel, ref pos);
                    BinArray.WriteUInt16(cmd.Data, bs.PanId.Value, ref pos);
                }
                CrcTool Crc = new CrcTool(CrcTool.CrcCodeTypes.Ccitt);
                ushort Value = Crc.CalcCRCITT(cmd.Data, 3, 0, 0);
                if (WhiteListCrc == Value)
                    return;
                WhiteListCount = (byte)list.Count;
                WhiteListCrc = Value;
            }
            else if (WhiteListCount != 0 && WhiteListCrc != null)
            {
                WhiteListCount = 0;
                WhiteListCrc = 0;
            }
            else
                return;
            EslNetworkController.LogMessage(this, "UpdateWhiteList(" + string.Format("0x{0:X04}", LanId) + ")");
            SendCommandToEbs(cmd, EslCmdFlag.UpdateLanId);
        }


        /// <summary>
        /// Uses the current base station's LAN id and does nothing while that id is unknown.
        /// </summary>
        public void SetLanId()
        {
            if (_BaseStation?.LanId == null)
                return;
            SetLanId(_BaseStation.LanId.Value);
        }

        /// <summary>
        /// LAN id 0 always takes the plain 0x02 frame, because the whitelist route needs a non-zero
        /// id.
        /// </summary>
        public void ClearLanId()
        {
            SetLanId(0);
        }

        /// <summary>
        /// With roaming on and a whitelist CRC reported by the label, a non-zero id is sent as a
        /// whitelist instead. 0xFFFF is rejected.
        /// </summary>
        private void SetLanId(ushort LanId)
        {
            if (_BaseStation == null || LanId == 0xffff)
                return;
            if ((Config.RoamingEnabled) &&
                (WhiteListCrc != null) &&
                (LanId != 0))
            {
                UpdateWhiteList(EslNetworkController.BaseStations, LanId);
                return;
            }
            EslNetworkController.LogMessage(this, "SetLanId(" + string.Format("0x{0:X04}", LanId) + ")");
            int pos = 0;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE)
            {
                Data = new byte[4]
            };
            BinArray.WriteByte(cmd.Data, 0x02, ref pos);
            BinArray.WriteUInt16(cmd.Data, LanId, ref pos);
            SendCommandToEbs(cmd, EslCmdFlag.UpdateLanId);
        }

        /// <summary>
        /// Order matters: packets are generated for every pending layer, then Release marks the
        /// layers sendable, then the base station is asked. A future sync time turns refresh off
        /// and sets SynchronizedImageUpdate, which OnSyncResponseEvent requires. Returns false
        /// without releasing when nothing is pending, and throws without a base station; size
        /// errors from GenerateImageData propagate.
        /// </summary>
        public bool StartImageUpdate(bool DoRefresh)
        {
            if (_BaseStation == null)
                throw new Exception("StartImageUpdate() error: not connected");

            Synchronised = false;
            if (SynchronisedImageUpdateTime > DateTime.Now || EslNetworkController.SynchronisedImageUpdateTime > DateTime.Now)
            {
                DoRefresh = false;
                SynchronizedImageUpdate = true;
            }
            else
                SynchronizedImageUpdate = false;
            EslNetworkController.LogMessage(this, "StartImageUpdate(" + Images.PendingImgId + ")");
            if (!GenerateAllImageData())
                return false;
            Images.Release(DoRefresh);
            PollsReceived = 0;
            return _BaseStation.ImageUpdateRequest(this, DoRefresh);
        }

        /// <summary>
        /// Replaces all layers with the new image. A non-waveform bitmap is split into one mono
        /// mask per palette colour. Index 0 keeps the id and format; other indexes get id | 0x80
        /// and a red format (RLE or raw). Masks are added from the last index down, so the base
        /// layer ends last, the position LastImageId and SendAllImageData rely on. Null masks are
        /// skipped, and if splitting throws, the original image is kept as a single layer.
        /// </summary>
        public void AddImage(EslImage image)
        {
            // Id 0 is refused. The method also returns when no base station is attached, logging
            // the same message.
            if (_BaseStation == null || image.ImageId == 0)
            {
                EslNetworkController.LogException(this, "AddImage() Error: ImageId = 0");
                return; // do not overwrite image with id 0
            }
            image.IsPending = true;
            image.IsReleased = false;
            image.CompactImage = EslVariantInfo.Info(Variant).CompactImage;
            lock (Images)
            {
                Images.Clear();
                try
                {
                    if (image.ImageFormat == EslImageFormat.WAVEFORM_FILE)
                    {
                        Images.Add(image);
                        return;
                    }
                    List<SKColor> maskColors;
                    switch (Variant & EslVariant.COLOR_MASK)
                    {
                        case EslVariant.HAS_YELLOW:
                            maskColors = new List<SKColor>() { SKColors.White, SKColors.Black, SKColors.Gold };
                            break;
                        case EslVariant.HAS_RED:
                            maskColors = new List<SKColor>() { SKColors.White, SKColors.Black, SKColors.Red };
                            break;
                        case EslVariant.COLOR_MASK: // edge RED/YELLOW/BLACK
                            maskColors = new List<SKColor>() { SKColors.White, SKColors.Black, SKColors.Red, SKColors.Yellow };
                            break;
                        default:
                            maskColors = new List<SKColor>() { SKColors.White, SKColors.Black };
                            break;
                    }
                    var maskImages = ImageManipulation.MonoQuantizer.BitmapToMonoChrome(image.ImgBitmap, maskColors);
                    for (var i = maskImages.Count - 1; i >= 0; i--)
                    {
                        var bmp = maskImages[i];
                        if (bmp == null)
                            continue;

                        var maskImage = image.Clone();
                        maskImage.ImgBitmap = maskImages[i];
                        maskImage.ImageId = i != 0 ? (byte)(image.ImageId | 0x80) : image.ImageId;
                        if (i != 0)
                        {
                            maskImage.ImageFormat = (image.ImageFormat == EslImageFormat.MONO_RLE ?
                                EslImageFormat.MONO_RLE_RED : EslImageFormat.MONO_RAW_RED);
                        }
                        Images.Add(maskImage);
                    }
                }
                catch
                {
                    Images.Add(image);
                }
            }
        }

        /// <summary>
        /// Id 0 means all layers.
        /// </summary>
        public void RemoveImage()
        {
            RemoveImage(0);
        }

        /// <summary>
        /// A non-zero id removes only the first layer with that id; colour layers carry their own
        /// id with the top bit set.
        /// </summary>
        public void RemoveImage(byte ImageId)
        {
            if (_BaseStation == null)
                return;
            EslNetworkController.LogMessage(this, "RemoveImage(" + ImageId + ")");
            if (ImageId == 0)
            {
                lock (Images)
                {
                    Images.Clear();
                }
            }
            else
                Images.Remove(ImageId);
        }

        /// <summary>
        /// Packetises every pending layer and returns whether any existed. An exception from
        /// GenerateImageData stops the loop and propagates.
        /// </summary>
        internal bool GenerateAllImageData()
        {
            bool Result = false;
            foreach (EslImage image in Images.List)
            {
                if (image.IsPending == true)
                {
                    Result = true;
                    GenerateImageData(image);
                }
            }
            return Result;
        }

        /// <summary>
        /// Sends only the first layer that is pending and released, or nothing if that layer is
        /// already queued; the next layer follows when its verify reply calls this again.
        /// PollsReceived restarts either way.
        /// </summary>
        internal void SendAllImageData(bool refresh)
        {
            byte LastImageId = Images.LastImageId;
            foreach (EslImage image in Images.List)
            {
                if (image.IsPending == true && image.IsReleased == true)
                {
                    if (image.IsQueued == true)
                        break;
                    SendImageData(image.ImageId, (image.ImageId == LastImageId), refresh);
                    break;
                }
            }
            PollsReceived = 0;
        }

        /// <summary>
        /// Queues the clear packets, then the image packets in sequence order, then the verify
        /// request, which also carries the NFC commands and the refresh when this is the last
        /// layer. Packet 0, which holds the geometry header, is enqueued twice. The layer is marked
        /// queued only if at least one packet went out.
        /// </summary>
        internal void SendImageData(byte ImageId, bool IsLastImageId, bool incl_refresh)
        {
            EslImage img = Images.Find(ImageId);
            if (img == null)
            {
                EslNetworkController.LogMessage(this, "SendImageData(" + (ImageId & 0x7f) + ((ImageId & 0x80) != 0 ? "R" : "") +
                  ") not found");
                return;
            }
            EslNetworkController.LogMessage(this, "SendImageData(" + (ImageId & 0x7f) + ((ImageId & 0x80) != 0 ? "R" : "") + ")");
            int queuedPackets = 0;
            if (img.ClearPacketList != null)
            {
                foreach (Cmd Cmd in img.ClearPacketList)
                {
                    _BaseStation.EnqueueCmd((EslCmd)Cmd);
                    queuedPackets++;
                }
            }
            if (img.ImagePacketList != null)
            {
                for (ulong Sequence = 0; Sequence < (ulong)img.ImagePacketList.Count; Sequence++)
                {
                    if (img.ImagePacketList.TryGetValue(Sequence, out var Packet))
                    {
                        _BaseStation.EnqueueCmd((EslCmd)Packet);
                        if (Sequence == 0)
                        {
                            _BaseStation.EnqueueCmd((EslCmd)Packet);
                        }
                        queuedPackets++;
                    }
                }
            }
            if (queuedPackets != 0)
            {
                RequestImageVerifyAction(img, IsLastImageId, incl_refresh);
                img.IsQueued = true;
                PollsReceived = 0;
            }
        }

        /// <summary>
        /// Resends the listed sequence numbers of one layer, stopping at the first number beyond
        /// its packets, and then repeats the verify request. When the layer or the list is unknown,
        /// the whole active layer is resent instead. Returns false when nothing could be sent.
        /// </summary>
        internal bool ResendImageData(byte ImageId, List<ushort> packet_list)
        {
            StringBuilder list = new StringBuilder("ResendImageData(" + (ImageId & 0x7f) +
                ((ImageId & 0x80) != 0 ? "R" : "") + "), missing frames, ");

            if (packet_list != null)
            {
                foreach (var seq_nr in packet_list)
                {
                    list.AppendFormat(string.Format("{0:d} ", seq_nr));
                }
            }
            EslNetworkController.LogMessage(this, list.ToString());
            EslImage img = Images.Find(ImageId);
            if (img == null || img.ImagePacketList == null || packet_list == null)
            {
                EslImage eslImage = Images.ActiveImage;
                if (eslImage != null && eslImage.ImagePacketList != null)
                {
                    byte ActiveLastImageId = Images.LastImageId;
                    SendImageData(eslImage.ImageId, (eslImage.ImageId == ActiveLastImageId), DoRefresh);
                    return true;
                }
                return false;
            }
            bool done = false;
            foreach (ushort seq_nr in packet_list)
            {
                try
                {
                    if (seq_nr >= img.ImagePacketList.Count)
                        break;
                    Cmd Cmd = img.ImagePacketList[seq_nr];
                    _BaseStation.EnqueueCmd((EslCmd)Cmd);
                    done = true;
                }
                catch (Exception exception)
                {
                    EslNetworkController.LogException(this, exception.Message + " " + ImageId + "!");
                }
            }
            if (!done)
                return false;
            byte LastImageId = Images.LastImageId;
            RequestImageVerifyAction(img, (img.ImageId == LastImageId), DoRefresh);
            return true;
        }

        /// <summary>
        /// Same as the list form, but the missing frames arrive as a bitmap read from the most
        /// significant bit, where a cleared bit marks a missing packet. Byte i, bit j maps to
        /// sequence i × 8 + j, so a first byte of 0xBF means packet 1 and a second byte of 0x7F
        /// means packet 8. An out-of-range sequence ends only the current byte.
        /// </summary>
        internal bool ResendImageData(byte ImageId, byte[] packet_list)
        {
            StringBuilder list = new StringBuilder("ResendImageData(" + (ImageId & 0x7f) +
              ((ImageId & 0x80) != 0 ? "R" : "") + "), missing frames, ");
            if (packet_list != null)
            {
                foreach (var seq_nr in packet_list)
                {
                    list.AppendFormat(string.Format("{0:X2} ", seq_nr));
                }
            }
            EslNetworkController.LogMessage(this, list.ToString());
            EslImage img = Images.Find(ImageId);
            if (img == null || img.ImagePacketList == null || packet_list == null)
            {
                EslImage eslImage = Images.ActiveImage;
                if (eslImage != null && eslImage.ImagePacketList != null)
                {
                    byte ActiveLastImageId = Images.LastImageId;
                    SendImageData(eslImage.ImageId, (eslImage.ImageId == ActiveLastImageId), DoRefresh);
                    return true;
                }
                return false;
            }
            bool done = false;
            for (int i = 0; i < packet_list.Length; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if ((packet_list[i] & bit[j]) == 0)
                    {
                        try
                        {
                            var seq_nr = (((i) * 8) + j);
                            if (seq_nr >= img.ImagePacketList.Count)
                                break;
                            Cmd Cmd = img.ImagePacketList[(ulong)seq_nr];
                            _BaseStation.EnqueueCmd((EslCmd)Cmd);
                            done = true;
                        }
                        catch (Exception exception)
                        {
                            EslNetworkController.LogException(this, exception.Message + " " + ImageId + "!");
                        }
                    }
                }
            }
            if (!done)
                return false;
            byte LastImageId = Images.LastImageId;
            RequestImageVerifyAction(img, (img.ImageId == LastImageId), DoRefresh);
            return true;
        }

        /// <summary>
        /// Masks for bits 7 down to 0, so j counts from the most significant bit.
        /// </summary>
        byte[] bit = new byte[] { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01 };

        /// <summary>
        /// Reused buffer for firmware data; GenerateImageData hands out its internal buffer, and
        /// the packets copy from it at once.
        /// </summary>
        MemoryStream stream = new MemoryStream();
        /// <summary>
        /// Turns one layer's bitmap or firmware file into packets. A bitmap too large for the
        /// display but fitting when turned is rotated 90° (270° on EE1330R). EE202R is drawn
        /// rotated onto a 104 × 212 canvas at offset (8, 4), and the listed portrait models are
        /// turned 270° with X/Y and width/height swapped. The result is reduced to 1 bit per pixel,
        /// optionally RLE-compressed, checked against the display and split into packets; images
        /// too large or too small throw.
        /// </summary>
        internal void GenerateImageData(EslImage img)
        {
            EslVariant variant = Variant & EslVariant.VARIANT_MASK;
            if (img == null || img.ImgBitmap == null)
                throw new Exception("GenerateImageData: img can not be null");
            var Image = img.ImgBitmap;
            CmdStart = DateTime.UtcNow;

            if (Image != null)
            {
                if (Image.Width > Width || Image.Height > Height)
                {
                    if (Image.Height <= Width && Image.Width <= Height)
                    {
                        var rotatedBmp = new SKBitmap(new SKImageInfo
                        {
                            Width = Image.Height,
                            Height = Image.Width,
                            ColorType = Image.ColorType,
                            AlphaType = Image.AlphaType,
                        });
                        using (var canvas = new SKCanvas(rotatedBmp))
                        {
                            canvas.Translate(rotatedBmp.Width, 0);
                            if (Variant == EslVariant.EE1330R)
                                canvas.RotateDegrees(90 + 180);
                            else
                                canvas.RotateDegrees(90);

                            canvas.DrawBitmap(Image, 0, 0);
                        }
                        // The source is disposed only when it is an intermediate bitmap created
                        // here, never the caller's ImgBitmap.
                        if (Image != img.ImgBitmap)
                            Image.Dispose();

                        Image = rotatedBmp;
                    }
                    else
                        throw new Exception("Error: Image is too large. Please review the template and/or image file");
                }
            }

            if (Variant == EslVariant.EE202R)
            {
                var rotatedBmp = new SKBitmap(new SKImageInfo
                {
                    Width = 104,
                    Height = 212,
                    ColorType = Image.ColorType,
                    AlphaType = Image.AlphaType,
                });
                using (var canvas = new SKCanvas(rotatedBmp))
                {
                    canvas.Clear(SKColors.White);
                    canvas.Translate(0, rotatedBmp.Height);
                    canvas.RotateDegrees(90 + 180);
                    canvas.DrawBitmap(Image, new SKPoint(8, 4));
                }
                if (Image != img.ImgBitmap)
                    Image.Dispose();
                Image = rotatedBmp;
                img.Width = 104;
                img.Height = 212;
            }
            else if ((variant == EslVariant.EE150
                && (Variant & EslVariant.SLINE_MLINE) == 0) ||
                (Variant == EslVariant.EE202R ||
                variant == EslVariant.EE213 ||
                variant == EslVariant.EE214 ||
                variant == EslVariant.EE266 ||
                variant == EslVariant.EE290))
            {
                var rotatedBmp = new SKBitmap(new SKImageInfo
                {
                    Width = Image.Height,
                    Height = Image.Width,
                    ColorType = Image.ColorType,
                    AlphaType = Image.AlphaType,
                });
                SKPaint paint = new SKPaint
                {
                    IsAntialias = false,
                };
                using (var canvas = new SKCanvas(rotatedBmp))
                {
                    canvas.Translate(0, rotatedBmp.Height);
                    canvas.RotateDegrees(90 + 180);
                    canvas.DrawBitmap(Image, 0, 0);
                }
                if (Image != img.ImgBitmap)
                    Image.Dispose();
                Image = rotatedBmp;
                // The layer's position and size are swapped to match the turned bitmap, and the
                // size check below compares them with the swapped display dimensions.
                int x = img.X; img.X = img.Y; img.Y = x;
                x = img.Width; img.Width = img.Height; img.Height = x;
            }
            byte[] data = new byte[0];
            long size = 0;
            int width = 0;
            int height = 0;
            if (img.ImageFormat == EslImageFormat.UNKNOWN ||
                img.ImageFormat == EslImageFormat.MONO_RLE ||
                img.ImageFormat == EslImageFormat.MONO_RAW_RED ||
                img.ImageFormat == EslImageFormat.MONO_RLE_RED) // generic mono image format
            {
                var monoImage = MonoQuantizer.BitmapTo1Bpp(Image);
                if (img.ImageFormat == EslImageFormat.MONO_RLE ||
                    img.ImageFormat == EslImageFormat.MONO_RLE_RED)
                {
                    var compImg = ImageManipulation.MonoQuantizer.Compress(
                      monoImage.Bytes, Image.Width,
                      Image.Height, img.CompactImage);

                    // Compression is kept only if it beats the raw size. The raw size is 2048
                    // bytes for variants with 1024-byte pages, otherwise width × height / 8 (296 ×
                    // 128 / 8 = 4736). When compression does not win, the raw bytes are sent and
                    // the format drops to its RAW form.
                    var uncompressed_size = (EslVariantInfo.Info(Variant).PageSize == 1024 ? 2048 : ((Image.Width * Image.Height) / 8));
                    if (compImg.Length < uncompressed_size)
                    {
                        data = compImg;
                        monoImage.Dispose();
                    }
                    else
                    {
                        data = monoImage.Bytes;
                        if (img.ImageFormat == EslImageFormat.MONO_RLE_RED)
                            img.ImageFormat = EslImageFormat.MONO_RAW_RED;
                        else if (img.ImageFormat == EslImageFormat.MONO_RLE)
                            img.ImageFormat = EslImageFormat.MONO_RAW;
                    }
                }
                else
                {
                    data = monoImage.Bytes;
                }

                size = data.Length;
                width = Image.Width;
                height = Image.Height;
            }
            else if (img.ImageFormat == EslImageFormat.FIRMWARE_FILE)
            {
                // Firmware is read from a fixed file name in the working directory into the shared
                // stream. Width and height are set to 1 so the size checks below pass.
                using (var fs = File.OpenRead("~IBNVxxxx.tmp"))
                {
                    stream.Position = 0;
                    stream.SetLength(fs.Length);
                    fs.Read(stream.GetBuffer(), 0, (int)fs.Length);
                    data = stream.GetBuffer();
                    width = height = 1;
                    size = fs.Length;
                }
            }
            else
                throw new Exception("GenerateImageData: File format not supported (" + img.ImageFormat + ")");

            // The encoded bitmap must cover the layer's declared size.
            if (width < img.Width || height < img.Height)
                throw new Exception("Image too small. Please review the template and/or image file");
            bool sizeOk = true;
            switch (variant)
            {
                case EslVariant.EE150:
                case EslVariant.EE213:
                case EslVariant.EE214:
                case EslVariant.EE266:
                case EslVariant.EE290:
                    // For these models X and width are compared with the display height, and Y and
                    // height with the width, because the image was turned. A display size of 0
                    // skips the check.
                    if (Height != 0 && Height < (img.X + width))
                        sizeOk = false;
                    if (Width != 0 && Width < (img.Y + height))
                        sizeOk = false;
                    break;
                default:
                    if (Variant == EslVariant.EE202R)
                    {
                        if (((img.X + width) > 104) || ((img.Y + height) > 212))
                            sizeOk = false;
                    }
                    else
                    {
                        if (Width != 0 && Width < (img.X + width))
                            sizeOk = false;
                        if (Height != 0 && Height < (img.Y + height))
                            sizeOk = false;
                    }
                    break;
            }
            if (sizeOk == false)
                throw new Exception("Image too large. Please review the template and/or image file");
            GenerateImageDataPackets(img, data, size, width, height);
        }

        /// <summary>
        /// Rebuilds the layer's packet lists from data. Every IMAGE_DATA packet starts with the
        /// layer id and a 16-bit sequence. Packet 0 adds X, Y, width, height and format for 12
        /// header bytes, and JPEG, GIF and firmware files also add the 32-bit size and a 13-byte
        /// zero-padded name. The rest of each packet, up to MaxPacketSize M, is data, so packet 0
        /// carries M − 12 bytes, later packets M − 3, and the last packet only what remains.
        /// </summary>
        private void GenerateImageDataPackets(EslImage img, byte[] data, long size, int width, int height)
        {
            int i = 0;
            ushort Sequence = 0;
            if (img.ImagePacketList == null)
            {
                img.ImagePacketList = new Dictionary<ulong, Cmd>();
            }
            if (img.ClearPacketList == null)
            {
                img.ClearPacketList = new List<Cmd>();
            }
            // Both lists are emptied, and this method adds only image packets, so ClearPacketList
            // stays empty.
            img.ClearPacketList.Clear();
            img.ImagePacketList.Clear();
            while (i < size)
            {
                EslCmd cmd = new EslCmd(MAC, EslCmdId.IMAGE_DATA);
                var headerLength = (Sequence == 0 ? 12 : 3);
                if ((size - i) < (cmd.MaxPacketSize - headerLength))
                    cmd.Data = new byte[size - i + headerLength];
                else
                    cmd.Data = new byte[cmd.MaxPacketSize];
                int pos = 0;
                BinArray.WriteByte(cmd.Data, img.ImageId, ref pos);
                BinArray.WriteUInt16(cmd.Data, Sequence, ref pos);
                if (Sequence == 0)
                {
                    BinArray.WriteUInt16(cmd.Data, (ushort)img.X, ref pos);
                    BinArray.WriteUInt16(cmd.Data, (ushort)img.Y, ref pos);
                    BinArray.WriteUInt16(cmd.Data, (ushort)width, ref pos);
                    BinArray.WriteUInt16(cmd.Data, (ushort)height, ref pos);
                    BinArray.WriteByte(cmd.Data, (byte)img.ImageFormat, ref pos);
                    if (img.ImageFormat == EslImageFormat.JPEG_FILE)
                    {
                        BinArray.WriteUInt32(cmd.Data, (uint)size, ref pos);
                        var file_name = string.Format("image{0}.jpg", img.ImageId);
                        for (int k = 0; k < 13; k++)
                        {
                            if (k < file_name.Length)
                                BinArray.WriteByte(cmd.Data, (byte)file_name[k], ref pos);
                            else
                                BinArray.WriteByte(cmd.Data, 0, ref pos);
                        }
                    }
                    else if (img.ImageFormat == EslImageFormat.GIF_FILE)
                    {
                        BinArray.WriteUInt32(cmd.Data, (uint)size, ref pos);
                        var file_name = string.Format("image{0}.gif", img.ImageId);
                        for (int k = 0; k < 13; k++)
                        {
                            if (k < file_name.Length)
                                BinArray.WriteByte(cmd.Data, (byte)file_name[k], ref pos);
                            else
                                BinArray.WriteByte(cmd.Data, 0, ref pos);
                        }
                    }
                    else if (img.ImageFormat == EslImageFormat.FIRMWARE_FILE)
                    {
                        BinArray.WriteUInt32(cmd.Data, (uint)size, ref pos);
                        var file_name = "IBNV0000.APP";
                        for (int k = 0; k < 13; k++)
                        {
                            if (k < file_name.Length)
                                BinArray.WriteByte(cmd.Data, (byte)file_name[k], ref pos);
                            else
                                BinArray.WriteByte(cmd.Data, 0, ref pos);
                        }
                    }
                }
                while (pos < cmd.Data.Length && i < data.Length)
                {
                    cmd.Data[pos] = data[i];
                    pos++;
                    i++;
                }
                img.ImagePacketList.Add(Sequence, cmd);
                Sequence++;
            }
        }

        /// <summary>
        /// Frame: 0x00, channel, PAN id, LAN id. It waits on the DisAssosiate flag, which the
        /// ASSOCIATE reply clears for events 0x02 and 0x03.
        /// </summary>
        public void Associate(byte Channel, ushort PanId, ushort LanId)
        {
            EslNetworkController.LogMessage(this, string.Format("Associate( {0}, {1:X04})", Channel, PanId));
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE)
            {
                Data = new byte[6]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, 0x00, ref pos);
            BinArray.WriteByte(cmd.Data, Channel, ref pos);
            BinArray.WriteUInt16(cmd.Data, PanId, ref pos);
            BinArray.WriteUInt16(cmd.Data, LanId, ref pos);
            SendCommandToEbs(cmd, EslCmdFlag.DisAssosiate);
        }

        public void Disassociate()
        {
            Disassociate(0);
        }

        /// <summary>
        /// Frame 0x01, optionally followed by a scan count; a count of 0 sends the single-byte
        /// form.
        /// </summary>
        public void Disassociate(byte NrOfScans)
        {
            EslNetworkController.LogMessage(this, "Disassociate(" + NrOfScans + ")");
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE);
            int pos = 0;
            if (NrOfScans > 0)
            {
                cmd.Data = new byte[2];
                BinArray.WriteByte(cmd.Data, 0x01, ref pos);
                BinArray.WriteByte(cmd.Data, NrOfScans, ref pos);
            }
            else
            {
                cmd.Data = new byte[1];
                BinArray.WriteByte(cmd.Data, 0x01, ref pos);
            }
            SendCommandToEbs(cmd, EslCmdFlag.DisAssosiate);
        }

        public void RequestRfTest(ushort time, byte channel, RfTestMode mode)
        {
            RequestRfTest(time, channel, mode, 0, 0);
        }

        /// <summary>
        /// Frame: channel, 16-bit duration, mode. On and off times are appended only for CW and PER
        /// modes when both are non-zero.
        /// </summary>
        public void RequestRfTest(ushort time, byte channel, RfTestMode mode, byte on_time, byte off_time)
        {
            EslNetworkController.LogMessage(this, "RequestRfTest()");
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.RF_TEST);
            int pos = 0;
            if (((mode != RfTestMode.CW && mode != RfTestMode.PER) || (on_time == 0 || off_time == 0)))
            {
                cmd.Data = new byte[4];
                BinArray.WriteByte(cmd.Data, channel, ref pos);
                BinArray.WriteUInt16(cmd.Data, time, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)mode, ref pos);
            }
            else
            {
                cmd.Data = new byte[6];
                BinArray.WriteByte(cmd.Data, channel, ref pos);
                BinArray.WriteUInt16(cmd.Data, time, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)mode, ref pos);
                BinArray.WriteByte(cmd.Data, on_time, ref pos);
                BinArray.WriteByte(cmd.Data, off_time, ref pos);
            }
            SendCommandToEbs(cmd, EslCmdFlag.RfTransmitTest);
        }

        public void RequestImageRefresh()
        {
            RequestImageRefresh(true);
        }

        /// <summary>
        /// Frame: image id, sequence with flag bits, delay in 100 ms units. It is queued directly,
        /// so it neither restarts CmdStart nor sets a wait flag.
        /// </summary>
        public void RequestSynchronizedImageUpdate(byte ImageId, byte SeqNr, ushort SyncTime)
        {
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.SYNC_REQUEST_CMD);
            int pos = 0;
            cmd.Data = new byte[4];
            BinArray.WriteByte(cmd.Data, ImageId, ref pos);
            BinArray.WriteByte(cmd.Data, SeqNr, ref pos);
            BinArray.WriteUInt16(cmd.Data, SyncTime, ref pos);
            _BaseStation.EnqueueCmd(cmd);
        }

        /// <summary>
        /// maxRGBValue (0xFF) is passed as the "no slot" value.
        /// </summary>
        internal void RequestImageRefresh(bool forced)
        {
            RequestImageRefresh(forced, 0, maxRGBValue);
        }

        internal void RequestImageRefresh(bool forced, byte ImageId)
        {
            RequestImageRefresh(false, ImageId, maxRGBValue);
        }

        /// <summary>
        /// Option byte: 0x07 in the low bits for a forced refresh, and the slot in the high nibble
        /// unless it is 0xFF, so forced with slot 2 gives 0x27. Only forced refreshes wait for
        /// ImageForceRefresh.
        /// </summary>
        internal void RequestImageRefresh(bool forced, byte ImageId, byte slot)
        {
            EslNetworkController.LogMessage(this, "RequestImageRefresh()");
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.IMAGE_REFRESH);
            cmd.Data = new byte[2];
            int pos = 0;
            BinArray.WriteByte(cmd.Data, ImageId, ref pos);
            byte display_options = 0;
            if (forced)
                display_options |= 0x07;
            if (slot != maxRGBValue)
                display_options |= (byte)(slot << 4);
            BinArray.WriteByte(cmd.Data, display_options, ref pos);
            SendCommandToEbs(cmd, forced ? EslCmdFlag.ImageForceRefresh : EslCmdFlag.None);
        }

        /// <summary>
        /// Decides whether the loaded firmware fits this label, comparing yellow as red on both
        /// sides. When the variants differ under the 0x1F7FFF mask, a bootloader label still
        /// accepts firmware that matches under 0x1F and 0x10000. An application label accepts
        /// firmware that matches under 0x1F and whose version starts with 'M'. No loaded firmware
        /// gives false.
        /// </summary>
        public bool FirmwareUpdateVariantCheck()
        {
            if (!_BaseStation.HasFirmwareLoaded || _BaseStation.FirmwareVersionLoaded == null)
                return false;
            EslVariant newVariant = _BaseStation.FirmwareVariantLoaded;
            EslVariant curVariant = Statusses.Variant;
            if (((curVariant & EslVariant.COLOR_MASK) == EslVariant.HAS_YELLOW))
                curVariant = (curVariant & ~EslVariant.HAS_YELLOW) | EslVariant.HAS_RED;
            if (((newVariant & EslVariant.COLOR_MASK) == EslVariant.HAS_YELLOW))
                newVariant = (newVariant & ~EslVariant.HAS_YELLOW) | EslVariant.HAS_RED;
            if (((int)curVariant & 0x1F7FFF) != ((int)newVariant & 0x1F7FFF))
            {
                if (IsBootLoader)
                {
                    if (((int)Variant & 0x1F) != ((int)newVariant & 0x1F))
                        return false;
                    if (((int)curVariant & 0x10000) != ((int)newVariant & 0x10000))
                        return false;
                }
                else
                {
                    if (((int)Variant & 0x1F) != ((int)newVariant & 0x1F))
                        return false;
                    if ((_BaseStation.FirmwareVersionLoaded[0] != 'M'))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Return codes: −1 no base station or no firmware loaded, −2 variant check failed, −3
        /// EbsVersionCheck failed, −4 firmware revision outside what this hardware accepts, 1
        /// upload requested now, 0 marked for a later poll. Revisions compare as strings from index
        /// 4, so "0079" sorts before "0080". A pending firmware wait with no image transfer is
        /// purged first.
        /// </summary>
        public int FirmwareUpdate()
        {
            if (_BaseStation == null || !_BaseStation.HasFirmwareLoaded)
                return -1;
            if (!FirmwareUpdateVariantCheck())
                return -2;
            if (!_HasExt32kHz)
            {
                if (_BaseStation.FirmwareVersionLoaded.Substring(4).CompareTo("0080") < 0)
                    return -4;
                if (!_BaseStation.EbsVersionCheck("0027", "0059"))
                    return -3;
            }
            else if (Variant == EslVariant.EE290R)
            {
                if (_BaseStation.FirmwareVersionLoaded.Substring(4).CompareTo("0080") >= 0)
                    return -4;
            }
            if (Variant == EslVariant.EE153R && _BaseStation.FirmwareVersionLoaded.Substring(4).CompareTo("0166") < 0)
                return -4;
            if (IsFirmwareBusy && !IsBusy)
            {
                Purge();
            }
            IsFirmwareDirty = true;
            // The upload starts at once only when the label polled within the last two active
            // intervals; otherwise IsFirmwareDirty lets OnPollEvent start it.
            if (ActivePollInterval != 0 && BaseStation != null && (DateTime.UtcNow - LastPoll) <
              TimeSpan.FromSeconds(ActivePollInterval * 2) && BaseStation.GetType() == typeof(EbsBaseStation))
            {
                EbsBaseStation ebs = (EbsBaseStation)BaseStation;
                if (ebs.FirmwareUpdateRequest(this))
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Needs IsFirmwareDirty and returns false while a firmware request is already awaited. The
        /// older command id is used unless _HasExt32kHz is set.
        /// </summary>
        public bool RequestFirmwareUpdate()
        {
            if (!IsFirmwareDirty || IsFirmwareBusy)
                return false;
            EslNetworkController.LogMessage(this, "RequestFirmwareUpdate()");
            if (_BaseStation == null)
                return false;
            EslCmd cmd = new EslCmd(MAC, _HasExt32kHz ? EslCmdId.FIRMWARE_UPDATE_REQ : EslCmdId.FIRMWARE_UPDATE_REQ_OLD)
            {
                Data = new byte[0]
            };
            PollsReceived = 0;
            SendCommandToEbs(cmd, EslCmdFlag.FirmwareUpdateRequest);
            return true;
        }

        /// <summary>
        /// For the last layer, the NFC settings and NFC content go out before the verify, and the
        /// verify becomes VERIFY_N_REFRESH when refresh was asked.
        /// </summary>
        internal void RequestImageVerifyAction(EslImage eslImage, bool IsLastImageId, bool refresh)
        {

            if (IsLastImageId)
            {
                RequestImageAction(eslImage, EslCmdId.NFC_SETTINGS_CMD);
                RequestImageAction(eslImage, EslCmdId.NFC_WRITE_CMD);
            }

            RequestImageAction(eslImage, IsLastImageId && refresh ? EslCmdId.VERIFY_N_REFRESH : EslCmdId.VERIFY_IMAGE);
        }
        /// <summary>
        /// Brightness = 200 / (intensity × duty cycle), clamped to 1–100. Intensity is the integer
        /// sum of the components divided by 255, so (255, 0, 0) gives 1 and (255, 255, 0) gives 2.
        /// With duty 50 this gives 200 / 50 = 4 or 200 / 100 = 2; duty 1 gives 200, clamped to 100.
        /// A duty cycle outside 1–100, including 0, throws.
        /// </summary>
        internal int CalculateTargetBrightness(int red, int green, int blue, double dutyCycle)
        {
            // Validate inputs
            if (dutyCycle <= 0 || dutyCycle > 100)
                throw new ArgumentOutOfRangeException(nameof(dutyCycle), "Duty cycle must be between 1 and 100.");
            if (red < 0 || red > 255 || green < 0 || green > 255 || blue < 0 || blue > 255)
                throw new ArgumentOutOfRangeException("RGB values must be between 0 and 255.");

            // Use the empirically calibrated baseline brightness
            double baselineBrightness = 200;

            // Calculate the average intensity of the color
            double colorIntensity = (red + green + blue) / maxRGBValue;

            // Calculate the required brightness to maintain perceived consistency
            double targetBrightness = baselineBrightness / (colorIntensity * dutyCycle);
            return (int)Math.Max(1, Math.Min(targetBrightness, 100));
        }

        /// <summary>
        /// Builds one follow-up frame for a layer. STORE_IMAGE sends id and slot. NFC settings go
        /// only to labels with NFC and without the power flag, tracked as a peripheral command, and
        /// NFC content is written through RequestNfcWriteCommand. A verify sends id and packet
        /// count, extended to 11 bytes with the layer's LED options and brightness, or to 5 bytes
        /// with the plain LED option on SLINE and MLINE labels.
        /// </summary>
        internal void RequestImageAction(EslImage eslImage, EslCmdId Cmd)
        {
            if (_BaseStation == null)
                return;
            EslCmd cmd = new EslCmd(MAC, Cmd);
            int pos = 0;

            if (Cmd == EslCmdId.STORE_IMAGE)
            {
                cmd.Data = new byte[2];
                BinArray.WriteByte(cmd.Data, eslImage.ImageId, ref pos);
                BinArray.WriteByte(cmd.Data, eslImage.ImageSlot, ref pos);
            }
            else if (Cmd == EslCmdId.NFC_SETTINGS_CMD)
            {
                // The flag test selects labels that have NFC and lack the power flag.
                if ((Variant & (EslVariant.HAS_NFC | EslVariant.HAS_POWER)) != EslVariant.HAS_NFC)
                    return;
                if (eslImage.NfcSettings == null)
                    return;
                if (++NfcSettingsId == 0)
                    NfcSettingsId = 1;
                cmd.Data = eslImage.NfcSettings.NfcOptionsToBytes(NfcSettingsId);
                AddToPendingPeripheralCmds(cmd);
            }
            else if (Cmd == EslCmdId.NFC_WRITE_CMD)
            {
                if (eslImage.NfcSettings == null || (Variant & (EslVariant.HAS_NFC | EslVariant.HAS_POWER)) != EslVariant.HAS_NFC)
                    return;
                var data = eslImage.NfcSettings.UrlToNdefBytes();
                RequestNfcWriteCommand(0, data);

                return;
            }
            else
            {
                cmd.Data = new byte[3];
                BinArray.WriteByte(cmd.Data, eslImage.ImageId, ref pos);
                BinArray.WriteUInt16(cmd.Data, (ushort)(eslImage.ImagePacketList?.Count ?? 0), ref pos);
                if (eslImage.LedOptions != null)
                {
                    ushort opts;

                    // Force OFF state remove flag ON or FLASH if set.
                    if ((eslImage.LedOptions & EslLedOptionType.BY_API) == EslLedOptionType.OFF)
                    {
                        // When masking the layer's options with BY_API yields OFF, the label-level
                        // LedOptions takes them, normalised the same way as in RequestLedCommand.
                        LedOptions = eslImage.LedOptions;
                        if ((LedOptions & (EslLedOptionType.ON | EslLedOptionType.FLASH)) != EslLedOptionType.OFF)
                            LedOptions &= ~EslLedOptionType.OFF;
                        else
                            LedOptions = EslLedOptionType.OFF;
                    }

                    Array.Resize(ref cmd.Data, 11);
                    opts = (ushort)(((ushort)(eslImage.LedOptions & EslLedOptionType.WHITE) << 5) | // WHITE has different shift 
                                    ((ushort)(eslImage.LedOptions & EslLedOptionType.MODE_MASK) >> 3));
                    BinArray.WriteUInt16(cmd.Data, opts, ref pos);
                    BinArray.WriteByte(cmd.Data, eslImage.LedDutyCycle, ref pos);
                    BinArray.WriteUInt16(cmd.Data, eslImage.LedPeriod, ref pos);

                    int targetBrightness = 0;
                    switch (eslImage.LedOptions & EslLedOptionType.WHITE)
                    {
                        case EslLedOptionType.RED:
                        case EslLedOptionType.GREEN:
                        case EslLedOptionType.BLUE:
                            targetBrightness = CalculateTargetBrightness(255, 0, 0, eslImage.LedDutyCycle);
                            break;
                        case EslLedOptionType.ORANGE: // Yellow
                        case EslLedOptionType.MAGENTA: // Pink
                        case EslLedOptionType.CYAN: // Light Blue
                            targetBrightness = CalculateTargetBrightness(255, 255, 0, eslImage.LedDutyCycle);
                            break;
                        case EslLedOptionType.WHITE:
                            targetBrightness = CalculateTargetBrightness(255, 255, 0, eslImage.LedDutyCycle);
                            break;
                    }
                    // The flash count is written after the brightness is computed, so the frame
                    // order is options, duty, period, flash count, brightness.
                    BinArray.WriteUInt16(cmd.Data, eslImage.LedFlashCount, ref pos);
                    BinArray.WriteByte(cmd.Data, (byte)targetBrightness, ref pos);
                }
                else if ((Variant & EslVariant.SLINE_MLINE) != 0)
                {
                    Array.Resize(ref cmd.Data, 5);
                    var ledOpts = (ushort)EslLedOptionType.LED;
                    BinArray.WriteUInt16(cmd.Data, ledOpts, ref pos);
                }
            }
            SendCommandToEbs(cmd);
        }

        /// <summary>
        /// 10-byte IMAGE_CLEAR frame: image id, colour, then x, y, width and height as 16-bit
        /// values truncated to ushort. It waits for ClearImage, which the IMAGE_CLEAR reply clears.
        /// </summary>
        public void RequestErase(EslColors color, int x, int y, int width, int height, byte ImageId)
        {
            EslNetworkController.LogMessage(this, "RequestErase()");
            if (_BaseStation == null)
                return;
            EslCmd cmd = GenerateEraseCmd(color, x, y, width, height, ImageId);
            SendCommandToEbs(cmd, EslCmdFlag.ClearImage);
        }

        private EslCmd GenerateEraseCmd(EslColors color, int x, int y, int width, int height, byte ImageId)
        {
            EslNetworkController.LogMessage(this, $"GenerateEraseCmd( x = {x}, y = {y}, width = {width}, height = {height} )");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.IMAGE_CLEAR)
            {
                Data = new byte[10]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, ImageId, ref pos);
            BinArray.WriteByte(cmd.Data, (byte)color, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)x, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)y, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)width, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)height, ref pos);
            return cmd;
        }

        /// <summary>
        /// Drops this label's queued commands at the base station.
        /// </summary>
        public void Purge()
        {
            if (_BaseStation == null)
                return;
            _BaseStation.Purge(this);
        }

        public void Purge(EslCmdType CmdType)
        {
            if (_BaseStation == null)
                return;
            _BaseStation.Purge(this);
        }

        public void Dispose()
        {
        }

        public MAC_Address MAC
        {
            get
            {
                return _MAC;
            }
        }

        public UInt64 MAC64
        {
            get
            {
                return _MAC.Int64;
            }
        }

        public ushort? AssociateInterval
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.AssociateInterval;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }

            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.AssociateInterval = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }
        public ushort? PollInterval
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.PollInterval;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.PollInterval = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public bool Encrypted
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.Encrypted;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.Encrypted = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Read-only here. It is set from the INFO, ACTIVE_POLL_INTERVAL and SYNC_REQUEST_CMD
        /// replies, and every poll-based limit uses it.
        /// </summary>
        public ushort ActivePollInterval
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.ActivePollInterval;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Nullable: OnPollEvent adds 1, but a null count stays null, so the modulo and equality
        /// tests there stay false until something assigns a number.
        /// </summary>
        public ulong? PollsReceived
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.PollsReceived;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.PollsReceived = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public ushort? PollTimeout
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.PollTimeout;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.PollTimeout = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public bool Syncronized
        {
            get { return Synchronised; }
            set { Synchronised = value; }
        }
        public ushort? PollInfoRatio
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.PollInfoRatio;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.PollInfoRatio = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }
        public byte? BackLight
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.BackLight;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.BackLight = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public EslScanChannelType? ScanChannels
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.ScanChannels;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.ScanChannels = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public EslDisplayOptionType? DisplayOptions
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.DisplayOptions;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.DisplayOptions = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public EslLedOptionType? LedOptions
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.LedOptions;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.LedOptions = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public EslNfcSettings NfcSettings
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.NfcSettings;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.NfcSettings = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public byte? TemperatureSetting
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.TemperatureSetting;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.TemperatureSetting = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public EslPowerSavingType? PowerSaving
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.PowerSaving;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.PowerSaving = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }

        public EslNfcOptionType? NfcOptions
        {
            get
            {
                try
                {
                    rwLock.AcquireReaderLock(100);
                    return Settings.NfcOptions;
                }
                finally
                {
                    rwLock.ReleaseReaderLock();
                }
            }
            set
            {
                try
                {
                    rwLock.AcquireWriterLock(100);
                    Settings.NfcOptions = value;
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }
    }
}
