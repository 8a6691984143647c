using System;
using System.ComponentModel.DataAnnotations;

namespace Mivanix.EslControl
{
    #region Data Types
    /// <summary>
    /// Known type of batteries for ESL's
    /// </summary>
    public enum BatteryType
    {
        Unknown = 0,
        None = 1,
        /// <summary>
        /// The factory dialog's name for a mains-powered label (no battery to save).
        /// </summary>
        Primary = None,
        AAA = 2,
        AA = 3,
        CR = 4,
        CR_LT = 5,
        LiIon = 6,
    }

    /// <summary>
    /// Possible battery levels
    /// </summary>
    [Flags]
    public enum BatteryLevels
    {
        /// <summary>
        /// Each level is its own bit, so a reported status can combine several levels.
        /// </summary>
        Full = 0x0001,
        AlmostFull = 0x0002,
        HalfFull = 0x0004,
        Low = 0x0008,
        Empty = 0x0010,
        Unknown = 0x0020,
        OK = 0x0040,
        Node_Failure = 0x0080,
        MainsConnected = 0x0100,
        Charging = 0x0200,
    }

    // dram image update stuff
    public enum EslImageFormat
    {   // DEDICATED IMAGE formats, EXIF is taken of top.
        // some formats are available in EXIF and here to
        MONO_RAW = 0x00, // BMP (RAW MONO (1b))
        UNKNOWN = MONO_RAW,
        MONO_RLE = 0x01,

        // some formats are only available here
        MONO_TIFF = 0x02,    // that is MONO_RAW as TIFF container

        JPEG_FILE = 0x03,    // the image is a JPEG
        GIF_FILE = 0x04,     // the image is a GIF
        UNKNOWN_FILE = 0x06,    // report 

        /// <summary>
        /// The yellow and red formats share the values 0x08 and 0x09, so a received value cannot
        /// tell them apart.
        /// </summary>
        MONO_RAW_YELLOW = 0x08,
        MONO_RLE_YELLOW = 0x09,

        MONO_RAW_RED = 0x08,
        MONO_RLE_RED = 0x09,

        NO_FILE = 0x0A,
        PNG_FILE = 0x0B,    // RFU
        ZIP_FILE = 0x0C,    // RFU

        /// <summary>
        /// This is 5, which sits between GIF_FILE and UNKNOWN_FILE in value although it is declared
        /// further down.
        /// </summary>
        FIRMWARE_FILE = 5,    // report 
        WAVEFORM_FILE = 0x10,
    }

    [Flags]
    public enum EslDisplayOptionType
    {
        /// <summary>
        /// -1 sets every bit, so it matches any flag test; compare it with equality, not HasFlag.
        /// </summary>
        UNKNOWN = -1,
        /// <summary>
        /// NORMAL is 0, so HasFlag(NORMAL) is always true; test FLIPPED instead.
        /// </summary>
        NORMAL = 0x00,
        FLIPPED = 0x01,
        Flipped = FLIPPED,

        // FLAGS, all mixable with normal or flipped
        NO_DISPLAY = 0x02,
        FLIPPED_EBS = 0x04,
        LUT_FROM_FLASH = 0x08, // use embedded flash LUT
        REFRESH = 0x10,
        Rotated = 0x20,
    }

    /// <summary>
    /// LED Flashing Options
    /// 
    /// A mode (OFF, ON, FLASH or BY_API) that may be combined with a color.
    /// </summary>
    [Flags]
    public enum EslLedOptionType
    {
        /// <summary>
        /// The mode sits in bits 4 to 6 and the color in bits 0 to 2; for example FLASH | RED =
        /// 0x21.
        /// </summary>
        OFF = 0x00,
        ON = 0x10,
        FLASH = 0x20,
        BY_API = 0x40,
        /// <summary>
        /// Mask with MODE_MASK and COLOR_MASK to split a value; OFF is 0 and cannot be tested with
        /// HasFlag.
        /// </summary>
        MODE_MASK = 0x70,

        RED = 0x01,
        GREEN = 0x02,
        /// <summary>
        /// The colors are RGB bit mixes: ORANGE = RED | GREEN = 0x03, and WHITE = 0x07 is all
        /// three.
        /// </summary>
        ORANGE = 0x03,
        BLUE = 0x04,
        /// <summary>
        /// PURPLE and MAGENTA are aliases for the same value.
        /// </summary>
        PURPLE = 0x05, MAGENTA = 0x05,
        CYAN = 0x06,
        WHITE = 0x07,
        COLOR_MASK = 0x07,
        LED = 0x80,
    }

    public enum EslPowerSavingType
    {
        DISABLED = 0x00,
        LOW = 0x01,
        MEDIUM = 0x02,
        HIGH = 0x03,
    }

