/*
 * Label commands. The packet inserts the label's 8-byte MAC between the three-byte header and the
 * data, and the length byte counts MAC plus data. The parsing constructor splits a received packet
 * into MAC and data, and the other constructors build outgoing commands. ToByteArray and Length
 * produce and size the same layout with a trailing CRC16.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Mivanix.EslControl
{

    internal class EslCmd : Cmd
    {
        internal new EslCmdId CmdId
        {
            get { return (EslCmdId)base.CmdId; }
            set { base.CmdId = (int)value; }
        }

        /// <summary>
        /// Size limit that starts at 101 bytes and is lowered by 2 for encrypted commands.
        /// </summary>
        internal int MaxPacketSize = 101;

        internal EslCmd(bool encrypted)
        {
            Type = CmdType.ESL;
            if (encrypted) MaxPacketSize -= 2;
        }
        internal EslCmd(byte[] packet)
        {
            const int MAC_LENGTH = 8;

            if (packet == null) throw new ArgumentNullException(nameof(packet));
            // The length byte must cover at least the MAC and fit within the buffer. A length byte
            // of 8 yields an empty Data array; 11 yields three data bytes starting at offset 11.
            if (packet.Length < HEADER_LENGTH + MAC_LENGTH || packet[2] < MAC_LENGTH || packet.Length < HEADER_LENGTH + packet[2])
                throw new ArgumentException("packet does not contain valid length");

            byte[] data = new byte[packet[2] - MAC_LENGTH];
            for (int i = 0; i < data.Length; ++i)
                data[i] = packet[HEADER_LENGTH + MAC_LENGTH + i];
            _mac = new MAC_Address(packet, HEADER_LENGTH);
            Type = CmdType.ESL;
            CmdId = (EslCmdId)packet[1];
            Data = data;
        }

        internal EslCmd(MAC_Address mac, EslCmdId cmd)
        {
            Type = CmdType.ESL;
            _mac = mac;
            CmdId = cmd;
        }
        internal EslCmd(MAC_Address mac, EslCmdId cmd, byte[] data)
        {
            Type = CmdType.ESL;
            _mac = mac;
            CmdId = cmd;
            Data = data;
        }

        MAC_Address _mac;
        internal ulong mac
        {
            // Reads through _mac, so a MAC must have been assigned first; the setter builds a new
            // MAC_Address from the 64-bit value.
            get { return _mac.Int64; }
            set { _mac = new MAC_Address(value); }
        }

        internal override byte[] ToByteArray()
        {
            const int MAC_LENGTH = 8;
            CrcTool crcTool = new CrcTool(CrcTool.CrcCodeTypes.Crc16);
            // Null Data counts as empty. Example: 3 data bytes give a length byte of 11 and a
            // 16-byte packet (3 header, 8 MAC, 3 data, 2 CRC).
            TxPacket = new byte[((Data != null) ? Data.Length : 0) + HEADER_LENGTH + MAC_LENGTH + 2];
            TxPacket[0] = (byte)Type;
            TxPacket[1] = (byte)CmdId;
            TxPacket[2] = (byte)(((Data != null) ? Data.Length : 0) + MAC_LENGTH);
            // _mac must have been set by a constructor or the mac property before this call.
            _mac.CopyTo(TxPacket, HEADER_LENGTH);
            if (Data != null) Array.Copy(Data, 0, TxPacket, HEADER_LENGTH + MAC_LENGTH, Data.Length);
            // The CRC16 covers header, MAC and data and is stored low byte first, as in Cmd.
            ulong crc16 = (crcTool.ComputeCRC16(TxPacket, TxPacket.Length - 2, 0)) & 0x0000ffff;
            TxPacket[TxPacket.Length - 2] = (byte)(crc16 & 0xff);
            TxPacket[TxPacket.Length - 1] = (byte)(crc16 >> 8);
            return TxPacket;
        }

        internal override int Length()
        {
            const int MAC_LENGTH = 8;
            return ((Data != null) ? Data.Length : 0) + HEADER_LENGTH + MAC_LENGTH + 2;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Cmd {0} {1}, MAC: ", Type, CmdId);
            if (_mac != null) sb.AppendFormat("{0}", _mac.ToString());
            else sb.AppendFormat("<null>");
            sb.AppendFormat(" Data: ");
            if (Data != null)
                foreach (byte b in Data) sb.AppendFormat("{0:x2}", b);
            return sb.ToString();
        }
    }
}
