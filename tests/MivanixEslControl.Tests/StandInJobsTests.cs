using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Mivanix.EslControl;
using SkiaSharp;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// The library's base-station and label jobs, as a caller runs them through
    /// EslNetworkController, against the stand-in base station of stubs/EbsStandIn.
    /// </summary>
    [Collection("EslNetworkController")]
    public class StandInJobsTests
    {
        private const ulong Ee290 = 0x3889DC0001600001;

        private static EslBaseStation Connect(StandInBaseStation standIn)
        {
            var ebs = EslNetworkController.AddBaseStation(IPAddress.Loopback, null, (ushort)standIn.Port, EslBaseStationVariant.EBS30);
            // Waits up to 30 s until the station is connected and has reported MAC, Version, Name
            // and LanId, so callers can read them without a race.
            Assert.True(StandInBaseStation.WaitFor(() => ebs.Connected && ebs.MAC != null && ebs.Version != null && ebs.Name != null && ebs.LanId != null));
            return ebs;
        }

        private static EslLabel WaitForLabel(ulong mac)
        {
            EslLabel esl = null;
            // EslList is locked because the controller fills it from its own threads, and
            // TryGetValue sets esl once the label appears.
            Assert.True(StandInBaseStation.WaitFor(() => { lock (EslNetworkController.EslList) return EslNetworkController.EslList.TryGetValue(mac, out esl); }));
            return esl;
        }

        [Fact]
        public void AddedStationConnectsAndReportsItsSettings()
        {
            using (var standIn = new StandInBaseStation())
            {
                var ebs = Connect(standIn);
                try
                {
                    Assert.Equal(StandInBaseStation.StationMac, ebs.MAC.ToLongString());
                    Assert.Equal("IBMV0064", ebs.Version);
                    Assert.Equal((ushort)15, ebs.Channel);
                    Assert.Equal((ushort)0x1234, ebs.PanId);
                    Assert.Equal((ushort)1, ebs.LanId);
                    Assert.Equal("EbsStandIn", ebs.Name);
                    // Looking the station up by its address must return the very object that
                    // AddBaseStation gave back.
                    Assert.Same(ebs, EslNetworkController.FindBaseStation(IPAddress.Loopback));
                }
                finally { EslNetworkController.RemoveBaseStation(ebs); }
            }
        }

        [Fact]
        public void PollingLabelsAppearWithTheirVariantAndLeaveWithTheStation()
        {
            using (var standIn = new StandInBaseStation("--labels", Ee290.ToString("X16") + ",3889DC0003600002"))
            {
                var ebs = Connect(standIn);
                // The feature bits are masked off for the first label. The second keeps only the
                // variant and colour bits, which must give EE290R.
                Assert.Equal(EslVariant.EE290, WaitForLabel(Ee290).StatusInfo.Variant & ~EslVariant.FEATURE_MASK);
                Assert.Equal(EslVariant.EE290R, WaitForLabel(0x3889DC0003600002).StatusInfo.Variant & (EslVariant.VARIANT_MASK | EslVariant.COLOR_MASK));

                // Removing the station must also drop its labels from EslList.
                EslNetworkController.RemoveBaseStation(ebs);
                Assert.DoesNotContain(Ee290, EslNetworkController.EslList.Keys);
                Assert.DoesNotContain(ebs, EslNetworkController.BaseStations);
            }
        }

        [Fact]
        public void ImageSentToALabelCompletesAndTheLabelHoldsItsBytes()
        {
            using (var standIn = new StandInBaseStation("--labels", Ee290.ToString("X16")))
            {
                var ebs = Connect(standIn);
                try
                {
                    var esl = WaitForLabel(Ee290);
                    // The bitmap takes the size the label reported, so no scaling is involved.
                    var bitmap = new SKBitmap(esl.Width, esl.Height);
                    using (var canvas = new SKCanvas(bitmap))
                    {
                        canvas.Clear(SKColors.White);
                        // The rectangle is 40 by 10 pixels, which is why 400 ink bits are expected
                        // below.
                        canvas.DrawRect(new SKRect(10, 20, 50, 30), new SKPaint { Color = SKColors.Black });
                    }
                    esl.AddImage(new EslImage
                    {
                        ImageId = 7,
                        ImgBitmap = bitmap,
                        Width = bitmap.Width,
                        Height = bitmap.Height,
                        ImageFormat = EslImageFormat.MONO_RLE,
                    });
                    esl.StartImageUpdate(true);

                    // The label's ImageId changes to 7 only when the transfer has completed.
                    Assert.True(StandInBaseStation.WaitFor(() => esl.ImageId == 7));
                    Assert.Equal("7", standIn.Value("label mac=" + Ee290.ToString("X16"), "image_id"));
                    byte[] held = Hex(standIn.Inspect("image " + Ee290.ToString("X16") + " 7").Trim());
                    // Counting set bits checks that ink pixels become set bits, whatever order the
                    // label stores rows and columns in.
                    int ink = Decode(held).Sum(b => Enumerable.Range(0, 8).Count(i => (b >> i & 1) == 1));
                    Assert.Equal(40 * 10, ink);
                }
                finally { EslNetworkController.RemoveBaseStation(ebs); }
            }
        }

        [Fact]
        public void LabelSettingsLedAndResetReachTheLabel()
        {
            using (var standIn = new StandInBaseStation("--labels", Ee290.ToString("X16")))
            {
                var ebs = Connect(standIn);
                try
                {
                    string label = "label mac=" + Ee290.ToString("X16");
                    var esl = WaitForLabel(Ee290);
                    // The settings are changed only after the label has reported its info.
                    Assert.True(StandInBaseStation.WaitFor(() => esl.HasInfo));
                    esl.PollInterval = 45;
                    esl.DisplayOptions = EslDisplayOptionType.FLIPPED;
                    esl.ApplySettings();
                    Assert.True(StandInBaseStation.WaitFor(() => standIn.Value(label, "poll") == "45"));
                    Assert.Contains("0C:01", standIn.Value(label, "info"));

                    esl.LedCommand(1, EslLedOptionType.FLASH | EslLedOptionType.GREEN, 10, 50, 3);
                    Assert.True(StandInBaseStation.WaitFor(() => standIn.Inspect().Contains("cmd=LED_CONTROL_CMD")));
                    esl.NfcWriteCommand(0, new EslNfcSettings("https://shop.example/p/1").UrlToNdefBytes());
                    Assert.True(StandInBaseStation.WaitFor(() => Encoding.ASCII.GetString(Hex(standIn.Value("nfc mac=" + Ee290.ToString("X16"), "hex") ?? "")).Contains("shop.example/p/1")));

                    esl.RequestReset(EslResetType.DEACTIVATE);
                    Assert.True(StandInBaseStation.WaitFor(() => standIn.Value(label, "reset") == "4"));
                }
                finally { EslNetworkController.RemoveBaseStation(ebs); }
            }
        }

        [Fact]
        public void StationOperationsRunOnTheStation()
        {
            using (var standIn = new StandInBaseStation("--labels", Ee290.ToString("X16")))
            {
                var ebs = Connect(standIn);
                try
                {
                    WaitForLabel(Ee290);
                    // The even-index scan bytes must be channels 11 to 26 in order.
                    Assert.True(ebs.Scan(out byte[] scan));
                    Assert.Equal(Enumerable.Range(11, 16).Select(ch => (byte)ch), scan.Where((b, i) => i % 2 == 0));
                    Assert.Equal("000B1A", standIn.Value("scan", "data"));
                    Assert.Equal(int.Parse(standIn.Value("station", "heap_free")), ebs.HeapMemoryLeft);

                    ebs.RfTestmode(20, 15, RfTestMode.ContinuousWave);
                    Assert.True(StandInBaseStation.WaitFor(() => standIn.Value("rftest", "active") == "1"));
                    // With on and off times: channel, time, mode, then on 3 and off 4.
                    ebs.RfTestmode(20, 15, RfTestMode.ContinuousWave, 3, 4);
                    // Channel 15 is 0F and time 20 is 14, followed by the mode byte 07 and the on
                    // and off times 03 and 04.
                    Assert.True(StandInBaseStation.WaitFor(() => standIn.Value("rftest", "data") == "0F0014070304"));
                    ebs.ReactivateESLs(true, 30);
                    Assert.True(StandInBaseStation.WaitFor(() => standIn.Value("reactivate", "active") == "1"));

                    int connections = int.Parse(standIn.Value("station", "connections"));
                    ebs.SendReset();
                    Assert.True(StandInBaseStation.WaitFor(() => int.Parse(standIn.Value("station", "connections")) > connections && ebs.Connected));
                }
                finally { EslNetworkController.RemoveBaseStation(ebs); }
            }
        }

        [Fact]
        public void FirmwareFromIntelHexIsSentAndExecutedWithProgress()
        {
            string file = Path.Combine(Path.GetTempPath(), "IBMV0065.hex");
            // 0x300 bytes make 48 data records of 16 bytes from address 0x800, so the version text
            // at offset 0x90 lands at 0x890.
            byte[] image = Enumerable.Range(0, 0x300).Select(i => (byte)(i * 7)).ToArray();
            Encoding.ASCII.GetBytes("IBMV0065").CopyTo(image, 0x90);
            File.WriteAllLines(file, Enumerable.Range(0, image.Length / 16).Select(r => Record(0x800 + r * 16, image.Skip(r * 16).Take(16).ToArray()))
                .Concat(new[] { ":00000001FF" }));
            using (var standIn = new StandInBaseStation())
            {
                var ebs = Connect(standIn);
                try
                {
                    var progress = new List<uint>();
                    // 0 is only a starting value that differs from UploadFirmwareComplete.
                    FirmwareUpdateState last = 0;
                    // The callback runs on another thread, so both fields are updated under the
                    // lock.
                    ebs.BeginFirmwareUpdate(file, (p, state, percent) => { lock (progress) { progress.Add(percent); last = state; } });

                    Assert.True(StandInBaseStation.WaitFor(() => last == FirmwareUpdateState.UploadFirmwareComplete, 60));
                    Assert.Equal(100u, progress.Last());
                    Assert.Contains(progress, p => p > 0 && p < 100);
                    Assert.Equal("1", standIn.Value("firmware", "executed"));
                    Assert.Equal(image, Hex(standIn.Inspect("firmware").Trim()).Take(image.Length));
                }
                finally { EslNetworkController.RemoveBaseStation(ebs); }
            }
        }

        private static string Record(int address, byte[] data)
        {
            var bytes = new[] { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)0 }.Concat(data).ToArray();
            // A type-0 data record. Negating the byte sum and casting it to a byte gives the
            // checksum that makes the line sum to 0 mod 256.
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2"))) + ((byte)-bytes.Sum(b => b)).ToString("X2");
        }

        /// <summary>
        /// Reads two hex digits per byte. With an odd length, the last digit is ignored.
        /// </summary>
        private static byte[] Hex(string hex) =>
            Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();

        /// <summary>The RLE of MonoQuantizer.Compress: c &lt; 0x80 copies c+1 bytes, else repeats one byte (c &amp; 0x7F)+1 times.</summary>
        private static List<byte> Decode(byte[] rle)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < rle.Length;)
            {
                // For example, 81 FF expands to FF FF, while 01 AA BB copies AA BB.
                int c = rle[i++], n = (c & 0x7F) + 1;
                if (c < 0x80) { bytes.AddRange(rle.Skip(i).Take(n)); i += n; }
                else bytes.AddRange(Enumerable.Repeat(rle[i++], n));
            }
            return bytes;
        }
    }
}
