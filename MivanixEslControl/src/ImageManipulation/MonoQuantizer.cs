using SkiaSharp;
using System;
using System.Collections.Generic;

namespace ImageManipulation
{
    /// <summary>
    /// A bitmap reduced to one bit per pixel. Rows are packed most significant bit first and each
    /// row starts on a new byte, so a row takes (width + 7) / 8 bytes and the unused low bits of the
    /// last byte are 0. A 1 bit is ink (black, or the colour of a colour plane) and a 0 bit is paper
    /// (white).
    /// </summary>
    public sealed class MonoBitmap : IDisposable
    {
        internal MonoBitmap(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; private set; }

        /// <summary>
        /// Only drops the reference to the buffer; an array already taken from Bytes stays valid.
        /// </summary>
        public void Dispose()
        {
            Bytes = null;
        }
    }

    /// <summary>
    /// Turns label images into 1-bit planes and compresses them for transfer.
    /// </summary>
    public static class MonoQuantizer
    {
        /// <summary>
        /// Pixels darker than this (luma 0..255, after blending over white) become ink.
        /// </summary>
        const int InkThreshold = 128;

        /// <summary>
        /// Thresholds the bitmap to one bit per pixel: 1 = ink (dark), 0 = paper (light). Rows
        /// are (width + 7) / 8 bytes, MSB first, padded with 0 bits. Transparent pixels count as
        /// white.
        /// </summary>
        public static MonoBitmap BitmapTo1Bpp(SKBitmap bitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            int width = bitmap.Width;
            int height = bitmap.Height;
            int stride = (width + 7) / 8;
            byte[] bytes = new byte[stride * height];
            SKColor[] pixels = ReadPixels(bitmap);
            for (int y = 0; y < height; y++)
            {
                int row = y * width;
                int line = y * stride;
                for (int x = 0; x < width; x++)
                {
                    SKColor c = OverWhite(pixels[row + x]);
                    int luma = (299 * c.Red + 587 * c.Green + 114 * c.Blue) / 1000;
                    if (luma < InkThreshold)
                        bytes[line + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                }
            }
            return new MonoBitmap(bytes);
        }

        /// <summary>
        /// Run-length encodes a 1-bpp buffer as laid out by BitmapTo1Bpp. The output is a series
        /// of records, each starting with a control byte c, with n = (c &amp; 0x7F) + 1 (1..128):
        /// if c &lt; 0x80, the next n bytes are copied as they are; if c &gt;= 0x80, the next
        /// single byte is repeated n times. Decoding ends with the input and yields
        /// ((w + 7) / 8) * h bytes. With compact false every row is encoded on its own, so no
        /// record spans two rows; with compact true records run across rows, which is smaller.
        /// Both decode the same way.
        /// </summary>
        public static byte[] Compress(byte[] bits, int w, int h, bool compact)
        {
            if (bits == null)
                throw new ArgumentNullException(nameof(bits));
            if (w <= 0 || h <= 0)
                throw new ArgumentException("Compress: width and height must be positive");
            int stride = (w + 7) / 8;
            int length = stride * h;
            if (bits.Length < length)
                throw new ArgumentException("Compress: buffer is smaller than width × height");

            var output = new List<byte>(length / 4 + 16);
            if (compact)
            {
                EncodeSegment(bits, 0, length, output);
            }
            else
            {
                for (int y = 0; y < h; y++)
                    EncodeSegment(bits, y * stride, y * stride + stride, output);
            }
            return output.ToArray();
        }

        /// <summary>
        /// Splits a bitmap into planes for a label palette. colors[0] is the paper colour and
        /// colors[1] the ink; any further entries are extra ink colours (red, yellow...). Each
        /// pixel takes the nearest palette colour (RGB distance, after blending over white; the
        /// first entry wins a tie). The result has one entry per palette colour, each a bitmap of
        /// the source size drawn black on white:
        /// [0] is the black/white plane, black where the nearest colour is colors[1];
        /// [1] is always null, because that colour is already plane 0;
        /// [2..] is black where the nearest colour is colors[i], or null if no pixel is.
        /// The planes never overlap, so each pixel is inked in at most one of them.
        /// </summary>
        public static List<SKBitmap> BitmapToMonoChrome(SKBitmap bitmap, List<SKColor> colors)
        {
            if (bitmap == null)
                throw new ArgumentNullException(nameof(bitmap));
            if (colors == null || colors.Count < 2)
                throw new ArgumentException("BitmapToMonoChrome: at least a paper and an ink colour are needed");
            int width = bitmap.Width;
            int height = bitmap.Height;
            SKColor[] pixels = ReadPixels(bitmap);

            // Palette index of every pixel.
            byte[] index = new byte[pixels.Length];
            int[] used = new int[colors.Count];
            for (int i = 0; i < pixels.Length; i++)
            {
                SKColor c = OverWhite(pixels[i]);
                int best = 0;
                int bestDistance = int.MaxValue;
                for (int k = 0; k < colors.Count; k++)
                {
                    int dr = c.Red - colors[k].Red;
                    int dg = c.Green - colors[k].Green;
                    int db = c.Blue - colors[k].Blue;
                    int distance = dr * dr + dg * dg + db * db;
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = k;
                    }
                }
                index[i] = (byte)best;
                used[best]++;
            }

            var planes = new List<SKBitmap>(colors.Count);
            planes.Add(MakePlane(index, 1, width, height));
            planes.Add(null);
            for (int k = 2; k < colors.Count; k++)
                planes.Add(used[k] != 0 ? MakePlane(index, k, width, height) : null);
            return planes;
        }

