using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;


namespace Mivanix.EslControl
{
    /// <summary>
    /// Derives and checks PUK strings from two MAC addresses, using one AES block under MasterKey.
    /// Every method except LoadMasterKey needs LoadMasterKey called first. Without it, encryption
    /// throws for Key, or the method returns null or false where it catches.
    /// </summary>
    internal static class Aes
    {
        private static byte[] MasterKey;

        /// <summary>
        /// Load the AES key
        /// </summary>
        /// <param name="bMasterkey">16-bytes key</param>
        public static void LoadMasterKey(byte[] bMasterkey)
        {
            if (bMasterkey == null || bMasterkey.Length != 16)
            {
                throw new ArgumentException("bMasterkey must be 16 bytes");
            }
            // The array is stored, not copied, so later changes to the caller's array change the
            // key.
            MasterKey = bMasterkey;
        }

        /// <summary>
        /// Returns Base64 of 18 bytes: the AES-ECB encryption of the OseMac block, XORed with the
        /// TiMac block, then a CRC16 high byte first. A missing key throws; null is returned only
        /// for a null address.
        /// </summary>
        internal static string GeneratePublicPUK(MAC_Address OseMac, MAC_Address TiMac)
        {
            byte[] bIV = new byte[16];
            byte[] bIn = new byte[16];

            if (OseMac == null || TiMac == null)
                return null;

            // The eight bytes of OseMac.Int64, in machine byte order, fill both halves of the
            // block.
            BitConverter.GetBytes(OseMac.Int64).CopyTo(bIV, 0);
            BitConverter.GetBytes(OseMac.Int64).CopyTo(bIV, 8);

            // Same doubling for TiMac; these 16 bytes are XORed onto the cipher block.
            BitConverter.GetBytes(TiMac.Int64).CopyTo(bIn, 0);
            BitConverter.GetBytes(TiMac.Int64).CopyTo(bIn, 8);

            return Convert.ToBase64String(EncryptStringToBytes_Aes(bIn, MasterKey, bIV, true));
        }

        /// <summary>
        /// Generate the response
        /// </summary>
        /// <param name="OseMac">ESL MAC address</param>
        /// <param name="TiMac">TPI MAC address</param>
        /// <returns>B64 encoded string</returns>
        internal static string GeneratePUK(MAC_Address OseMac, MAC_Address TiMac)
        {
            if (OseMac == null || TiMac == null)
                return null;

            // A missing key throws from GeneratePublicPUK here, unlike the string overload, which
            // returns null.
            return GeneratePUK(GeneratePublicPUK(OseMac, TiMac), OseMac);
        }

