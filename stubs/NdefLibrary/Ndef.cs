// Stand-in for the NdefLibrary package, which no package registry here serves. It holds only the
// members EslNfcSettings calls and writes real NDEF message bytes (NFC Forum NDEF and URI RTD).
using System;
using System.Collections.Generic;
using System.Text;

namespace NdefLibrary.Ndef
{
    public class NdefRecord
    {
        public enum TypeNameFormatType : byte { Empty = 0x00, NfcRtd = 0x01, Mime = 0x02, Uri = 0x03, ExternalRtd = 0x04, Unknown = 0x05 }

        public TypeNameFormatType TypeNameFormat { get; set; } = TypeNameFormatType.Empty;
        public byte[] Type { get; set; } = new byte[0];
        public virtual byte[] Payload { get; set; } = new byte[0];

        /// <summary>One NDEF message of the records: MB on the first, ME on the last, SR for payloads under 256 bytes.</summary>
        public static byte[] ToBytes(NdefRecord[] records)
        {
            var bytes = new List<byte>();
            for (int i = 0; i < records.Length; i++)
            {
                byte[] type = records[i].Type ?? new byte[0];
                byte[] payload = records[i].Payload ?? new byte[0];
                bool shortRecord = payload.Length < 256;
                byte header = (byte)records[i].TypeNameFormat;
                if (i == 0) header |= 0x80;
                if (i == records.Length - 1) header |= 0x40;
                if (shortRecord) header |= 0x10;
                bytes.Add(header);
                bytes.Add((byte)type.Length);
                if (shortRecord) bytes.Add((byte)payload.Length);
                else bytes.AddRange(new[] { (byte)(payload.Length >> 24), (byte)(payload.Length >> 16), (byte)(payload.Length >> 8), (byte)payload.Length });
                bytes.AddRange(type);
                bytes.AddRange(payload);
            }
            return bytes.ToArray();
        }
    }

    /// <summary>A well-known URI record ("U"): an abbreviation code for the URI's prefix, then the rest in UTF-8.</summary>
    public class NdefUriRecord : NdefRecord
    {
        private static readonly string[] Prefixes = { "", "http://www.", "https://www.", "http://", "https://", "tel:", "mailto:" };

        public NdefUriRecord()
        {
            TypeNameFormat = TypeNameFormatType.NfcRtd;
            Type = new[] { (byte)'U' };
        }

        public string Uri { get; set; } = "";

        public override byte[] Payload
        {
            get
            {
                int code = 0;
                for (int i = 1; i < Prefixes.Length; i++)
                    if (Uri.StartsWith(Prefixes[i], StringComparison.Ordinal) && Prefixes[i].Length > Prefixes[code].Length) code = i;
                byte[] rest = Encoding.UTF8.GetBytes(Uri.Substring(Prefixes[code].Length));
                byte[] payload = new byte[rest.Length + 1];
                payload[0] = (byte)code;
                Array.Copy(rest, 0, payload, 1, rest.Length);
                return payload;
            }
            set { }
        }
    }
}
