namespace Mivanix.EslControl
{
    internal enum CmdType
    {
        /// <summary>
        /// Command type values are ASCII letters, so 'B' sends 0x42 on the wire.
        /// </summary>
        BS = (int)'B',
        ESL = (int)'E',
        PING = (int)'P',
    }

    internal enum Udp_Ports
    {
        BOOTP_SERVER_PORT = 67,
        BOOTP_CLIENT_PORT = 68,
        TFTP_PORT = 69,      // WELL KNOWN TFTP PORT
        /// <summary>
        /// This is not a standard port; the TFTP data transfer runs here instead of on port 69.
        /// </summary>
        TFTP_DATA_PORT = 13633,
        MPACKET_PORT = 9,
    }

    internal enum MPACKET
    {
        MARKER = 0xAA,
        /// <summary>
        /// The six header bytes fill the 30-byte packet together with MAC_REP copies of the 6-byte
        /// MAC: 6 + 4*6 = 30.
        /// </summary>
        HEADER_LEN = 6, // = A::B::AA::00::A::B
        MAC_REP = 4,  // repeat MAC address
        MAC_LEN = 6,    // MAC_Address Length
        LEN = 30,
    }

    public enum BsCmdId
    {
        BOOT_EVENT = 0,
        RS232_SETUP = 1,
        RESET = 2,

        VERSION = 3,
        RF_CHANNEL = 4,
        PAN_ID = 5,
        LOCAL_NAME = 6,
        MAC_ADDRESS = 7,
        PURGE = 8,
        ENERGY_SCAN = 9,
        SOFTWARE_DATA = 10,
        SOFTWARE_EXECUTE = 11,
        ACTIVATE = 12,
        RF_TEST = 13,
        MEMORY_STATS = 14,
        MIN_MAX_ESL_COUNT = 15,
        ACKNOWLEDGED = 16,
        BUFFER_ERROR = 17,      //info of buffer errors
        UNKNOWN_ERROR = 18,     //info of unknown errors
        FORMATTING_ERROR = 19,  //info of formatting errors
        /// <summary>
        /// Jumps from 19 to 32; the codes in between are not defined here.
        /// </summary>
        REPORT_ALL_ESLS = 32,

        //Setting extensions
        LAN_ID = 33,
        /// <summary>
        /// This is sent through the setting path rather than as a standalone command.
        /// </summary>
        ENABLE_ENCRYPTION = 34, // executed as a setting command
        DYNAMIC_POLL_INT_CMD = 35,
        PING = 36,
        SELECT_RADIO_CMD = 37,
    }
}
