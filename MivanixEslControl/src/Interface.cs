/*
 * Declares command-type codes, RF test modes, sound volume levels and NFC protection flags, which
 * the label and base station interfaces use.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Mivanix.EslControl
{
    public enum EslCmdType
    {
        IMAGE = 0x00,
        SETTINGS = 0x02,
        FIRMWARE = 0x03,
        /// <summary>
        /// RESET and FIRMWARE share 0x03, so the two compare equal and cannot be told apart by
        /// value.
        /// </summary>
        RESET = 0x03,
        DISASSOCIATE = 0x01,
        LED = 0x0B,
        SUB_UPDATE_CFG = LED,
        SOUND = 0x1B,
        MIDI_SOUND = 0x24,
        NFC = 0x28
    }

    public enum RfTestMode
    {
        Transmit = 0x00,
        Receive = 0x01,
        TxRx = 0x02,
        TxRxEcho = 0x03,
        PER = 0x04,
        PER_Echo = 0x05,
        Off = 0x06,
        ContinuousWave = 0x07,
        CW = ContinuousWave,
        LQI = 0x08,
        UNKNOWN = 0xFF,

        // The names RfTestDialog uses for the modes above.
        RFTEST_MODE_TX = Transmit,
        RFTEST_MODE_RX = Receive,
        RFTEST_MODE_TXRX = TxRx,
        RFTEST_MODE_PER = PER,
        RFTEST_MODE_PER_RESPONSE = PER_Echo,
        RFTEST_MODE_STOP = Off,
        RFTEST_MODE_CW = ContinuousWave,
    }

    public enum SoundVolume
    {
        /// <summary>
        /// The values halve from VERY_LOW 32 down to HIGH 2, so a larger number names a quieter
        /// level.
        /// </summary>
        VERY_LOW = 32,
        LOW = 16,
        STANDARD = 8,
        MEDIUM = 4,
        HIGH = 2,
    }

    [Flags]
    public enum NfcSecurityOptions
    {
        NoProtection = 0x00,
        WritePotection = 0x01,
        ReadWriteProtection = 0x02,
        /// <summary>
        /// ProtectionMask is 0x03; ANDing with it extracts the protection mode and drops
        /// DynamicPassword and NfcDisabled.
        /// </summary>
        ProtectionMask = WritePotection|ReadWriteProtection,

        DynamicPassword = 0x04,
        NfcDisabled = 0x80,
    }
}
