/*
 * Holds the opcode values of BOOTP and TFTP packets and a set of result codes for the boot,
 * transfer and firmware update steps.
 */
using System.IO.Ports;
using System.Net.NetworkInformation;

namespace Mivanix.EslControl
{
    #region struct

    #region Bootp
    #region BootpPacket

    internal enum Bootp_Commands
    {
        /// <summary>
        /// These are the op field values of a BOOTP packet: 1 for a request, 2 for a reply.
        /// </summary>
        BOOTP_REQUEST = 1,
        BOOTP_REPLY = 2,
    }
    #endregion BootpPacket
    #endregion Bootp

    #region Tftp
    #region TftpPacket
    internal enum TFTP_Commands
    {
        /// <summary>
        /// The TFTP opcodes follow the standard order: implicit numbering gives WRQ 2, DATA 3, ACK
        /// 4 and ERROR 5.
        /// </summary>
        TFTP_RRQ = 1,
        TFTP_WRQ,  /* tftpboot -p -l <filename> WRQ*/
        TFTP_DATA,
        TFTP_ACK,
        TFTP_ERROR,
    }
    #endregion TftpPacket
    #endregion Tftp

    internal enum Error_Code
    {
        ERROR_NONE,
        ERROR_FILE,
        ERROR_BOOTPD,	/* BOOTPD Error */
        ERROR_TFTPD,	/* TFTPD Error */
        ERROR_NO_RESPONSE,
        ERROR_MPACKET,
        ERROR_ABORT,	/* Abort Firmware update */

    }
    #endregion struct
}
