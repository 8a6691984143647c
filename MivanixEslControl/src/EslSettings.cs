/*
 * Holds the last known settings of one ESL device. Nullable fields stay null until a value is
 * known. Reset puts the interval, channel, display, temperature, power-saving, backlight and
 * poll-count fields back to null, zeroes both active poll intervals and clears Encrypted.
 */
using System;
using System.Web;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Storage class for Esl Device Settings
    /// </summary>
    public class EslSettings
    {
        public UInt16? AssociateInterval; // ms
        public UInt16? PollInterval; // ms
        public UInt16? PollTimeout; // ms
        public UInt16? PollInfoRatio; // no unit
        public EslScanChannelType? ScanChannels;
        public EslDisplayOptionType? DisplayOptions;
        public EslLedOptionType? LedOptions;
        public EslNfcSettings NfcSettings;
        public byte? TemperatureSetting;
        public byte? BackLight;
        public UInt16 ActivePollInterval; // ms
        public UInt16 ActiveFastPollInterval; // ms
        public UInt64? PollsReceived;
        public bool Encrypted;
        public EslPowerSavingType? PowerSaving;
        public EslNfcOptionType? NfcOptions;

        internal EslSettings()
        {
            // A new instance starts from the same state that Reset produces.
            Reset();
        }

        /// <summary>
        /// Reset stored values
        /// </summary>
        internal void Reset()
        {
            AssociateInterval = default;
            PollInterval = default;
            PollTimeout = default;
            PollInfoRatio = default;
            ScanChannels = default;
            DisplayOptions = default;
            TemperatureSetting = default;
            PowerSaving = default;
            BackLight = default;
            // These two intervals are not nullable, so zero marks them as unset.
            ActivePollInterval = 0;
            ActiveFastPollInterval = 0;
            PollsReceived = default;
            Encrypted = false;
        }
    }
}
