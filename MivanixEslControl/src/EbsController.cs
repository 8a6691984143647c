using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The program's side of the base stations: adds and removes them through EslNetworkController
    /// and brings a station's row in DatabaseHelper.BaseStationTable up to date.
    /// </summary>
    public static class EbsController
    {
        /// <summary>
        /// Login port of the large-store station (TBS1000), which is driven over SSH.
        /// </summary>
        private const ushort LargeStorePort = 22;

        /// <summary>
        /// The text of each column of a station's row, read from the station. Every EBS_COLUMN has
        /// an entry, since the Base Stations tab makes one cell per entry at index (int)column.
        /// PAN and LAN id are 4 hex digits, as the tab reads them back.
        /// </summary>
        public static readonly Dictionary<EBS_COLUMN, Func<EslBaseStation, string>> ColumnProperty = new Dictionary<EBS_COLUMN, Func<EslBaseStation, string>>
        {
            { EBS_COLUMN.IP, ebs => ebs.IpAddress?.ToString() },
            { EBS_COLUMN.PORT, ebs => ebs.Port.ToString() },
            { EBS_COLUMN.MAC, ebs => ebs.MAC?.ToHex48String() },
            { EBS_COLUMN.MODEL, ebs => ebs.VariantAsText },
            { EBS_COLUMN.NAME, ebs => ebs.Name },
            { EBS_COLUMN.LAN_ID, ebs => ebs.LanId?.ToString("X4") },
            { EBS_COLUMN.PAN_ID, ebs => ebs.PanId?.ToString("X4") },
            { EBS_COLUMN.CHANNEL, ebs => ebs.Channel?.ToString() },
            { EBS_COLUMN.VERSION, ebs => ebs.Version },
            { EBS_COLUMN.CONNECTED, ebs => ConnectedText(ebs.Connected) },
            { EBS_COLUMN.ESLS, ebs => ebs.Count.ToString() },
            { EBS_COLUMN.ROAMING, ebs => Config.RoamingEnabled && ebs.LanId.GetValueOrDefault() != 0 ? "On" : "Off" },
        };

        private static string ConnectedText(bool connected) => connected ? "Connected" : "Disconnected";

        /// <summary>
        /// Adds and starts a station at ip:port (port 0 means the station's default).
        /// </summary>
        public static EslBaseStation AddBaseStation(IPAddress ip, ushort port, EslBaseStationVariant variant)
        {
            return EslNetworkController.AddBaseStation(ip, null, port, variant);
        }

        /// <summary>
        /// Adds the large-store station (TBS1000). It has no address to type in: the server runs on
        /// the station itself, so it is reached over SSH on this machine.
        /// </summary>
        public static EslBaseStation AddLargeStoreBaseStation()
        {
            return AddBaseStation(IPAddress.Loopback, LargeStorePort, EslBaseStationVariant.TBS1000);
        }

        /// <summary>
        /// Stops a station and takes it and its labels out of the lists.
        /// </summary>
        public static void RemoveBaseStation(EslBaseStation ebs)
        {
            EslNetworkController.RemoveBaseStation(ebs);
        }

        /// <summary>
        /// Fills the station's row anew from the station; connected is what its status column
        /// shows (a station that was just sent a reset still answers for a moment, but goes down).
        /// A station has no row until its MAC is known.
        /// </summary>
        public static void UpdateStatus(EslBaseStation ebs, bool connected)
        {
            try
            {
                DataRow row = DatabaseHelper.ReadBaseStationRow(ebs);
                if (row == null) return;
                foreach (var column in ColumnProperty)
                    row[column.Key.ToString()] = (column.Key == EBS_COLUMN.CONNECTED ? ConnectedText(connected) : column.Value(ebs)) ?? "";
            }
            catch (Exception e)
            {
                EslNetworkController.LogException(ebs, "UpdateStatus: " + e.Message);
            }
        }
    }
}
