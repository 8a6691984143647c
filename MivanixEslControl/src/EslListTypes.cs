using System;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Columns of the label list. Value n is position n of the label screen's column table, so
    /// the order must follow that table.
    /// </summary>
    public enum ESL_COLUMNS
    {
        Id,
        MacAddress,
        Group,
        Description,
        ImageFile,
        PollInterval,
        PollTimeout,
        ScanInterval,
        Channel,
        ScanChannels,
        BatteryStatus,
        BatteryVoltage,
        Variant,
        FirmwareVersion,
        FirmwareSubVersion,
        ImageIdEsl,
        ImageIdLocal,
        Backlight,
        DisplayOptions,
        Lqi,
        LqiRx,
        LastPoll,
        LastInfo,
        LastImage,
        BaseStation,
        Status,
        ImageStatus,
        FirmwareStatus,
        BootCounter,
        Temperature,
        LanId,
        PanId,
        LedOptions,
        NfcOptions,
    }

    /// <summary>
    /// How a filter text is matched: one of ExactMatch/PartialMatch, one of MatchCase/IgnoreCase.
    /// </summary>
    [Flags]
    public enum MatchType
    {
        PartialMatch = 0x00,
        ExactMatch = 0x01,
        IgnoreCase = 0x00,
        MatchCase = 0x02,
    }

    /// <summary>
    /// State of a label's image (or firmware) update. An image goes Pending (waiting to be made
    /// or for its label) → Queued (handed to the label) → Updating (being transferred) →
    /// Completed, or ends as Error (no image could be made) or Failed (the label refused it).
    /// Error, Failed and Completed (0x1C) are the finished states.
    /// </summary>
    [Flags]
    public enum UpdateFlags
    {
        Unknown = 0x00,
        Queued = 0x01,
        Pending = 0x02,
        Error = 0x04,
        Failed = 0x08,
        Completed = 0x10,
        Updating = 0x20,
        Forced = 0x40,
    }

    /// <summary>
    /// Image formats the label screen does not load as a picture file. NDP: the label has no
    /// display.
    /// </summary>
    public enum DisplayTypeFormat : ushort
    {
        ESL_DISPLAY_FORMAT_NDP = 1,
        ESL_DISPLAY_FORMAT_LSB = 2,
        ESL_DISPLAY_FORMAT_BWR = 3,
    }

    /// <summary>
    /// Label actions. The first 20 are the entries of the label screen's action list, in its
    /// order (the list index is cast to this type); the rest are started by other controls.
    /// </summary>
    public enum ESL_ACTION
    {
        ESL_ACTION_RESET,
        ESL_ACTION_DEFAULT_IMAGE,
        ESL_ACTION_REFRESH_IMAGE,
        ESL_ACTION_RESEND_IMAGE,
        ESL_ACTION_STORE_IMAGE,
        ESL_ACTION_REQUEST_SETTINGS,
        ESL_ACTION_LINK,
        ESL_ACTION_UNLINK,
        ESL_ACTION_REASSOCIATE,
        ESL_ACTION_KICK_FROM_BS,
        ESL_ACTION_MOVE_TO_BS,
        ESL_ACTION_SET_LANID,
        ESL_ACTION_CLEAR_LANID,
        ESL_ACTION_REACTIVATE,
        ESL_ACTION_DEACTIVATE,
        ESL_ACTION_FACTORY_DEFAULT,
        ESL_ACTION_RF_TEST,
        ESL_ACTION_PROGRAM_MAC,
        ESL_ACTION_DELETE,
        ESL_ACTION_UPDATE_WAVEFORM,
        ESL_ACTION_FIRMWARE_UPDATE,
        ESL_ACTION_CFG_CHANNELS,
    }
}