    [Flags]
    public enum EslNfcOptionType
    {
        UNKNOWN = 0x00,
        ENCRYPTION_OFF = 0x01,
        RFU = 0x02,
        BlockLocked = RFU,
        NTAG_OFF = 0x04,
        UID_ONLY = 0x08,
        PAYMENT_CARDS = 0x10,
        FELICA = 0x20,
        NFC_A_B = 0x40,
        NFC_OFF = 0x80,
    }

    [Flags]
    public enum EslMidiSoundOptionType
    {
        // TONES - back compatible
        END = 0xFF,
        P = 0x00,
        /// <summary>
        /// Semitone indexes start at B5 = 1; P = 0 stands for a pause.
        /// </summary>
        B5 = 0x01, C6 = 0x02, CS6 = 0x03, D6 = 0x04, DS6 = 0x05, E6 = 0x06, F6 = 0x07, FS6 = 0x08, G6 = 0x09, GS6 = 0x0A, A6 = 0x0B, AS6 = 0x0C, B6 = 0x0D,
        C7 = 0x0E, CS7 = 0x0F, D7 = 0x10, DS7 = 0x11, E7 = 0x12, F7 = 0x13, FS7 = 0x14, G7 = 0x15, GS7 = 0x16, A7 = 0x17, AS7 = 0x18, B7 = 0x19,
        C8 = 0x1A, CS8 = 0x1B, D8 = 0x1C, DS8 = 0x1D,
        X = 0x1F,   // 31
        /// <summary>
        /// The tone sits in the low 5 bits and the length in bits 5 to 6; for example QUART | C6 =
        /// 0x22.
        /// </summary>
        TONE_MASK = 0x1F,

        // LENGTHS - back compatible
        QUART = 0x20,
        HALVE = 0x40,
        WHOLE = 0x60,

        /// <summary>
        /// DOTTED is bit 7 and can be combined with any length.
        /// </summary>
        DOTTED = 0x80,

        /// <summary>
        /// Bits 10 and 11 lie outside a byte and flag notes that fall outside the playable range.
        /// </summary>
        TOO_LOW = 1 << 10,
        TOO_HIGH = 1 << 11,
    }

    /// <summary>
    /// Supported frequencies (Hz) 
    /// </summary>
    [Flags]
    public enum EslSoundOptionType
    {
        /// <summary>
        /// Special markers lie above every frequency, so they cannot be mistaken for a tone.
        /// </summary>
        PAUSE = 0x7FFF,
        REPEAT = 0xFFFE,  
        REPLAY = 0xFFFD,
        /// <summary>
        /// REPLAY_X has the same value as REPEAT.
        /// </summary>
        REPLAY_X = 0xFFFE,

        /// <summary>
        /// Values are tone frequencies in Hz, for example A6 = 1760 and A7 = 3520, one octave up.
        /// </summary>
        B5 = 988,
        C6 = 1047,
        CS6 = 1109,
        D6 = 1175,
        DS6 = 1245,
        E6 = 1319,
        F6 = 1397,
        FS6 = 1480,
        G6 = 1568,
        GS6 = 1661,
        A6 = 1760,
        AS6 = 1865,
        B6 = 1976,
        C7 = 2093,
        CS7 = 2217,
        D7 = 2349,
        DS7 = 2489,
        E7 = 2637,
        F7 = 2794,
        FS7 = 2960,
        G7 = 3136,
        GS7 = 3322,
        A7 = 3520,
        AS7 = 3729,
        B7 = 3951,
        C8 = 4186,
        CS8 = 4435,
        D8 = 4699,
        DS8 = 4978,
    }
    #endregion Data Types

    #region Interface
    public interface EslLabel : IDisposable
    {
        void AddImage(EslImage image);
        void ApplySettings();

        //ESL versions current device settings 
        ushort? AssociateInterval { get; set; }
        EslBaseStation BaseStation { get; }

        // read values (informative)
        float? BatteryVoltage { get;}
        BatteryLevels? BatteryStatus { get; }
        ushort? BootCounter { get; }
        sbyte? Temperature { get;}

        EslStatusses StatusInfo { get; }
        EslSettings SettingsInfo { get; }
        ushort? WhiteListedLanId { get; }

        void Associate(byte Channel, ushort PanId, ushort LanId);
        void Disassociate();
        void Disassociate(byte NrOfScans);
        bool FirmwareUpdateVariantCheck();
        int FirmwareUpdate();

        //Setting extensions
        EslDisplayOptionType? DisplayOptions { get; set; }
        EslLedOptionType? LedOptions { get; set; }
        EslNfcSettings NfcSettings { get; set; }
        bool ForwardPolls { get; set; }

        bool HasInfo { get; }
        bool HasDefaultImage { get; }
        int Width { get;}
        int Height { get;}
        ushort? ImageId { get; }
        
