using System;
using System.IO;
using System.IO.Ports;
using System.Net.NetworkInformation;

namespace Mivanix.EslControl
{
    #region Data
    internal struct ET1000Event
    {
        /// <summary>
        /// Pairs the expected command id with the label that receives the response.
        /// </summary>
        public EslCmdId Cmd;//The cmd id to connect output to
        public ET1000_Label Label;//The label to receive output
    }

    [Flags]
    internal enum EslCmdFlag
    {
        None = 0x00,

        DisAssosiate = 0x0001,
        RequestSetting = 0x0002,

        Reset = 0x0004,
        UpdateRequest = 0x0008,

        ImageRefresh = 0x0010,
        SendImage = 0x0020,

        ClearImage = 0x0040,
        PeripheralCmd = 0x0080,

        FirmwareUpdateRequest = 0x0100,

        RfTransmitTest = 0x0200,

        VerifyImage = 0x0400,   // result = image checksum

        ImageForceRefresh = 0x0800, // new in V1.47
        StoreImage = 0x1000,
        ImageSetBackLight = 0x2000,

        ActivePollUpdate = 0x4000,

        RequestAddrChange = 0x8000,
        /// <summary>
        /// 0x10000 is larger than 16 bits, so the flags need a full int.
        /// </summary>
        UpdateLanId = 0x10000,
        InfoRequest = 0x20000,
        ImageSent = 0x40000,
        Associate = 0x80000,

        /// <summary>
        /// The mask is the union of the image flags, 0x1478; any of them set means an image update
        /// is busy.
        /// </summary>
        ImageUpdateBusy = (StoreImage | VerifyImage | ClearImage | SendImage | ImageRefresh | UpdateRequest),
    }

    internal enum EslCmdId
    {
        POLL = 0x00,                    // ESL: Polling event
        DISASSOCIATE = POLL,
        ASSOCIATE = 0x01,                    // ESL: Association event
        INFO = 0x02,            // ESL: Label Info message - ESL_STATUS_DATA_T
        RESET = 0x03,                // BS:  reset ESL
        ACTIVE_POLL_INTERVAL = 0x04,
        INPUT_EVENT = 0x05,
        IMAGE_UPDATE_REQ = 0x07,            // BS:  requesting an image update
        IMAGE_DATA = 0x08,                    // BS:  Image Transfer
        IMAGE_CLEAR = 0x09,                    // BS:  ClearImage
        IMAGE_REFRESH = 0x0A,                    // BS:  ForceImageSwap
        LED_CONTROL_CMD = 0x0B,                    // BS:  LED Blink Command
        FIRMWARE_UPDATE_REQ_OLD = 0x0D,            // BS:  Firmware Update  REQUEST
        FIRMWARE_UPDATE_DATA = 0x0E,            // BS:  Firmware Update  BYTE COUNT/DATA
        FIRMWARE_UPDATE_DONE = 0x0F,            // BS:  Firmware Update  File Done
        RF_TEST = 0x13,                    // BS:  Firmware test
        ERROR_REPORT = 0x14,
        STORE_IMAGE = 0x15,                    // BS:  StoreImage

        VERIFY_IMAGE = 0x16,                    // BS:  VerifyImage
        VERIFY_N_REFRESH = 0x17,                    // BS:  VerifyImageCrc+ForceImageSwap

        BACK_LIGHT = 0x18,
        ADDR_CHANGE = 0x19,
        REACTIVATE_EVENT = 0x1A,
        SOUND_CONTROL_CMD = 0x1B,						// BS:  Sound command
        VIBRATE_CONTROL_CMD = 0x1C,						// BS:  Vibrate command (USB)
        IMAGE_SECTION_CMD = 0x1F,						// SHORT: 16 bytes/BYTE: entire EXIF header.
        /// <summary>
        /// PURGE_CMD and IMAGE_COMP_N_RCV_REQ share 0x20, so they are told apart only by context.
        /// </summary>
        PURGE_CMD = 0x20,                    // BS:  Purge ESL queues
        IMAGE_COMP_N_RCV_REQ = 0x20,						// #15
        FIRMWARE_UPDATE_REQ = 0x21,						// new in V1.64 (redefined in V1.75+)
        INPUT_EVENT_ENCRYPTED = 0x23,
        MIDI_SOUND_CMD = 0x24,						// New in V1.65

        // RFU-band:
        SYNC_REQUEST_CMD = 0x25,                    // BS:  Request ESL to synchronize
        WHITE_LIST_POLL_CMD = 0x26,                    // BS:  Whilelist Polling event
        NFC_WRITE_CMD = 0x27,                    // BS:  NFC Write command
        NFC_SETTINGS_CMD = 0x28,                    // BS:  NFC settings command
    }

    public enum EslCmdError : int
    {
        /// <summary>
        /// Codes count up from 0 implicitly, so inserting a new entry shifts the values that
        /// follow; UNKNOWN is pinned at 255.
        /// </summary>
        UNKNOWN = 255,
        NO_ERROR = -1,

