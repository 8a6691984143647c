/*
 * Reads and writes big-endian integers, 8-byte MAC addresses, raw byte arrays and zero-terminated
 * strings in a byte array. Each call moves a caller-held ref offset past the bytes it used, so
 * successive calls walk a packet field by field.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
namespace Mivanix.EslControl {
using System;
using System.Net.Sockets;
using Timer = System.Timers.Timer;
using System.Collections.Generic;

static class BinArray {
    public static byte ReadByte(byte[] b, ref int Offset) {
        return b[Offset++];
    }

    public static UInt16 ReadUInt16(byte[] b, ref int Offset) {
        // The high byte comes first because C# evaluates operands left to right, so the first
        // Offset++ reads it; bytes 0x12, 0x34 give 0x1234.
        return (UInt16)((b[Offset++]<<8)|b[Offset++]);
    }

    public static UInt32 ReadUInt32(byte[] b, ref int Offset) {
        // Two 16-bit reads with the high half first, so the value is big-endian across all four
        // bytes.
        return (((UInt32)ReadUInt16 (b, ref Offset))<<16)+ReadUInt16 (b, ref Offset);
    }

    public static UInt64 ReadUInt64(byte[] b, ref int Offset) {
        return (((UInt64)ReadUInt32(b, ref Offset))<<32)+ReadUInt32 (b, ref Offset);
    }

    public static MAC_Address ReadMAC(byte[] ba, ref int Offset) {
		MAC_Address mac = new MAC_Address(ba, Offset);
		Offset += 8;
		return mac;
    }

	public static void ReadArray(byte[] ba, byte[] data, ref int Offset) {
		// Reads exactly data.Length bytes; running past the end of ba throws
		// IndexOutOfRangeException.
		for (int i = 0; i < data.Length; i++)
			data[i] = ba[Offset + i];
		Offset += data.Length;
    }

	public static void WriteByte(byte [] ba, byte b, ref int Offset)
		{
		ba[Offset++] = b;
		}

	public static void WriteUInt16(byte [] ba, UInt16 ui, ref int Offset)
		{
		WriteByte(ba, (byte)(ui >> 8), ref Offset);
		WriteByte(ba, (byte)ui, ref Offset);
		}

	public static void WriteUInt32(byte [] ba, UInt32 ui, ref int Offset)
		{
		WriteUInt16(ba, (UInt16)(ui >> 16), ref Offset);
		WriteUInt16(ba, (UInt16)ui, ref Offset);
		}

	public static void WriteUInt64(byte [] ba, UInt64 ui, ref int Offset)
		{
		WriteUInt32(ba, (UInt32)(ui >> 32), ref Offset);
		WriteUInt32(ba, (UInt32)ui, ref Offset);
		}

	public static void WriteMAC(byte [] ba, MAC_Address m, ref int Offset)
		{
		m.CopyTo(ba, Offset);
		Offset += 8;
		}

	public static void WriteArray(byte [] ba, byte [] data, ref int Offset)
		{
		data.CopyTo(ba, Offset);
		Offset += data.Length;
		}

	public static void WriteString(byte [] ba, string str, ref int Offset)
		{
		int i;
		for (i = 0; i < str.Length; i++)
			ba[i + Offset] = (byte) str[i];
		ba[i + Offset] = 0;
		// Writing "AB" at offset 3 fills bytes 3 to 5, and the offset becomes 6.
		Offset += str.Length + 1;    // Including null terminator
		}


}
}
