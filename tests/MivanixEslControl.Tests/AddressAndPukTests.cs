/*
 * Checks MAC_Address parsing, validation and short text form, and the Aes class's public PUK and
 * block helpers, each against fixed values. The PUK test loads a master key first, because
 * GeneratePublicPUK and DecryptPublicPUK work with the key Aes holds.
 */
using System;
using System.Linq;
using System.Text;
using Mivanix.EslControl;
using Xunit;

namespace MivanixEslControl.Tests
{
    public class AddressAndPukTests
    {
        [Fact]
        public void MacAddressParsesShortLongAndSeparatedForms()
        {
            // A letter plus digits maps onto a fixed upper part: B onto 0x3889DC00 and A onto
            // 0x00124B00, in either case. A twelve-digit form gets two zero bytes after its first
            // three, so 3889DC123456 becomes 0x3889DC0000123456.
            Assert.Equal(0x3889DC0001234567UL, new MAC_Address("B1234567").Int64);
            Assert.Equal(0x3889DC0001234567UL, new MAC_Address("b0001234567").Int64);
            Assert.Equal(0x00124B0001234567UL, new MAC_Address("A1234567").Int64);
            Assert.Equal(0x3889DC0001600001UL, new MAC_Address("3889DC0001600001").Int64);
            Assert.Equal(0x3889DC0001600001UL, new MAC_Address("38.89.DC.00.01.60.00.01").Int64);
            Assert.Equal(0x3889DC0000123456UL, new MAC_Address("3889DC123456").Int64);
            Assert.Equal(0x3889DC0000123456UL, new MAC_Address("38:89:dc:12:34:56").Int64);
            Assert.Equal(0x3889DC0000123456UL, new MAC_Address("38-89-DC-12-34-56").Int64);
            // Bad text yields 0 rather than an exception. That covers null, an unknown letter, too
            // few digits and non-hex characters.
            foreach (string bad in new[] { null, "Z1234567", "B12345", "3889DC00016000XY" })
                Assert.Equal(0UL, new MAC_Address(bad).Int64);
        }

        [Fact]
        public void MacAddressAcceptsOnlyKnownPrefixesAndRoundTripsItsText()
        {
            // IsValid checks the upper bytes. 0x00126A0100123456 fails where 0x00126A0000123456
            // passes, 0x3889DD fails where 0x3889DC passes, and zero is not valid.
            foreach (ulong ok in new[] { 0x3889DC0001600001UL, 0x00124B0001234567UL, 0x001AB60000000001UL, 0x00126A0000123456UL })
                Assert.True(new MAC_Address(ok).IsValid, ok.ToString("X16"));
            foreach (ulong no in new[] { 0UL, 0x1122330001600001UL, 0x00126A0100123456UL, 0x3889DD0001600001UL })
                Assert.False(new MAC_Address(no).IsValid, no.ToString("X16"));

            // ToString gives the short form, and parsing that text yields the same number again.
            Assert.Equal("B1600001", new MAC_Address(0x3889DC0001600001).ToString());
            Assert.Equal("A0001234567", new MAC_Address(0x00124B0001234567).ToString());
            foreach (ulong mac in new[] { 0x3889DC0001600001UL, 0x00124B0001234567UL })
                Assert.Equal(mac, new MAC_Address(new MAC_Address(mac).ToString()).Int64);
        }

        [Fact]
        public void PublicPukDecryptsBackToTheTiMacAndRejectsTampering()
        {
            // LoadMasterKey rejects a 15-byte key. The 16 bytes loaded next are 11, 22 and so on
            // up to 176.
            Assert.Throws<ArgumentException>(() => Aes.LoadMasterKey(new byte[15]));
            Aes.LoadMasterKey(Enumerable.Range(1, 16).Select(i => (byte)(i * 11)).ToArray());
            var ose = new MAC_Address(0x3889DC0001600001);
            var ti = new MAC_Address(0x00124B0001234567);

            string puk = Aes.GeneratePublicPUK(ose, ti);
            Assert.True(Aes.DecryptPublicPUK(puk, ose, out MAC_Address back));
            Assert.Equal(ti.Int64, back.Int64);
            // Decrypting with a different label address still returns true but gives another
            // address, so success alone does not show the label address matched.
            Assert.True(Aes.DecryptPublicPUK(puk, new MAC_Address(0x3889DC0001600002), out MAC_Address other));
            Assert.NotEqual(ti.Int64, other.Int64);

            byte[] raw = Convert.FromBase64String(puk);
            // Flipping one bit in the decoded PUK makes DecryptPublicPUK return false with a null
            // out value.
            raw[3] ^= 0x01;
            Assert.False(Aes.DecryptPublicPUK(Convert.ToBase64String(raw), ose, out MAC_Address none));
            Assert.Null(none);
        }

        [Fact]
        public void AesHelpersMatchFips197AndRoundTrip()
        {
            // EncryptStringToBytes_Aes returns AES-ECB(Key, IV) xor plain (one block), so it is its own
            // inverse; a zero plain block yields the raw AES block (FIPS-197 appendix C.1 vector).
            byte[] key = Enumerable.Range(0, 16).Select(i => (byte)i).ToArray();
            byte[] block = Hex("00112233445566778899aabbccddeeff");
            byte[] cipher = Aes.EncryptStringToBytes_Aes(new byte[16], key, block, false);
            Assert.Equal(Hex("69c4e0d86a7b0430d8cdb78070b4c55a"), cipher);

            byte[] plain = Encoding.ASCII.GetBytes("shelf 12 label B");
            byte[] once = Aes.EncryptStringToBytes_Aes(plain, key, block, true);
            // With the last argument true the result is two bytes longer, and only its first 16
            // bytes go back through the block to give the text again.
            Assert.Equal(18, once.Length);
            Assert.Equal(plain, Aes.EncryptStringToBytes_Aes(once.Take(16).ToArray(), key, block, false));

            // DecryptStringFromBytes_Aes is AES-CBC with PKCS#7 padding: with a zero IV it undoes one raw
            // AES block, so it recovers a padded text sent through the block above.
            byte[] padded = Encoding.ASCII.GetBytes("price 1.99").Concat(Enumerable.Repeat((byte)6, 6)).ToArray();
            byte[] sealedText = Aes.EncryptStringToBytes_Aes(new byte[16], key, padded, false);
            Assert.Equal("price 1.99", Aes.DecryptStringFromBytes_Aes(sealedText, key, new byte[16]));
        }

        /// <summary>
        /// Reads two hex digits per byte. An odd trailing digit is dropped by the integer division.
        /// </summary>
        static byte[] Hex(string s) => Enumerable.Range(0, s.Length / 2).Select(i => Convert.ToByte(s.Substring(2 * i, 2), 16)).ToArray();
    }
}
