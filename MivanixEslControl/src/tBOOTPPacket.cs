/*
 * Holds the fields of a BOOTP message and converts them to and from a datagram buffer. The
 * constructor sizes the byte-array fields, Deserialize fills every field from a received buffer,
 * and Serialize writes them back in the same order. Callers change individual public fields
 * between the two calls, so the reply reuses the request's values for everything left untouched.
 */
using System.IO.Ports;
using System.Net.Sockets;

namespace Mivanix.EslControl {
    /// <summary>BOOTP Packet</summary>
    internal class tBOOTPPacket {
        /// <summary>
        /// With these sizes the byte arrays take 4+4+4+4+16+64+128+64 = 288 bytes. The 12 bytes of
        /// scalar fields before them bring the layout to 300 bytes.
        /// </summary>
        public tBOOTPPacket() {
            this.ulCIAddr = new byte[4];
            this.uiYIAddr = new byte[4];
            this.uiSIAddr = new byte[4];
            this.ulGIAddr = new byte[4];
            this.pucCHAddr = new byte[16];
            this.pcSName = new byte[64];
            this.pucFile = new byte[128];
            this.pucVend = new byte[64];
        }

        /// <summary>Deserialize a datagram into packet structure</summary>
        /// <param name="data">Datagram received</param>
        public void Deserialize(byte[] data) {
            // Cursor that each BinArray call advances past the field it reads. Fields therefore
            // sit at consecutive offsets with no gaps.
            int index = 0;

            this.ucOp = BinArray.ReadByte(data, ref index);
            this.ucHType = BinArray.ReadByte(data, ref index);
            this.ucHLen = BinArray.ReadByte(data, ref index);
            this.ucHops = BinArray.ReadByte(data, ref index);
            this.ulXID = BinArray.ReadUInt32(data, ref index);
            this.usSecs = BinArray.ReadUInt16(data, ref index);
            this.usFlags = BinArray.ReadUInt16(data, ref index);
            // The arrays are filled in place, so their current lengths set how many bytes are
            // consumed and where every later field starts.
            BinArray.ReadArray(data, this.ulCIAddr, ref index);
            BinArray.ReadArray(data, this.uiYIAddr, ref index);
            BinArray.ReadArray(data, this.uiSIAddr, ref index);
            BinArray.ReadArray(data, this.ulGIAddr, ref index);
            BinArray.ReadArray(data, this.pucCHAddr, ref index);
            BinArray.ReadArray(data, this.pcSName, ref index);
            BinArray.ReadArray(data, this.pucFile, ref index);
            BinArray.ReadArray(data, this.pucVend, ref index);
        }

        /// <summary>Serialize a datagram from packet structure</summary>
        /// <param name="data">Datagram to fill</param>
        public void Serialize(byte[] data) {
            // Writes fields in exactly the order Deserialize reads them. A packet that is read and
            // then serialized keeps each field at the same offset.
            int index = 0;

            BinArray.WriteByte(data, this.ucOp, ref index);
            BinArray.WriteByte(data, this.ucHType, ref index);
            BinArray.WriteByte(data, this.ucHLen, ref index);
            BinArray.WriteByte(data, this.ucHops, ref index);
            BinArray.WriteUInt32(data, this.ulXID, ref index);
            BinArray.WriteUInt16(data, this.usSecs, ref index);
            BinArray.WriteUInt16(data, this.usFlags, ref index);
            BinArray.WriteArray(data, this.ulCIAddr, ref index);
            BinArray.WriteArray(data, this.uiYIAddr, ref index);
            BinArray.WriteArray(data, this.uiSIAddr, ref index);
            BinArray.WriteArray(data, this.ulGIAddr, ref index);
            BinArray.WriteArray(data, this.pucCHAddr, ref index);
            BinArray.WriteArray(data, this.pcSName, ref index);
            BinArray.WriteArray(data, this.pucFile, ref index);
            BinArray.WriteArray(data, this.pucVend, ref index);
        }

        /// <summary>
        /// Public fields are set directly by callers. Byte arrays can be replaced with arrays of a
        /// different length, which shifts every field written after them.
        /// </summary>
        public byte ucOp;
        public byte ucHType;
        public byte ucHLen;
        public byte ucHops;
        public uint ulXID;
        public ushort usSecs;
        public ushort usFlags;
        public byte[] ulCIAddr;
        public byte[] uiYIAddr;
        public byte[] uiSIAddr;
        public byte[] ulGIAddr;
        public byte[] pucCHAddr;
        public byte[] pcSName;
        public byte[] pucFile;
        public byte[] pucVend;
    }
}
