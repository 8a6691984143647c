using System;
using System.Net;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Contract for one base station; it is IComparable, so stations can be sorted in lists.
    /// </summary>
    public interface EslBaseStation : IDisposable, IComparable
    {
        IPAddress IpAddress { get; set; }

        // OTA firmware update using new protocol
        void BeginFirmwareUpdate(string name, FirmwareUpdateProgress UpdateProgress);

        // Reactivate command.:
        // - enable, true means enable: time = 0 .. 0xFF
        int ReactivateESLs(bool enable, int time);

        // - enable, true means enable: time = 0 .. 0xFF
        // - RangeStart/RangeEnd set a limited range: both == 0 means all
        // - variant: limit to a single variant unless its value is 0
        int ReactivateESLs(bool enable, int time, MAC_Address RangeStart, MAC_Address RangeEnd, EslVariant Variant);

        // #12 Command
        int RfTestmode(ushort time, byte channel, RfTestMode mode);
        /// <summary>
        /// The on_time and off_time overload adds a duty pattern to the RF test; the shorter
        /// overload omits it.
        /// </summary>
        int RfTestmode(ushort time, byte channel, RfTestMode mode, byte on_time, byte off_time);

        //events base station raises:
        //    reset event (for cold start detection) 
        //    disconnect/connect events
        //    command events (response on a command response or response on command timeout 

        // connected / disconnected 
        bool Connected { get; }
        int Count { get; }
        /// <summary>
        /// Both enable and disable take the key, so the caller must supply it again when turning
        /// encryption off.
        /// </summary>
        bool EnableEncryption(byte[] Key);
        bool DisableEncryption(byte[] Key);

        // memory left in bytes
        int HeapMemoryLeft { get; }
        /// <summary>
        /// Setting this asks the station's worker threads to stop; Stop and Dispose are the other
        /// ways to end them.
        /// </summary>
        bool StopThreads { get; set; }

        #region Events
        //events raised by base station 
        event EventHandler<EslEventArgs> BaseStationResetEvent;
        event EventHandler<EslEventArgs> BaseStationConnectionEvent;
        event EventHandler<EslEventArgs> BaseStationTimeoutEvent;
        event EventHandler<EslEventArgs> BaseStationCommandEvent;
        event EventHandler<EslEventArgs> EslAssociateEvent;
        event EventHandler<EslEventArgs> EslCommandEvent;
        event EventHandler<EslEventArgs> EslErrorEvent;
        event EventHandler<EslEventArgs> EslFirmwareUpdateEvent;
        event EventHandler<EslEventArgs> EslImageUpdateEvent;
        event EventHandler<EslEventArgs> EslImageUpdateRequestEvent;
        event EventHandler<EslEventArgs> EslPollEvent;
        event EventHandler<EslEventArgs> EslReactivateEvent;
        event EventHandler<EslEventArgs> EslInputEvent;
        event EventHandler<EslEventArgs> EslRfTestEvent;
        #endregion Events

        string[] GetStats();

        MAC_Address MAC { get; set; }
        /// <summary>
        /// Nullable settings stay null until a value has been read from or set on the station.
        /// </summary>
        ushort? Channel { get; set; }
        string Name { get; set; }
        ushort? PanId { get; set; }
        ushort? LanId { get; set; }
        ushort Port { get; set; }

        void Purge();
        /// <summary>
        /// The overload without a range scans the default range; the data is returned through the
        /// out array.
        /// </summary>
        bool Scan(out byte[] data);
        bool Scan(int start, int end, out byte[] data);

        void SendReset();
        void Start();
        void Stop();

        void DisassociateAllLabels();
       
        //Setting extensions
        bool? DynamicPollIntervals { get; set; }
        bool? RadioTuning_SERange { get; set; }
        string Version { get; }

        bool HasFirmwareLoaded { get; }
        string FirmwareLoaded { get; }
        EslVariant FirmwareVariantLoaded { get; }
        /// <summary>
        /// Write-only: it feeds the load configuration in and cannot be read back.
        /// </summary>
        EslLoadVars EslLoadConfig { set; }

        string ToString();

        // Properties specific for ET1000
        EslBaseStationVariant Variant { get; }
        string VariantAsText { get; }
        /// <summary>
        /// An int rather than a bool, so it can carry more states than on and off.
        /// </summary>
        int EncryptionStatus { get; }

        string FirmwareUpdateStatus { get; set; }
        int FirmwareUpdateProgress { get; set; }

        bool EnergyScanning { get; set; }
        bool Reactivating { get; set; }
        bool ExternallyConnected { get; set; }
    }
}
