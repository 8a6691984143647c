using System.ComponentModel.DataAnnotations;

namespace Mivanix.EslControl
{
    // base station type record
    public enum EslBaseStationVariant
    {
        UNKNOWN = 0x00,
        Unknown = UNKNOWN,
        POE = 0x100,    // denotes a Power Over Ethernet version.
        /// <summary>
        /// The low byte is the ASCII letter reported by the station, so the 'M' station is 0x4D.
        /// </summary>
        EBS30 = ((int)'M'),
        /// <summary>
        /// The POE bit is ORed on top of the letter, so this is 'M' | 0x100 = 0x14D.
        /// </summary>
        EBS31 = ((int)'M') | 0x100,
        EBS40 = ((int)'U'),
        EBS41 = ((int)'U') | 0x100,
        TBS350 = ((int)'R'),
        TBS1000 = ((int)'S'),
        EBS50 = ((int)'G'),
        /// <summary>
        /// 0xff lies outside the letter range and marks a server, not a hardware station.
        /// </summary>
        Server = 0xff,
        /// <summary>
        /// Names the Base Stations tab uses (radio tuning for EBS30X, LAN id for EBS71). No
        /// station reports them and the library never sets them, so they have values of their own.
        /// </summary>
        EBS30X = 0x200,
        EBS71 = 0x201
    }
}