        TIMEOUT_ERROR = 0,
        SOFTWARE_UPDATE_ERROR,
        SUBPROCESSOR_ERROR,
        IMAGE_UPDATE_SYNC_ERROR,
        IMAGE_MISSING_FRAME_ERROR,
        IMAGE_DECOMPRESSION_ERROR,
        IMAGE_ID_ERROR,
        IMAGE_OUT_OF_BOUNDS,
        HARDWARE_FAILURE,
        IMAGE_CONTENT_ERROR,
        BOOTLOADER_ERROR,
        ENCRYPTED_CONTENT
    }


    // denotes the current activity that the ESL is doing
    public enum EslStatus : int
    {
        /// <summary>
        /// UNKNOWN is -1, so it is not the default 0, which is ASSOCIATED.
        /// </summary>
        UNKNOWN = -1,
        Invalid = UNKNOWN,
        ASSOCIATED = 0x00,
        POLLING = 0x01,
        INFO_RECEIVED = 0x02,
        DISASSOCIATED = 0x03,
        COMMAND_COMPLETED = 0x04,
        Completed = COMMAND_COMPLETED,
        COMMAND_NOT_ACCEPTED = 0x05,
        POLL_TIMEOUT = 0x06,
        COMMAND_TIMEOUT = 0x07,
        ADDRESS_CHANGED = 0x08,
        ChgAddrCmd = ADDRESS_CHANGED,
        DEACTIVATED = 0x09,
        Deactivated = DEACTIVATED,
        IMAGE_UPDATE_COMPLETED = 0x0a,
        IMAGE_UPDATE_FAILED = 0x0b,
        FIRMWARE_UPDATE_COMPLETED = 0x0c,
        FIRMWARE_UPDATE_STARTED = 0x0d,
        FIRMWARE_UPDATE_FAILED = 0x0e,
        REACTIVATED = 0x0f,
        INPUT_RECEIVED = 0x10,
        DELETED = 0x11,
        IMAGE_PROCESSING = 0x12,
        COMMAND_PENDING = 0x13,
        Busy = COMMAND_PENDING,
        ADDRESS_REJECTED = 0x14,
        /// <summary>
        /// The label list colours a command status of Success; no label reports it yet.
        /// </summary>
        Success = 0x15,
    }

    public enum EslInfoIds
    {
        DISPLAY_VARIANT = 0x00,			// <ESL Variant>
        ESL_VERSION = 0x01,				// 2bytes
        BATT_VOLTAGE = 0x02,				// <4 byte float>
        ASSOCIATE_INTERVAL = 0x03,				// <2 byte integer>
        POLLING_INTERVAL = 0x04,				// <2 byte integer>
        POLLING_TIMEOUT = 0x05,				// <2 byte integer>
        RX_LQI = 0x06,				// <1 byte value>
        IMAGE_ID = 0x07,				// <1 byte value> Image ID
        REPORT_RATIO = 0x08,				// <2 byte integer>
        BOOT_COUNTER = 0x09,				// <2 byte integer>
        TEMPERATURE_FACT = 0x0A,				// <1 byte value> Temperature
        /// <summary>
        /// CHANNEL_LIST carries 7 bytes; CHANNEL_LIST_EXT holds the extra channels.
        /// </summary>
        CHANNEL_LIST = 0x0B,				// <7 bytes>
        DISPLAY_OPTIONS = 0x0C,				// <1 byte value> flip flag
        BACKLIGHT = 0x0d,                   // back light level (0 == off)
        SUBPROCESSOR_VERSION = 0x0E,				// 2bytes
        CHANNEL_LIST_EXT = 0x0F,				// More channels !!
        ACTIVE_POLL_INTERVALS = 0x10,
        BOOTLOADER_VERSION = 0x11,				// reports bootloaded version
        SEC_SINCE_LAST_POLL = 0x12,				// time since the ESL last checked in
        WHITE_LIST_LAN_ID = 0x13,                   // Whitelisted LAN ID
        WHITE_LIST_CNT = 0x14,                   // Nr Of ESL in the list
        /// <summary>
        /// One byte: the values -8..-1 give a maximum and 0..127 give a minimum.
        /// </summary>
        TEMPERATURE_RANGE = 0x15,                   // -8..-1 MAX, 0..127 MIN

        DISPLAY_INFO = 0x16,                   // DISPLAY VARIANT2
        POWER_SAVING_MODE = 0x17,

        /// <summary>
        /// 0x1b is declared before 0x19 and 0x1a; ids are not in value order.
        /// </summary>
        CARD_OPTIONS = 0x1b,

        WHITE_LIST_CRC_H = 0x19,                   // CRC_H
        WHITE_LIST_CRC_L = 0x1a,                   // CRC_L 

        NORDIC_OPTIONS = 0x1C,                   // NORDIC 51/54 Options
    }
    #endregion Data
}