        /// <param name="OseMac">ESL MAC address</param>
        /// <param name="PublicPUK">B64 encoded string</param>
        /// <returns>B64 encoded string or null on error</returns>
        internal static string GeneratePUK(string PublicPUK, MAC_Address OseMac)
        {
            // Every failure ends in the catch and returns null: null or non-Base64 input, input
            // under 2 bytes, an empty body, a CRC mismatch, a body over 16 bytes, or no key.
            try
            {
                byte[] bIV = new byte[16];
                byte[] bPUK = Convert.FromBase64String(PublicPUK);
                byte[] _bPUK = new byte[bPUK.Length - 2];
                // The last two bytes are the CRC, high byte first, as EncryptStringToBytes_Aes
                // appends it.
                ushort crc = (ushort)((bPUK[bPUK.Length - 2] << 8) | bPUK[bPUK.Length - 1]);

                Array.Copy(bPUK, _bPUK, _bPUK.Length);
                if (crc != CalcCRC16(_bPUK))
                    return null;

                BitConverter.GetBytes(OseMac.Int64).CopyTo(bIV, 0);
                BitConverter.GetBytes(OseMac.Int64).CopyTo(bIV, 8);

                // Argument roles swap here: the public PUK body is the block encrypted,
                // zero-padded to 16 bytes, and the OseMac block is XORed onto it. The result gets
                // its own CRC.
                byte[] bIn = EncryptStringToBytes_Aes(bIV, MasterKey, _bPUK, true);
                // These XORs change only the two appended CRC bytes, so the stored CRC no longer
                // equals the CRC of the body.
                bIn[bIn.Length - 2] ^= 0x84;
                bIn[bIn.Length - 1] ^= 0x08;
                return Convert.ToBase64String(bIn);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reverses GeneratePublicPUK: encrypting the same OseMac block and XORing again cancels
        /// out and yields the TiMac block. Returns false with TiMac null on bad Base64, a CRC
        /// mismatch, a body under 16 bytes, a null OseMac or a missing key.
        /// </summary>
        internal static bool DecryptPublicPUK(string PublicPUK, MAC_Address OseMac, out MAC_Address TiMac)
        {
            try
            {
                byte[] bIV = new byte[16];
                byte[] bPUK = Convert.FromBase64String(PublicPUK);
                byte[] _bPUK = new byte[bPUK.Length - 2];
                ushort crc = (ushort)((bPUK[bPUK.Length - 2] << 8) | bPUK[bPUK.Length - 1]);

                Array.Copy(bPUK, _bPUK, _bPUK.Length);
                if (crc != CalcCRC16(_bPUK))
                {
                    TiMac = null;
                    return false;
                }

                BitConverter.GetBytes(OseMac.Int64).CopyTo(bIV, 0);
                BitConverter.GetBytes(OseMac.Int64).CopyTo(bIV, 8);

                byte[] bTiMac = EncryptStringToBytes_Aes(_bPUK, MasterKey, bIV, false);

                // The address is read from the recovered bytes, written back through CopyToRev
                // from offset 0, and read again, so the returned value comes from the rewritten
                // buffer.
                TiMac = new MAC_Address(bTiMac, 0);
                int offset = 0;
                TiMac.CopyToRev(bTiMac, ref offset);
                TiMac = new MAC_Address(bTiMac, 0);
                return true;
            }
            catch
            {
                TiMac = null;
                return false;
            }
        }





        /// <summary>
        /// Encrypt an array of bytes with AES algorithm
        /// </summary>
        /// <param name="plainArray">Array to encrypt</param>
        /// <param name="Key">128-bit Key</param>
        /// <param name="IV">128-bit IV</param>
        /// <param name="crc">Add CRC16 16-bit to output</param>
        /// <returns>Encrypted array in bytes</returns>
        public static byte[] EncryptStringToBytes_Aes(byte[] plainArray, Byte[] Key, Byte[] IV, bool crc)
        {
            // Check arguments. 
            if (plainArray == null || plainArray.Length == 0)
                throw new ArgumentNullException("plainArray");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");

            byte[] encrypted = null;

            // Create an Aes object 
            // with the specified key and IV. 
            using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
            {
                // This encrypts IV with AES-ECB and XORs plainArray onto the result, so the same
                // call both encrypts and decrypts. The IV property has no effect in ECB mode.
                aesAlg.KeySize = 128;
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                aesAlg.BlockSize = 128;
                // Zero padding rounds IV up to whole 16-byte blocks: 10 or 16 bytes give 16, 17
                // bytes give 32.
                aesAlg.Padding = PaddingMode.Zeros;
                aesAlg.Mode = CipherMode.ECB;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption. 
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        csEncrypt.Write(IV, 0, IV.Length);
                        csEncrypt.FlushFinalBlock();
                        csEncrypt.Close();
                    }

                    encrypted = msEncrypt.ToArray();
                    // plainArray must be at least as long as the padded output or indexing throws;
                    // any extra bytes are ignored.
                    for (int i = 0; i < encrypted.Length; i++)
                        encrypted[i] ^= plainArray[i];
                    msEncrypt.Close();
                }

                if (crc)
                {
                    // The CRC covers the XORed bytes and is appended high byte first: 16 bytes in,
                    // 18 bytes out.
                    ushort u16InputCrc = CalcCRC16(encrypted);
                    byte[] bOut = new byte[encrypted.Length + 2];
                    encrypted.CopyTo(bOut, 0);
                    bOut[bOut.Length - 2] = (byte)(u16InputCrc >> 8);
                    bOut[bOut.Length - 1] = (byte)u16InputCrc;

                    return bOut;
                }
            }
            // Return the encrypted bytes from the memory stream. 
            return encrypted;
        }

        /// <summary>
        /// Decrypt an array of bytes with AES algorithm
        /// </summary>
        /// <param name="cipherText">Array to decrypt</param>
        /// <param name="Key">128-bit Key</param>
        /// <param name="IV">128-bit IV</param>
        /// <returns>Decrypted string value</returns>
        public static string DecryptStringFromBytes_Aes(byte[] cipherText, Byte[] Key, Byte[] IV)
        {
            // Check arguments. 
            if (cipherText == null || cipherText.Length == 0)
                throw new ArgumentNullException("cipherText");
            if (Key == null || Key.Length == 0)
                throw new ArgumentNullException("Key");
            if (IV == null || IV.Length == 0)
                throw new ArgumentNullException("IV");

            // Declare the string used to hold 
            // the decrypted text. 
            string plaintext = null;

            // Create an Aes object 
            // with the specified key and IV. 
            using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
            {
                // Only Key and IV are set, so the Aes defaults apply (CBC with PKCS7 padding),
                // unlike the ECB zero-padded encrypt path. The Key setter throws for sizes AES
                // does not accept.
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption. 

                MemoryStream msDecrypt = null;
                CryptoStream csDecrypt = null;
                try
                {
                    msDecrypt = new MemoryStream(cipherText);
                    csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

                    using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                    {
                        // Read the decrypted bytes from the decrypting stream 
                        // and place them in a string.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
                finally
                {
                    csDecrypt?.Dispose();
                    msDecrypt?.Dispose();
                }
            }

            return plaintext;
        }

        /// <summary>
        /// CRC-16 with polynomial 0x8005, initial value 0, most significant bit first, no
        /// reflection and no final XOR. An empty input returns 0.
        /// </summary>
        private static ushort CalcCRC16(byte[] input)
        {
            ushort crc = 0;

            foreach (var b in input)
            {
                crc ^= (ushort)(b << 8);

                for (int i = 0; i < 8; i++)
                {
                    if ((crc & 0x8000) > 0)
                    {
                        crc = (ushort)((crc << 1) ^ 0x8005);
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
            }

            return crc;
        }

    }
}
