namespace Mivanix.EslControl
{
    /// <summary>
    /// CRC calculations for the base station frames (Crc16: polynomial 0x8005, as Aes.CalcCRC16)
    /// and for the label white list (Ccitt: polynomial 0x1021). Both are MSB-first, unreflected.
    /// </summary>
    internal class CrcTool
    {
        internal enum CrcCodeTypes
        {
            Crc16,
            Ccitt,
        }

        private readonly ushort polynomial;

        internal CrcTool(CrcCodeTypes type)
        {
            polynomial = type == CrcCodeTypes.Ccitt ? (ushort)0x1021 : (ushort)0x8005;
        }

        /// <summary>
        /// CRC of the first length bytes of data, starting from seed.
        /// </summary>
        internal ulong ComputeCRC16(byte[] data, int length, ulong seed)
        {
            return Calculate(data, 0, length, (ushort)seed);
        }

        /// <summary>
        /// CRC of data from start; a length of 0 runs to the end of data.
        /// </summary>
        internal ushort CalcCRCITT(byte[] data, int start, int length, ushort seed)
        {
            return Calculate(data, start, length == 0 ? data.Length - start : length, seed);
        }

        private ushort Calculate(byte[] data, int start, int length, ushort crc)
        {
            for (int n = start; n < start + length; n++)
            {
                crc ^= (ushort)(data[n] << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ polynomial) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
