/*
 * Parses fixed-width hexadecimal fields from an Intel HEX line at a character offset and advances
 * the offset past them.
 */
using System;

namespace Mivanix.EslControl
{
    internal class HexRecord
    {
        private HexRecord()
        {
        }

        /// <summary>
        /// Example: for ":10..." with Offset 1 it parses "10" as 16 and leaves Offset at 3.
        /// GetUInt16 and GetUInt32 read 4 and 8 characters the same way, most significant digit
        /// first.
        /// </summary>
        public static byte GetByte(String s, ref int Offset)
        {
            byte b = byte.Parse(s.Substring(Offset, 2), System.Globalization.NumberStyles.HexNumber);
            Offset = Offset + 2;
            return b;
        }
        public static UInt16 GetUInt16(String s, ref int Offset)
        {
            UInt16 ui = UInt16.Parse(s.Substring(Offset, 4), System.Globalization.NumberStyles.HexNumber);
            Offset = Offset + 4;
            return ui;
        }
        public static UInt32 GetUInt32(String s, ref int Offset)
        {
            UInt32 ui = UInt32.Parse(s.Substring(Offset, 8), System.Globalization.NumberStyles.HexNumber);
            Offset = Offset + 8;
            return ui;
        }
    }
}
