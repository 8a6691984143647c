/*
 * Copies the settings a label can be given into a plain object and writes it as an XML file. The
 * label constructor takes a snapshot, and SerializeToXML writes it to a path.
 */
using System.IO;
using System.Xml.Serialization;

namespace Mivanix.EslControl
{
    /// <summary>
    /// A label's settings as an XML file. EslSettings cannot be serialized (its constructor is
    /// internal), so this copies what a label can be given.
    /// </summary>
    public class EslConfiguration
    {
        /// <summary>
        /// The MAC is kept as the text of ToLongString.
        /// </summary>
        public string MAC { get; set; }
        public EslVariant Variant { get; set; }
        /// <summary>
        /// Nullable so that a setting the label holds as null is copied as null.
        /// </summary>
        public ushort? AssociateInterval { get; set; }
        public ushort? PollInterval { get; set; }
        public ushort? PollTimeout { get; set; }
        public ushort? PollInfoRatio { get; set; }
        public EslScanChannelType? ScanChannels { get; set; }
        public EslDisplayOptionType? DisplayOptions { get; set; }
        public EslLedOptionType? LedOptions { get; set; }
        public EslNfcOptionType? NfcOptions { get; set; }
        public EslPowerSavingType? PowerSaving { get; set; }
        public byte? TemperatureSetting { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to handle the type.
        /// </summary>
        public EslConfiguration() { }

        public EslConfiguration(EslLabel esl)
        {
            MAC = esl.MAC.ToLongString();
            Variant = esl.Variant;
            AssociateInterval = esl.AssociateInterval;
            PollInterval = esl.PollInterval;
            PollTimeout = esl.PollTimeout;
            PollInfoRatio = esl.PollInfoRatio;
            ScanChannels = esl.ScanChannels;
            DisplayOptions = esl.DisplayOptions;
            LedOptions = esl.LedOptions;
            NfcOptions = esl.NfcOptions;
            PowerSaving = esl.PowerSaving;
            TemperatureSetting = esl.TemperatureSetting;
        }

        public void SerializeToXML(string path)
        {
            // StreamWriter creates the file or overwrites an existing one.
            using (var writer = new StreamWriter(path))
                new XmlSerializer(typeof(EslConfiguration)).Serialize(writer, this);
        }
    }
}