        DateTime LastPoll { get; }
        DateTime LastInfo { get; }
        DateTime LastImage { get; }
        /// <summary>
        /// Link quality as seen by the station; lqi_rx is the label's own received value.
        /// </summary>
        int? lqi { get; }
        int? lqi_rx { get; }
        MAC_Address MAC { get; }

        ushort? PollInfoRatio { get; set; }
        ushort? PollInterval { get; set; }
        /// <summary>
        /// Not nullable, unlike PollInterval, so it always yields a value.
        /// </summary>
        ushort ActivePollInterval { get; }
        bool IsFirmwareDirty { get; }
        bool IsBusy { get; }
        bool IsPending { get; }
        ushort? PollTimeout { get; set; }
        bool Syncronized { get; set; }

        void Purge();
        void Purge(EslCmdType CmdType);
        void RemoveImage();
        void RemoveImage(byte ImageId);
        void RequestErase(EslColors color, int x, int y, int widht, int height, byte ImageId);
        void RequestImageRefresh();
        void RequestSynchronizedImageUpdate(byte ImageId, byte SeqNr, ushort SyncTime);
        void RequestReset(EslResetType Type);

        // #12 command:
        void RequestRfTest(ushort time, byte channel, RfTestMode mode);
        void RequestRfTest(ushort time, byte channel, RfTestMode mode, byte on_time, byte off_time);

        void RequestSettings();
        void RequestStatus();

        void RequestAddressChange(MAC_Address Address);
        bool RequestFirmwareUpdate();

        byte Sound(UInt16 Duration, SoundVolume Volume, System.Collections.Generic.List<UInt16> Tones);           // sound the tone for a while
        byte MidiSound(UInt16 Duration, SoundVolume Volume, System.Collections.Generic.List<EslMidiSoundOptionType> Tones);      // sound the tones in plain MIDI
        /// <summary>
        /// block_offset picks the NFC block where writing of Data starts.
        /// </summary>
        byte NfcWriteCommand(int block_offset, byte[] Data);
        byte LedCommand(byte SettingsSetLED, EslLedOptionType? Options, ushort Duration, byte Duty_Cycle, ushort Reps);

        byte InputResponse(byte Event, byte AckNak, uint SeqNumber, uint Control);

        /// <summary>
        /// The whitelist is built from the given stations under the given LAN id.
        /// </summary>
        void UpdateWhiteList(System.Collections.Generic.List<EslBaseStation> BaseStations, ushort LanId);
        void SetLanId();
        void ClearLanId();

        EslScanChannelType? ScanChannels { get; set; }
        bool StartImageUpdate(bool DoRefresh);
        EslStatus Status { get; set; }
        byte? TemperatureSetting { get; set; }
        EslNfcOptionType? NfcOptions { get; set; }
        EslPowerSavingType? PowerSaving { get; set; }

        string ToString();

        // Properties specific for ET1000
        EslVariant Variant { get; set; }
        string Version { get; set; }
        string SubVersion { get; }
        bool Encrypted { get; set; }

        FirmwareUpdateState UpdateWaveForm(string FileName);
    }
    #endregion Interface
    #region Delegates
    public delegate void EslReactivateDelegate(EslEventArgs args);
    public enum EslResetType
    {
        RESET = 0x00,            // soft-reset
        SETTINGS = 0x01,            // reset the wireless settings (scan counters)
        DEFAULT_IMAGE = 0x02,       // factory default wireless settings + remove dram image
        FACTORY_DEFAULT = 0x03,     // reset all in-flash
        DEACTIVATE = 0x04,          // put in super low power mode
        /// <summary>
        /// The factory dialog's names: eslReset deactivates, clearDisplay shows the default image.
        /// </summary>
        eslReset = DEACTIVATE,
        clearDisplay = DEFAULT_IMAGE,
    }
    #endregion Delegates
    #region Enumerators / Masks

    [Flags]
    public enum EslScanChannelType
    {
        /// <summary>
        /// Channel N maps to bit N, so CH11 = 1 &lt;&lt; 11 = 0x0800 and CH28 = 1 &lt;&lt; 28.
        /// </summary>
        None = 0,
        CH11 = 0x0800,
        Channel11 = CH11,
        CH12 = 0x1000,
        CH13 = 0x2000,
        CH14 = 0x4000,
        CH15 = 0x8000,
        CH16 = 0x010000,
        CH17 = 0x020000,
        CH18 = 0x040000,
        CH19 = 0x080000,
        CH20 = 0x100000,
        CH21 = 0x200000,
        CH22 = 0x400000,
        CH23 = 0x800000,
        CH24 = 0x01000000,
        CH25 = 0x02000000,
        CH26 = 0x04000000,
        CH27 = 0x08000000,
        CH28 = 0x10000000,
        Channel28 = CH28,
    }
    #endregion Enumerators / Masks
}
