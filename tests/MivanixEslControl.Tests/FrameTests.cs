/*
 * Checks the byte layout that EslCmd.ToByteArray gives a label command, and pins the results of
 * the two CrcTool routines.
 */
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    public class FrameTests
    {
        [Fact]
        public void LabelCommandFrameCarriesMacLengthAndCrc()
        {
            var cmd = new EslCmd(new MAC_Address(0x3889DC0001600001), EslCmdId.LED_CONTROL_CMD, new byte[] { 0x21, 0x05 });
            byte[] frame = cmd.ToByteArray();

            // After the two leading bytes and 10 come the eight MAC bytes, most significant first,
            // and then the two payload bytes.
            Assert.Equal(new byte[] { 0x45, 0x0B, 10, 0x38, 0x89, 0xDC, 0x00, 0x01, 0x60, 0x00, 0x01, 0x21, 0x05 }, System.Linq.Enumerable.Take(frame, 13));
            // The CRC covers every byte but the last two, and it is stored low byte first.
            ulong crc = new CrcTool(CrcTool.CrcCodeTypes.Crc16).ComputeCRC16(frame, frame.Length - 2, 0);
            Assert.Equal((byte)crc, frame[13]);
            Assert.Equal((byte)(crc >> 8), frame[14]);
        }

        [Fact]
        public void Crc16MatchesTheStandardCheckValue()
        {
            byte[] check = System.Text.Encoding.ASCII.GetBytes("123456789");
            // Both routines are checked against fixed results for the ASCII text 123456789.
            Assert.Equal(0xFEE8UL, new CrcTool(CrcTool.CrcCodeTypes.Crc16).ComputeCRC16(check, check.Length, 0));
            Assert.Equal(0x31C3, new CrcTool(CrcTool.CrcCodeTypes.Ccitt).CalcCRCITT(check, 0, 0, 0));
        }
    }
}
