using System;
using System.Collections.Generic;
using System.Linq;
using Mivanix.EslControl;
using SkiaSharp;
using Xunit;

namespace MivanixEslControl.Tests
{
    public class LabelImageTests
    {
        const int W = 64, H = 24;

        /// <summary>Black block on the left, scattered dots on the right, white between.</summary>
        static bool Ink(int x, int y) => x < 16 || (x >= 32 && (x * x + 3 * y) % 7 == 0);

        static byte[] DecodeRle(IEnumerable<byte> rle)
        {
            var input = rle.ToArray();
            var output = new List<byte>();
            for (int i = 0; i < input.Length;)
            {
                int c = input[i++], n = (c & 0x7F) + 1;
                if (c < 0x80) { output.AddRange(input.Skip(i).Take(n)); i += n; }
                else output.AddRange(Enumerable.Repeat(input[i++], n));
            }
            return output.ToArray();
        }

        [Fact]
        public void Ee290LabelGetsTheImageTurnedPackedAndRunLengthEncoded()
        {
            var bitmap = new SKBitmap(W, H);
            bitmap.Pixels = Enumerable.Range(0, W * H).Select(i => Ink(i % W, i / W) ? SKColors.Black : SKColors.White).ToArray();
            var img = new EslImage { ImgBitmap = bitmap, ImageFormat = EslImageFormat.MONO_RLE, CompactImage = true, ImageId = 3 };
            var label = new RfEslLabel(new MAC_Address(0x3889DC0001600001)); // variant byte 0x16 = EE290, 296 x 128

            label.GenerateImageData(img);

            var packets = img.ImagePacketList.OrderBy(p => p.Key).Select(p => p.Value.Data).ToList();
            Assert.True(packets.Count > 1);
            for (int seq = 0; seq < packets.Count; seq++)
                Assert.Equal(new byte[] { 3, (byte)(seq >> 8), (byte)seq }, packets[seq].Take(3));
            // Header: x, y, width, height (big-endian), format. EE290 stores columns, so the image
            // arrives turned: 24 wide, 64 high.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, H, 0, W, (byte)EslImageFormat.MONO_RLE }, packets[0].Skip(3).Take(9));
            byte[] bits = DecodeRle(packets[0].Skip(12).Concat(packets.Skip(1).SelectMany(p => p.Skip(3))));

            // Turned row r, column c shows source pixel (W - 1 - r, c); bit 1 = ink, MSB first.
            const int stride = (H + 7) / 8;
            Assert.Equal(stride * W, bits.Length);
            for (int r = 0; r < W; r++)
                for (int c = 0; c < H; c++)
                    Assert.True(Ink(W - 1 - r, c) == ((bits[r * stride + c / 8] & (0x80 >> (c % 8))) != 0), $"row {r} column {c}");
        }
    }
}
