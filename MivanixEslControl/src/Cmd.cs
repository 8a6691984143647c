/*
 * Builds and parses the base command packet: a type byte, a command id byte, a one-byte data
 * length, the data, and a two-byte CRC16. Create picks EslCmd or BaseStationCmd from the first
 * byte of a received packet. The parsing constructor reads the header and data. ToByteArray builds
 * the outgoing packet, appends the CRC and keeps the result in TxPacket, and Length returns that
 * same size.
 */
using System;
using System.Text;

namespace Mivanix.EslControl
{

    internal class Cmd
    {
        internal const int MAX_PACKET_SIZE = 102;
        internal const int HEADER_LENGTH = 3;

        internal CmdType Type;
        internal int CmdId;
        internal byte[] Data;

        internal byte[] TxPacket;

        internal static Cmd Create(byte[] packet)
        {
            // Packets whose first byte is 0x45 are parsed as label commands; any other first byte
            // goes to the base-station parser.
            if (packet[0] == 0x45) return new EslCmd(packet);
            return new BaseStationCmd(packet);
        }

        internal Cmd() { }
        internal Cmd(CmdType Id, int Cmd, byte[] data)
        {
            Type = Id;
            CmdId = Cmd;
            Data = data;
        }
        internal Cmd(byte[] cmd)
        {
            if (cmd == null) throw new ArgumentNullException(nameof(cmd));
            // Rejects buffers shorter than the header or than the length byte claims. For example,
            // {t, id, 3, a, b} fails because 5 < 3 + 3. Trailing bytes beyond the data, such as a
            // CRC, are not read.
            if (cmd.Length < HEADER_LENGTH || cmd.Length < HEADER_LENGTH + cmd[2])
                throw new ArgumentException("cmd does not contain valid length");
            Type = (CmdType)cmd[0];
            CmdId = cmd[1];
            Data = new byte[cmd[2]];
            Array.Copy(cmd, HEADER_LENGTH, Data, 0, Data.Length);
        }

        internal virtual byte[] ToByteArray()
        {
            CrcTool crcTool = new CrcTool(CrcTool.CrcCodeTypes.Crc16);
            // Size is header plus data plus two CRC bytes, the same formula Length uses. The
            // length field is a single byte.
            TxPacket = new byte[Data.Length + HEADER_LENGTH + 2];
            TxPacket[0] = (byte)Type;
            TxPacket[1] = (byte)CmdId;
            TxPacket[2] = (byte)Data.Length;
            Array.Copy(Data, 0, TxPacket, HEADER_LENGTH, Data.Length);
            // The CRC covers every byte except the two trailing CRC slots and is stored low byte
            // first.
            ulong crc16 = (crcTool.ComputeCRC16(TxPacket, TxPacket.Length - 2, 0)) & 0x0000ffff;
            TxPacket[TxPacket.Length - 2] = (byte)(crc16 & 0xff);
            TxPacket[TxPacket.Length - 1] = (byte)(crc16 >> 8);
            return TxPacket;
        }

        internal virtual int Length()
        {
            return Data.Length + HEADER_LENGTH + 2;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Data != null && Data.Length > 0)
            {
                sb.AppendFormat("Cmd {0}, Data: ", (BsCmdId)CmdId);
                foreach (byte b in Data) sb.AppendFormat("{0:x2}", b);
            }
            else sb.AppendFormat("Cmd {0}", (BsCmdId)CmdId);
            return sb.ToString();
        }
    }
}
