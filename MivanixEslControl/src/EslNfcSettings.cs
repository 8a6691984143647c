/*
 * Holds the NFC configuration of a label (a URL, security mode, key, salt and allowed failed
 * attempts) and turns it into two byte payloads. NfcOptionsToBytes builds the options block: a
 * three-byte header, followed by key material only when protection is on. UrlToNdefBytes encodes
 * the URL as an NDEF message. Equals compares settings by value and ignores key, salt and attempts
 * when no protection is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using NdefLibrary.Ndef;

namespace Mivanix.EslControl
{
    public class EslNfcSettings
    {
        public byte[] Key { get; set; } = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
        public NfcSecurityOptions SecurityOptions;
        public byte[] Salt;
        public decimal AllowedAttempts { get; set; } = 0;
        public string URL { get; set; } = "";
        private List<decimal> ValidFailedAttempts = new List<decimal> { 0, 8, 16, 32, 64, 128 };

        public EslNfcSettings(string Url = null, byte[] key = null, NfcSecurityOptions nfcSecurityOptions = NfcSecurityOptions.NoProtection, byte[] salt = null, decimal allowedAttempts = 0)
        {
            Key = key;
            Salt = salt;
            SecurityOptions = nfcSecurityOptions;
            URL = Url;
            AllowedAttempts = allowedAttempts;
        }
        public EslNfcSettings Clone()
        {
            return new EslNfcSettings(URL, Key, SecurityOptions, Salt, AllowedAttempts);
        }
        public byte[] NfcOptionsToBytes(byte id)
        {
            // AllowedAttempts must be exactly one of these listed values. For example, 10 throws
            // before any bytes are built.
            if (!ValidFailedAttempts.Contains(AllowedAttempts)) throw new Exception($"Valid values for failed attempts are: 0 (disabled), 8, 16, 32, 64 and 128");
            // Header layout is id, options flags, attempt count. For example, id 5 with 16
            // attempts gives 05, flags, 10 (hex). With no protection, this three-byte array is
            // returned as is.
            var bytes = new byte[] { id, (byte)SecurityOptions, (byte)AllowedAttempts};
            // Only the bits under ProtectionMask decide whether key material follows. Other flag
            // bits still travel in the header byte.
            if ((SecurityOptions & NfcSecurityOptions.ProtectionMask) != NfcSecurityOptions.NoProtection)
            {
                if ((SecurityOptions).HasFlag(NfcSecurityOptions.DynamicPassword))
                {
                    if ((Key?.Length ?? 0) != 16) throw new Exception("Dynamic password requires a 128-bit key");
                    if ((Salt?.Length ?? 0) != 16) throw new Exception("Dynamic password requires a 128-bit salt");
                    // Dynamic layout is 35 bytes: the header, then the 16-byte key at offset 3,
                    // then the 16-byte salt at offset 19.
                    Array.Resize(ref bytes, 3 + 16 + 16);
                    Array.Copy(Key, 0, bytes, 3, Key.Length);
                    Array.Copy(Salt, 0, bytes, 3 + 16, Salt.Length);
                }
                else
                {
                    // Static layout is 9 bytes: the header followed by the 6-byte key at offset 3.
                    // Salt is not sent.
                    if ((Key?.Length ?? 0) != 3 + 3) throw new Exception("Static password requires a 48-bit key");
                    Array.Resize(ref bytes, 3 + 6);
                    Array.Copy(Key, 0, bytes, 3, Key.Length);
                }
            }
            return bytes;
        }
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // A non-null object of another type makes this cast throw instead of returning false.
            EslNfcSettings other = (EslNfcSettings)obj;
            // A null URL here makes the result false, even when the other URL is also null.
            if (!(URL?.Equals(other.URL) ?? false)) return false;
            if (SecurityOptions != other.SecurityOptions) return false;
            // Both sides share the same options at this point, so unprotected settings match on
            // URL and options alone.
            if ((SecurityOptions & NfcSecurityOptions.ProtectionMask) == NfcSecurityOptions.NoProtection) return true;
            if (AllowedAttempts != other.AllowedAttempts) return false;
            // A null other Salt is compared as an empty array. A null own Salt matches only a null
            // other Salt.
            if (!(Salt?.SequenceEqual(other.Salt ?? new byte[0]) ?? Salt == other.Salt)) return false;
            if (!(Key?.SequenceEqual(other.Key ?? new byte[0]) ?? Key == other.Key)) return false;
            return true;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public byte[] UrlToNdefBytes()
        {
            NdefRecord[] ndefRecords;
            // A null or empty URL still yields a message containing one empty record.
            if (string.IsNullOrEmpty(URL))
            {
                ndefRecords = new NdefRecord[] { new NdefRecord() };
            }
            else
            {
                var uriRecord = new NdefUriRecord()
                {
                    Uri = URL
                };
                ndefRecords = new[]
                {
                    uriRecord,
                };
            }
            return NdefRecord.ToBytes(ndefRecords);
        }
    }
}
