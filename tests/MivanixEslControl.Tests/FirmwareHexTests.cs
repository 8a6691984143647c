/*
 * Writes small Intel-hex files to the temp folder and checks how IntellHexReader reads them. A
 * valid file yields the byte image, its start and top addresses, the version text and the variant
 * and width that follow from it. A bad file, or one that does not exist, yields the not-valid
 * status, a null Version and a non-empty Message.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    public class FirmwareHexTests
    {
        /// <summary>One Intel-hex record with its two's-complement checksum.</summary>
        static string Record(int type, int address, params byte[] data)
        {
            // The record header is the data length, the high and low bytes of the 16-bit address,
            // and the record type.
            byte[] head = { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            // The checksum is the two's complement of the byte sum, so all bytes of a line add to
            // 0 mod 256. For Record(1, 0) the sum is 1, which gives FF and the line ":00000001FF".
            byte sum = (byte)(-(head.Concat(data).Sum(b => b)) & 0xFF);
            return ":" + string.Concat(head.Concat(data).Select(b => b.ToString("X2"))) + sum.ToString("X2");
        }

        static string WriteTemp(params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), "esl-test-" + Guid.NewGuid().ToString("N") + ".hex");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void HexFileYieldsVersionVariantAndBytes()
        {
            Assert.Equal(":00000001FF", Record(1, 0));
            // The file holds an extended-address record of 0000, four data bytes at 0x800, the
            // version text at 0x890 and the end record.
            string path = WriteTemp(
                Record(4, 0, 0x00, 0x00),
                Record(0, 0x0800, 0xDE, 0xAD, 0xBE, 0xEF),
                Record(0, 0x0890, Encoding.ASCII.GetBytes("IBMV0065")),
                Record(1, 0));
            try
            {
                var hex = new IntellHexReader(path, 0);
                Assert.Equal(FirmwareUpdateState.FirmwareFileValid, hex.Status);
                Assert.Equal("IBMV0065", hex.Version);
                Assert.Equal(0x800u, hex.StartOffset);
                Assert.Equal(EslVariant.ET1100, hex.vInfo.Variant);
                Assert.Equal(1920, hex.vInfo.Width);
                // The bytes just before and after the data read 0xFF, so memory that no record
                // wrote is filled with 0xFF.
                Assert.Equal(new byte[] { 0xFF, 0xDE, 0xAD, 0xBE, 0xEF, 0xFF }, Enumerable.Range(0x7FF, 6).Select(i => hex.BinaryData[i]));
                Assert.Equal((byte)'6', hex[0x896]);
                // 0x898 is 0x890 plus the 8 version bytes, one past the last byte written.
                Assert.Equal(0x898u, hex.TopAddress);
                var copy = new byte[4];
                hex.CopyTo(copy, 0, 0x890, 4);
                Assert.Equal(Encoding.ASCII.GetBytes("IBMV"), copy);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void MissingMalformedOrVersionlessFileIsNotValid()
        {
            // The version must be four capitals starting with 'I'.
            string notI = WriteTemp(Record(0, 0x0890, Encoding.ASCII.GetBytes("ABMV0065")), Record(1, 0));
            string lower = WriteTemp(Record(0, 0x0890, Encoding.ASCII.GetBytes("IBMv0065")), Record(1, 0));
            // The Z in the type field is not a hex digit.
            string malformed = WriteTemp(":0408000ZDEADBEEF00", Record(1, 0));
            try
            {
                // The fourth path names a file that does not exist, and it must fail the same way
                // as the other three.
                foreach (string path in new[] { notI, lower, malformed, notI + ".absent" })
                {
                    var hex = new IntellHexReader(path, 0);
                    Assert.Equal(FirmwareUpdateState.FilewareFileNotValid, hex.Status);
                    Assert.Null(hex.Version);
                    Assert.False(string.IsNullOrEmpty(hex.Message));
                }
            }
            finally { File.Delete(notI); File.Delete(lower); File.Delete(malformed); }
        }
    }
}
