using System;
using System.Globalization;

namespace Mivanix.EslControl
{
    /// <summary>
    /// One row of the label list: what the label reports (read live from its EslLabel, which is
    /// null for a linked label no base station has reported in this session), plus its link and
    /// the state of the image made for it.
    /// </summary>
    public class EslImageInfo
    {
        internal EslImageInfo(MAC_Address mac)
        {
            MAC = mac;
        }

        public MAC_Address MAC { get; }
        public ulong MAC64 => MAC.Int64;
        public EslLabel Esl { get; internal set; }

        /// <summary>Product id of the label's (first) link; null when it is not linked.</summary>
        public string Id { get; internal set; }
        /// <summary>Group and description fields of the linked product.</summary>
        public string Group { get; internal set; }
        public string Note { get; internal set; }
        /// <summary>File name of the label's image in the image folder.</summary>
        public string Content { get; internal set; }
        /// <summary>The image last made for the label; null until one is made.</summary>
        public EslImage Image { get; internal set; }
        /// <summary>ESL_DISPLAY_FORMAT_NDP for a label without a display, else 0.</summary>
        public ushort Format => DisplayOptions != EslDisplayOptionType.UNKNOWN && (DisplayOptions & EslDisplayOptionType.NO_DISPLAY) != 0 ?
            (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_NDP : (ushort)0;
        public UpdateFlags ImageStatus { get; internal set; }
        public UpdateFlags FirmwareUpdateStatus { get; set; }

        /// <summary>Variant of the link, used while no label reports one.</summary>
        internal EslVariant LinkVariant;
        /// <summary>Product ids and layers of the links the image was made for.</summary>
        internal string LinkKey;
        /// <summary>Hash of the last image made, and whether it went to the label.</summary>
        internal string ImageHash;

        /// <summary>
        /// Reported by a base station now, and not put out of service.
        /// </summary>
        public bool IsActive
        {
            get
            {
                var esl = Esl;
                if (esl == null || esl.BaseStation == null)
                    return false;
                lock (EslNetworkController.EslList)
                {
                    if (!EslNetworkController.EslList.TryGetValue(MAC64, out EslLabel current) || current != esl)
                        return false;
                }
                var status = esl.Status;
                return status != EslStatus.DEACTIVATED && status != EslStatus.DISASSOCIATED &&
                    status != EslStatus.POLL_TIMEOUT && status != EslStatus.DELETED;
            }
        }

        public bool HasInfo => Esl?.HasInfo ?? false;
        public bool HasDefaultImage => Esl?.HasDefaultImage ?? false;
        public bool DynamicPollInterval => Esl?.BaseStation?.DynamicPollIntervals == true;

        public EslVariant Variant
        {
            get
            {
                var esl = Esl;
                if (esl != null && esl.Variant != EslVariant.UNKNOWN)
                    return esl.Variant;
                if (LinkVariant != EslVariant.UNKNOWN)
                    return LinkVariant;
                return EslNetworkController.EslVariantByAddress(MAC);
            }
        }

        public EslStatus Status => Esl?.Status ?? EslStatus.Invalid;

        public EslStatus CommandStatus(EslCmdType type)
        {
            var status = Esl?.StatusInfo?.CommandStatus;
            if (status == null)
                return EslStatus.Invalid;
            lock (status)
                return status.TryGetValue(type, out EslStatus s) ? s : EslStatus.Invalid;
        }

        // Settings as the label reports them. PollInterval is the interval the label uses now
        // (its active one when the station sets one), MinPollInterval the one configured.
        public ushort? PollInterval
        {
            get
            {
                var esl = Esl;
                if (esl == null) return null;
                return esl.ActivePollInterval != 0 ? esl.ActivePollInterval : esl.PollInterval;
            }
        }
        public ushort? MinPollInterval => Esl?.PollInterval;
        public ushort? PollTimeout => Esl?.PollTimeout;
        public ushort? AssociateInterval => Esl?.AssociateInterval;
        public ushort? PollInfoRatio => Esl?.PollInfoRatio;
        public EslScanChannelType ScanChannels => Esl?.ScanChannels ?? EslScanChannelType.None;
        public EslDisplayOptionType DisplayOptions => Esl?.DisplayOptions ?? EslDisplayOptionType.UNKNOWN;
        public EslLedOptionType? CurrentLedOptions => Esl?.LedOptions;
        public EslNfcOptionType? NfcOptions => Esl?.NfcOptions;
        public EslPowerSavingType? PowerSaving => Esl?.PowerSaving;
        public byte? TemperatureSetting => Esl?.TemperatureSetting;
        public byte? BackLight => Esl?.SettingsInfo?.BackLight;

        // Status as the label reports it.
        public int? Lqi => Esl?.lqi;
        public int? Lqi_Rx => Esl?.lqi_rx;
        public float? BatteryVoltage => Esl?.BatteryVoltage;
        public BatteryLevels? BatteryStatus => Esl?.BatteryStatus;
        public sbyte? Temperature => Esl?.Temperature;
        public ushort? BootCounter => Esl?.BootCounter;
        public string Version => Esl?.Version;
        public string SubVersion => Esl?.SubVersion;
        public ushort? ImageId_ESL => Esl?.ImageId;
        public ushort? ImageId_Local => Image?.ImageId;
        public ushort? Channel => Esl?.BaseStation?.Channel;
        public string BaseStation => Esl?.BaseStation?.MAC?.ToLongString();
        public string PanId => Esl?.BaseStation?.PanId is ushort pan ? pan.ToString("X4") : null;
        public string LanId => Esl?.WhiteListedLanId is ushort lan ? lan.ToString("X4") : null;
        public DateTime LastPoll => Local(Esl?.LastPoll);
        public DateTime LastInfo => Local(Esl?.LastInfo);
        public DateTime LastImage => Local(Esl?.LastImage);

        static DateTime Local(DateTime? time)
        {
            // The label code keeps some times in UTC; a time never set stays the default value.
            if (time == null) return default;
            return time.Value.Kind == DateTimeKind.Utc ? time.Value.ToLocalTime() : time.Value;
        }

        /// <summary>
        /// The value a column shows, for filtering and sorting: numbers, times and texts keep
        /// their type so that they sort as such.
        /// </summary>
        internal object ColumnValue(ESL_COLUMNS column)
        {
            switch (column)
            {
                case ESL_COLUMNS.Id: return Id;
                case ESL_COLUMNS.MacAddress: return MAC.ToString();
                case ESL_COLUMNS.Group: return Group;
                case ESL_COLUMNS.Description: return Note;
                case ESL_COLUMNS.ImageFile: return Content;
                case ESL_COLUMNS.PollInterval: return PollInterval;
                case ESL_COLUMNS.PollTimeout: return PollTimeout;
                case ESL_COLUMNS.ScanInterval: return AssociateInterval;
                case ESL_COLUMNS.Channel: return Channel;
                case ESL_COLUMNS.ScanChannels: return ScanChannels == EslScanChannelType.None ? null : ScanChannels.ToString();
                case ESL_COLUMNS.BatteryStatus: return BatteryStatus?.ToString();
                case ESL_COLUMNS.BatteryVoltage: return BatteryVoltage;
                case ESL_COLUMNS.Variant: return Variant == EslVariant.UNKNOWN ? null : Variant.ToString();
                case ESL_COLUMNS.FirmwareVersion: return Version;
                case ESL_COLUMNS.FirmwareSubVersion: return SubVersion;
                case ESL_COLUMNS.ImageIdEsl: return ImageId_ESL;
                case ESL_COLUMNS.ImageIdLocal: return ImageId_Local;
                case ESL_COLUMNS.Backlight: return BackLight;
                case ESL_COLUMNS.DisplayOptions: return DisplayOptions == EslDisplayOptionType.UNKNOWN ? null : DisplayOptions.ToString();
                case ESL_COLUMNS.Lqi: return Lqi;
                case ESL_COLUMNS.LqiRx: return Lqi_Rx;
                case ESL_COLUMNS.LastPoll: return LastPoll;
                case ESL_COLUMNS.LastInfo: return LastInfo;
                case ESL_COLUMNS.LastImage: return LastImage;
                case ESL_COLUMNS.BaseStation: return Esl?.BaseStation?.Name;
                case ESL_COLUMNS.Status: return Status == EslStatus.Invalid ? null : Status.ToString();
                case ESL_COLUMNS.ImageStatus: return ImageStatus.ToString();
                case ESL_COLUMNS.FirmwareStatus: return FirmwareUpdateStatus.ToString();
                case ESL_COLUMNS.BootCounter: return BootCounter;
                case ESL_COLUMNS.Temperature: return (object)Temperature ?? TemperatureSetting;
                case ESL_COLUMNS.LanId: return LanId;
                case ESL_COLUMNS.PanId: return PanId;
                case ESL_COLUMNS.LedOptions: return CurrentLedOptions?.ToString();
                case ESL_COLUMNS.NfcOptions: return NfcOptions?.ToString();
            }
            return null;
        }

        /// <summary>
        /// ID, MAC, description, variant, version, LQI, status and last poll, tab-separated.
        /// </summary>
        public override string ToString()
        {
            return string.Join("\t", Id, MAC, Note, Variant, Version, Lqi, Status,
                LastPoll == default ? "" : LastPoll.ToString(CultureInfo.CurrentCulture));
        }
    }
}
