/*
 * Turns one EslImageInfo from the label list into an object of plain strings that the REST service
 * serializes, and that EslService reads member by member through reflection. The constructor
 * copies each value once: strings as they are, other values through Text so numbers and enums
 * format with the invariant culture, the battery voltage with two decimals, and the three
 * timestamps through Time. Only [DataMember] properties can be found by name, so a new field needs
 * that attribute as well as a line in the constructor.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// One label as the REST service shows it: the values of its row in the ESL list, each as
    /// text (null when not known yet). The member names are also the property names that
    /// ESL/{mac}/{property} reads; case and underscores do not matter there.
    /// </summary>
    [DataContract]
    public class EslInfo
    {
        [DataMember] public string MAC { get; set; }
        [DataMember] public string Id { get; set; }
        [DataMember] public string Group { get; set; }
        [DataMember] public string Note { get; set; }
        [DataMember] public string Content { get; set; }
        [DataMember] public string Variant { get; set; }
        [DataMember] public string IsActive { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public string ImageStatus { get; set; }
        [DataMember] public string FirmwareUpdateStatus { get; set; }
        [DataMember] public string AssociateInterval { get; set; }
        [DataMember] public string PollInterval { get; set; }
        [DataMember] public string PollTimeout { get; set; }
        [DataMember] public string PollInfoRatio { get; set; }
        [DataMember] public string Channel { get; set; }
        [DataMember] public string ScanChannels { get; set; }
        [DataMember] public string BaseStation { get; set; }
        [DataMember] public string LanId { get; set; }
        [DataMember] public string PanId { get; set; }
        [DataMember] public string Lqi { get; set; }
        [DataMember] public string Lqi_Rx { get; set; }
        [DataMember] public string BatteryStatus { get; set; }
        [DataMember] public string BatteryVoltage { get; set; }
        [DataMember] public string Temperature { get; set; }
        [DataMember] public string TemperatureSetting { get; set; }
        [DataMember] public string PowerSaving { get; set; }
        [DataMember] public string DisplayOptions { get; set; }
        [DataMember] public string LedOptions { get; set; }
        [DataMember] public string NfcOptions { get; set; }
        [DataMember] public string BackLight { get; set; }
        [DataMember] public string Version { get; set; }
        [DataMember] public string SubVersion { get; set; }
        [DataMember] public string ImageId_ESL { get; set; }
        [DataMember] public string ImageId_Local { get; set; }
        [DataMember] public string BootCounter { get; set; }
        [DataMember] public string LastPoll { get; set; }
        [DataMember] public string LastInfo { get; set; }
        [DataMember] public string LastImage { get; set; }

        public EslInfo()
        {
        }

        /// <summary>
        /// The object is a snapshot: later changes to info do not reach it, and GetEslProperty
        /// builds a new one for each read. info must not be null, since its members are read at
        /// once.
        /// </summary>
        public EslInfo(EslImageInfo info)
        {
            MAC = info.MAC.ToString();
            Id = info.Id;
            Group = info.Group;
            Note = info.Note;
            Content = info.Content;
            Variant = Text(info.Variant);
            IsActive = Text(info.IsActive);
            Status = Text(info.Status);
            ImageStatus = Text(info.ImageStatus);
            FirmwareUpdateStatus = Text(info.FirmwareUpdateStatus);
            AssociateInterval = Text(info.AssociateInterval);
            PollInterval = Text(info.PollInterval);
            PollTimeout = Text(info.PollTimeout);
            PollInfoRatio = Text(info.PollInfoRatio);
            Channel = Text(info.Channel);
            ScanChannels = Text(info.ScanChannels);
            BaseStation = Text(info.BaseStation);
            // LanId, PanId, Version and SubVersion are strings already and are copied unchanged.
            LanId = info.LanId;
            PanId = info.PanId;
            Lqi = Text(info.Lqi);
            Lqi_Rx = Text(info.Lqi_Rx);
            BatteryStatus = Text(info.BatteryStatus);
            // The null-conditional keeps an unknown voltage null, while a known 3.1 becomes
            // "3.10", with a point as the separator whatever the machine culture.
            BatteryVoltage = info.BatteryVoltage?.ToString("0.00", CultureInfo.InvariantCulture);
            Temperature = Text(info.Temperature);
            TemperatureSetting = Text(info.TemperatureSetting);
            PowerSaving = Text(info.PowerSaving);
            // -1 is the list's "not known" value of the display options.
            DisplayOptions = info.DisplayOptions == EslDisplayOptionType.UNKNOWN ? null : info.DisplayOptions.ToString();
            // Filled from CurrentLedOptions, so this member's name differs from the source
            // member's.
            LedOptions = Text(info.CurrentLedOptions);
            NfcOptions = Text(info.NfcOptions);
            BackLight = Text(info.BackLight);
            Version = info.Version;
            SubVersion = info.SubVersion;
            ImageId_ESL = Text(info.ImageId_ESL);
            ImageId_Local = Text(info.ImageId_Local);
            BootCounter = Text(info.BootCounter);
            LastPoll = Time(info.LastPoll);
            LastInfo = Time(info.LastInfo);
            LastImage = Time(info.LastImage);
        }

        private static string Text(object value)
        {
            // Convert.ToString turns null into an empty string, so the check keeps an unknown
            // value null instead. With the invariant culture a value of 21.5 gives "21.5" even
            // where the local culture writes "21,5"; an enum gives what its ToString returns.
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A time that was never set (binary 0, as the list tests it) gives null.
        /// </summary>
        private static string Time(DateTime time)
        {
            // The stored time is written as it is, with no conversion to local time or UTC, on a
            // 24-hour clock and to whole seconds.
            return time.ToBinary() == 0 ? null : time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
