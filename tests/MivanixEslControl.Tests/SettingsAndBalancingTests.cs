/*
 * Plain unit tests with no network: the max-flow matching used for balancing, the two NFC option
 * byte layouts and their rejected inputs, the NDEF encoding of a URL, and the mapping of battery
 * voltage and label indicator to a level for each cell type.
 */
using System;
using System.Linq;
using System.Text;
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    public class SettingsAndBalancingTests
    {
        [Fact]
        public void MaxFlowReroutesAnEarlierChoiceToReachTheMaximumMatching()
        {
            // 0 = source, 1..3 labels, 4..5 stations, 6 = sink. Label 1 reaches both stations, labels 2
            // and 3 only station 4, so the maximum is 2 and needs label 1 on station 5.
            var flow = new DinicMaxFlow(7);
            // Each source edge has capacity 1, so every label is matched at most once.
            for (int label = 1; label <= 3; label++) flow.AddEdge(0, label, 1);
            flow.AddEdge(1, 4, 1);
            flow.AddEdge(1, 5, 1);
            flow.AddEdge(2, 4, 1);
            flow.AddEdge(3, 4, 1);
            // Each station-to-sink edge also has capacity 1, so a station takes one label.
            flow.AddEdge(4, 6, 1);
            flow.AddEdge(5, 6, 1);

            // Reaching 2 means label 1 had to move to station 5, leaving station 4 free for label
            // 2 or 3.
            Assert.Equal(2, flow.Start());
            // Each matching is a path from node 0: source, label, station and sink.
            flow.FindMatching(0);
            Assert.Equal(2, flow.Matchings.Count);
            // Label 1 must take the path 0, 1, 5, 6.
            Assert.Contains(flow.Matchings, m => m.SequenceEqual(new[] { 0, 1, 5, 6 }));
            // Exactly one path goes through station 4, and either label 2 or label 3 is accepted
            // for it.
            Assert.Single(flow.Matchings, m => m[2] == 4 && (m[1] == 2 || m[1] == 3));
        }

        [Fact]
        public void NfcOptionBytesFollowTheStaticAndDynamicLayouts()
        {
            byte[] key6 = { 1, 2, 3, 4, 5, 6 };
            // Static layout: the argument 9, the flags byte, the length argument 8 and then the
            // six key bytes.
            Assert.Equal(new byte[] { 9, 0x81, 8, 1, 2, 3, 4, 5, 6 },
                new EslNfcSettings(null, key6, NfcSecurityOptions.WritePotection | NfcSecurityOptions.NfcDisabled, null, 8).NfcOptionsToBytes(9));
            // With only a key, the flags byte and the length are both 0, and no key bytes follow.
            Assert.Equal(new byte[] { 9, 0x00, 0 }, new EslNfcSettings(null, key6).NfcOptionsToBytes(9));

            byte[] key16 = Enumerable.Range(0x10, 16).Select(i => (byte)i).ToArray();
            byte[] salt16 = Enumerable.Range(0xA0, 16).Select(i => (byte)i).ToArray();
            byte[] dynamic = new EslNfcSettings(null, key16, NfcSecurityOptions.ReadWriteProtection | NfcSecurityOptions.DynamicPassword, salt16, 128).NfcOptionsToBytes(2);
            // Dynamic layout: the argument, the flags byte, the length 128 as 0x80, then the 16
            // key bytes and the 16 salt bytes.
            Assert.Equal(new byte[] { 2, 0x06, 0x80 }.Concat(key16).Concat(salt16), dynamic);

            // Length 5 is refused. So is a 16-byte key without DynamicPassword, and
            // DynamicPassword without a salt.
            Assert.Throws<Exception>(() => new EslNfcSettings(null, key6, NfcSecurityOptions.WritePotection, null, 5).NfcOptionsToBytes(1));
            Assert.Throws<Exception>(() => new EslNfcSettings(null, key16, NfcSecurityOptions.WritePotection, null, 8).NfcOptionsToBytes(1));
            Assert.Throws<Exception>(() => new EslNfcSettings(null, key16, NfcSecurityOptions.WritePotection | NfcSecurityOptions.DynamicPassword, null, 8).NfcOptionsToBytes(1));
        }

        [Fact]
        public void UrlBecomesOneNdefUriRecord()
        {
            // MB|ME|SR|TNF well-known = D1, type length 1, payload length, type 'U', prefix code, rest.
            byte[] rest = Encoding.ASCII.GetBytes("mivanix.example/p?id=7");
            Assert.Equal(new byte[] { 0xD1, 0x01, (byte)(rest.Length + 1), 0x55, 0x04 }.Concat(rest),
                new EslNfcSettings("https://mivanix.example/p?id=7").UrlToNdefBytes());
            Assert.Equal(new byte[] { 0xD1, 0x01, 0x05, 0x55, 0x02, (byte)'a', (byte)'.', (byte)'b', (byte)'c' },
                new EslNfcSettings("https://www.a.bc").UrlToNdefBytes());
            // Empty record: MB|ME|SR, TNF 0, no type, no payload.
            Assert.Equal(new byte[] { 0xD0, 0x00, 0x00 }, new EslNfcSettings("").UrlToNdefBytes());
            // Null gives the same empty record as an empty string.
            Assert.Equal(new byte[] { 0xD0, 0x00, 0x00 }, new EslNfcSettings(null).UrlToNdefBytes());
        }

        [Fact]
        public void BatteryVoltageMapsToLevelsPerCellType()
        {
            // EE290 has a CR cell: full 3.0, almost 2.92, half 2.83, low 2.66, else empty.
            Assert.Equal(BatteryLevels.Full, Battery.GetBatteryStatus(EslVariant.EE290, 3.0f, null));
            // 2.95 V falls between 2.92 and 3.0, so it is AlmostFull. Likewise 2.85 is HalfFull
            // and 2.7 is Low.
            Assert.Equal(BatteryLevels.AlmostFull, Battery.GetBatteryStatus(EslVariant.EE290, 2.95f, null));
            Assert.Equal(BatteryLevels.HalfFull, Battery.GetBatteryStatus(EslVariant.EE290, 2.85f, null));
            Assert.Equal(BatteryLevels.Low, Battery.GetBatteryStatus(EslVariant.EE290, 2.7f, null));
            // Below the low threshold the result is Empty even though the label reports Full, so a
            // voltage outranks the indicator.
            Assert.Equal(BatteryLevels.Empty, Battery.GetBatteryStatus(EslVariant.EE290, 2.5f, BatteryLevels.Full));
            // The same 2.7 V is almost full on a low-temperature CR cell, half full on AA, empty on Li-ion.
            Assert.Equal(BatteryLevels.AlmostFull, Battery.GetBatteryStatus(EslVariant.EE293L, 2.7f, null));
            // On these cell types the same 2.7 V lands in different bands.
            Assert.Equal(BatteryLevels.HalfFull, Battery.GetBatteryStatus(EslVariant.EE750, 2.7f, null));
            Assert.Equal(BatteryLevels.Empty, Battery.GetBatteryStatus(EslVariant.RE294, 2.7f, null));
        }

        [Fact]
        public void WithoutVoltageOnlyTheLabelsIndicatorOnCrOrLiIonCells()
        {
            // Without a voltage, a Full indicator on EE290 is only trusted as HalfFull, and Low on
            // RE294 becomes Empty.
            Assert.Equal(BatteryLevels.HalfFull, Battery.GetBatteryStatus(EslVariant.EE290, null, BatteryLevels.Full));
            Assert.Equal(BatteryLevels.Empty, Battery.GetBatteryStatus(EslVariant.RE294, null, BatteryLevels.Low));
            // Indicators other than Full and Low give Unknown.
            Assert.Equal(BatteryLevels.Unknown, Battery.GetBatteryStatus(EslVariant.EE290, null, BatteryLevels.OK));
            Assert.Equal(BatteryLevels.Unknown, Battery.GetBatteryStatus(EslVariant.EE290, null, BatteryLevels.Node_Failure));
            // The EE750 cell, and PE293, UNKNOWN and a raw variant value even with a voltage, all
            // give Unknown.
            Assert.Equal(BatteryLevels.Unknown, Battery.GetBatteryStatus(EslVariant.EE750, null, BatteryLevels.Full));
            Assert.Equal(BatteryLevels.Unknown, Battery.GetBatteryStatus(EslVariant.PE293, 3.0f, BatteryLevels.Full));
            Assert.Equal(BatteryLevels.Unknown, Battery.GetBatteryStatus(EslVariant.UNKNOWN, 3.0f, BatteryLevels.Full));
            Assert.Equal(BatteryLevels.Unknown, Battery.GetBatteryStatus((EslVariant)0x1F, 3.0f, BatteryLevels.Full));
        }
    }
}