        /// <summary>
        /// Black where the palette index equals colorIndex, white elsewhere.
        /// </summary>
        static SKBitmap MakePlane(byte[] index, int colorIndex, int width, int height)
        {
            var plane = new SKColor[index.Length];
            for (int i = 0; i < index.Length; i++)
                plane[i] = index[i] == colorIndex ? SKColors.Black : SKColors.White;
            var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Opaque));
            bitmap.Pixels = plane;
            return bitmap;
        }

        /// <summary>
        /// Unpremultiplied colours, row by row.
        /// </summary>
        static SKColor[] ReadPixels(SKBitmap bitmap)
        {
            SKColor[] pixels = bitmap.Pixels;
            if (pixels != null && pixels.Length == bitmap.Width * bitmap.Height)
                return pixels;
            // Fallback for colour types that cannot be read in bulk.
            pixels = new SKColor[bitmap.Width * bitmap.Height];
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                    pixels[y * bitmap.Width + x] = bitmap.GetPixel(x, y);
            }
            return pixels;
        }

        static SKColor OverWhite(SKColor c)
        {
            if (c.Alpha == 255)
                return c;
            int a = c.Alpha;
            int white = 255 * (255 - a);
            return new SKColor(
                (byte)((c.Red * a + white) / 255),
                (byte)((c.Green * a + white) / 255),
                (byte)((c.Blue * a + white) / 255));
        }

        /// <summary>
        /// Runs of 3 or more equal bytes become repeat records; everything else goes into literal
        /// records.
        /// </summary>
        static void EncodeSegment(byte[] src, int start, int end, List<byte> output)
        {
            int literal = start;
            int i = start;
            while (i < end)
            {
                int run = 1;
                while (i + run < end && run < 128 && src[i + run] == src[i])
                    run++;
                if (run >= 3)
                {
                    EncodeLiteral(src, literal, i, output);
                    output.Add((byte)(0x80 | (run - 1)));
                    output.Add(src[i]);
                    literal = i + run;
                }
                i += run;
            }
            EncodeLiteral(src, literal, end, output);
        }

        static void EncodeLiteral(byte[] src, int start, int end, List<byte> output)
        {
            while (start < end)
            {
                int n = Math.Min(128, end - start);
                output.Add((byte)(n - 1));
                for (int k = 0; k < n; k++)
                    output.Add(src[start + k]);
                start += n;
            }
        }
    }
}
