using System;
using System.Collections.Generic;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Storage class for Esl Device Status
    /// </summary>
    public class EslStatusses
    {
        /// <summary>
        /// Command Status
        /// </summary>
        public Dictionary<EslCmdType, EslStatus> CommandStatus = new Dictionary<EslCmdType, EslStatus>();
        /// <summary>
        /// Latest state reported by a label; nullable fields stay null until the matching value is
        /// received.
        /// </summary>
        public EslVariant Variant;
        public int Width;        // in pixels
        public int Height;        // in pixels
        public EslStatus Status;         // current device status
        public DateTime LastPoll;           // Timestamp for last poll
        public DateTime LastInfo;           // Timestamp for last info message
        public DateTime LastImage;          // Timestamp for last image message
        public int? LQI;                // LQI of the last received packet
        public int? LQI_RX;             // LQI_RX of the last received packet
        /// <summary>
        /// Compared with the id in IMAGE_LOADED to confirm which image the label shows.
        /// </summary>
        public UInt16? ImageId;              // Id of last sent image, used to confirm IMAGE_LOADED
        public UInt16? BootCounter;          // Bootcounter
        /// <summary>
        /// Until this is true, the info-derived fields below may still hold defaults.
        /// </summary>
        public bool HasInfo;            // True when an info message has been received
        public UInt16? WhiteListedLanId;     // Id of the BaseStation we're associated with
        public string Version;            // Version of the firmware
        public string SubVersion;         // Version of the protocol
        public float? BatteryVoltage;       // Supply Voltage
        public BatteryLevels? BatteryStatus;        // Battery status
        public sbyte? Temperature;           // Measured Temperature in degrees C
        /// <summary>
        /// Set while associated; the id here and WhiteListedLanId describe the same station.
        /// </summary>
        public EslBaseStation BaseStation;          // The id and RSSI of the BaseStation we're associated with
    }
}
