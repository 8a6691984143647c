using System;
using System.Data;
using System.Runtime.Serialization;

using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// One base station as the REST service and DiscoverBox show it. PANID and LANID are four hex
    /// digits and MAC is in the base station list's dotted form, as the Base Stations tab shows
    /// and reads them. The member names are also the property names that EBS/{mac}/{property}
    /// reads; case and underscores do not matter there.
    /// </summary>
    [DataContract]
    public class EbsInfo
    {
        [DataMember] public string MAC { get; set; }
        [DataMember] public string IP { get; set; }
        [DataMember] public int PORT { get; set; }
        [DataMember] public string MODEL { get; set; }
        [DataMember] public string LOCAL_NAME { get; set; }
        [DataMember] public int CHANNEL { get; set; }
        [DataMember] public string PANID { get; set; }
        [DataMember] public string LANID { get; set; }
        [DataMember] public string VERSION { get; set; }
        [DataMember] public bool CONNECTED { get; set; }
        [DataMember] public int ESLS { get; set; }

        public EbsInfo()
        {
        }

        /// <summary>
        /// A station the program drives.
        /// </summary>
        public EbsInfo(EslBaseStation ebs)
        {
            MAC = ebs.MAC?.ToHex48String();
            IP = ebs.IpAddress?.ToString();
            PORT = ebs.Port;
            MODEL = ebs.Variant.ToString();
            LOCAL_NAME = ebs.Name;
            CHANNEL = ebs.Channel ?? 0;
            PANID = ebs.PanId.HasValue ? string.Format("{0:X04}", ebs.PanId) : null;
            LANID = ebs.LanId.HasValue ? string.Format("{0:X04}", ebs.LanId) : null;
            VERSION = ebs.Version;
            CONNECTED = ebs.Connected;
            ESLS = ebs.Count;
        }

        /// <summary>
        /// A station that answered a discovery.
        /// </summary>
        public EbsInfo(EBSfinder.EBSboardInfo board)
        {
            MAC = board.Mac?.ToHex48String();
            IP = board.IpAddr?.ToString();
            PORT = board.Port;
            MODEL = board.Variant.ToString();
            LOCAL_NAME = board.Name;
            CHANNEL = board.Channel;
            PANID = string.Format("{0:X04}", board.PanID);
            LANID = string.Format("{0:X04}", board.LanID);
            VERSION = board.Version;
        }

        /// <summary>
        /// A row of the base-station table, whose columns are named after EBS_COLUMN. Missing
        /// columns and empty cells leave their member at its default.
        /// </summary>
        public EbsInfo(DataRow row)
        {
            MAC = Cell(row, "MAC");
            IP = Cell(row, "IP");
            PORT = int.TryParse(Cell(row, "PORT"), out int port) ? port : 0;
            MODEL = Cell(row, "MODEL");
            LOCAL_NAME = Cell(row, "NAME");
            CHANNEL = int.TryParse(Cell(row, "CHANNEL"), out int channel) ? channel : 0;
            PANID = Cell(row, "PAN_ID");
            LANID = Cell(row, "LAN_ID");
            VERSION = Cell(row, "VERSION");
            CONNECTED = string.Equals(Cell(row, "CONNECTED"), "Connected", StringComparison.OrdinalIgnoreCase) || string.Equals(Cell(row, "CONNECTED"), bool.TrueString, StringComparison.OrdinalIgnoreCase);
            ESLS = int.TryParse(Cell(row, "ESLS"), out int esls) ? esls : 0;
        }

        private static string Cell(DataRow row, string column)
        {
            if (!row.Table.Columns.Contains(column) || Convert.IsDBNull(row[column]))
                return null;
            return row[column].ToString();
        }
    }
}
