/*
 * Reads an Intel HEX firmware file into a byte image and identifies its version. The constructor
 * calls Load, which fills a 256 KiB buffer with 0xFF and lets ParseIntellHexRecord write each data
 * record at its address minus the load offset, while MaxAddress tracks the highest byte written.
 * It then searches SupportedFiles for a location holding a version string and reads eight
 * characters there. For Nordic entries it also derives the image end from metadata and copies that
 * metadata ahead of the start offset. Failures are reported through Status and Message instead of
 * exceptions, and the indexer and CopyTo are bounded by MaxAddress.
 */
using System.IO;
using System.Text;
using System;

namespace Mivanix.EslControl
{
    internal class IntellHexReader
    {
        /// <summary>
        /// Indexed by address minus the load offset; bytes no record wrote stay 0xFF.
        /// </summary>
        public byte[] BinaryData;
        public String Message;
        /// <summary>
        /// Subtracted from every data record address before storing.
        /// </summary>
        private UInt32 Offset;
        private TextReader Reader;
        /// <summary>
        /// Starts valid and is changed to FilewareFileNotValid only on a failure path.
        /// </summary>
        public FirmwareUpdateState Status = FirmwareUpdateState.FirmwareFileValid;
        /// <summary>
        /// Taken from the matched entry; for Nordic entries it lies 200 bytes below the table
        /// value.
        /// </summary>
        public UInt32 StartOffset;

        public VariantInfo vInfo;
        public string Version;
        /// <summary>
        /// Candidate locations are tried in this order, and the first whose bytes pass the version
        /// test wins. The table belongs to this instance, and the Nordic branch changes the entry
        /// it matched.
        /// </summary>
        public VersionInfo[] SupportedFiles = {
            new VersionInfo( 0x00000800, 0x00000090, false ),
            new VersionInfo( 0x00006800, 0x00000090, false ),
            new VersionInfo( 0x00006400, 0x00000090, false ),
            new VersionInfo( 0x00000000, 0x00000000, false ),
            new VersionInfo( 0x00001000, 0x0002E090, true ),
            new VersionInfo( 0x00001000, 0x0003E090, true ) };
        
        /// <summary>
        /// Upper address part from the latest type 2, 4 or 5 record, added to each data record's
        /// 16-bit address.
        /// </summary>
        private uint ExtAddress = 0;
        /// <summary>
        /// Highest buffer index written during Load. For Nordic images it is replaced by the end
        /// address read from metadata.
        /// </summary>
        private uint MaxAddress = 0;
        public IntellHexReader(String FileName, UInt32 AddressOffset)
        {
            if (!File.Exists(FileName))
            {
                Message = FileName + " doesn't exist";
                Status = FirmwareUpdateState.FilewareFileNotValid;
                return;
            }
            try
            {
                StreamReader f =  File.OpenText(FileName);
                Load(f, AddressOffset);
                f.Close();
                VersionInfo vi = null;
                foreach(VersionInfo x in SupportedFiles)
                {
                    int i;
                    for (i = 0; i < 4; i++)
                    {
                        // Stops at the first of four bytes outside 0x41–0x5A, the ASCII range A–Z.
                        if ((BinaryData[x.StartOffset + x.VersionOffset + i] < 0x41) ||
                            (BinaryData[x.StartOffset + x.VersionOffset + i] > 0x5a))
                        {
                            break;
                        }
                    }
                    // i reaches 4 only when all four bytes passed. The first byte must also equal
                    // 0x49 for the entry to match.
                    if ((i == 4) && (BinaryData[x.StartOffset + x.VersionOffset] == 0x49))
                    {
                        vi = x;
                        break;
                    }
                }
                if( vi == null )
                {
                    Message = "Invalid firmware file";
                    Status = FirmwareUpdateState.FilewareFileNotValid;
                    return;
                }
                StringBuilder VersionString = new StringBuilder(8);

                // Eight bytes are read although only four were checked, so the last four may be
                // any byte value.
                for (int i = 0; i < 8; i++)
                {
                    VersionString.Append((Char)BinaryData[vi.StartOffset + vi.VersionOffset + i]);
                }
                if (vi.Nordic)
                {
                    // Example with the entry 0x1000, 0x2E090: 0x2E090 & 0xFF000 is 0x2E000, so the
                    // metadata starts at 0x2F000 and the version found at 0x2F090 lies 0x90 into
                    // it. MaxAddress becomes the little-endian value at 0x2F018–0x2F01B plus
                    // 0x1000 plus 1.
                    uint MetaDataOffset = ( vi.VersionOffset & 0xFF000 ) + vi.StartOffset;
                    MaxAddress = BinaryData[MetaDataOffset + 24];
                    MaxAddress |= (uint)BinaryData[MetaDataOffset + 25] << 8;
                    MaxAddress |= (uint)BinaryData[MetaDataOffset + 26] << 16;
                    MaxAddress |= (uint)BinaryData[MetaDataOffset + 27] << 24;
                    MaxAddress += vi.StartOffset;
                    MaxAddress += 1;
                    
                    // The start moves 200 bytes down, to 0xF38 in the example, and the 200
                    // metadata bytes are copied there, so the version sits at the new start plus
                    // 0x90.
                    vi.StartOffset -= 200;
                    vi.VersionOffset = 0x90;
                    Array.Copy(BinaryData, MetaDataOffset, BinaryData, vi.StartOffset, 200);
                }

                StartOffset = vi.StartOffset;
                Version = VersionString.ToString();
                // The third version character selects the variant information.
                vInfo = EslVariantInfo.Info(Version[2]);
            }
            catch (Exception ex)
            {
                // Any exception, such as a table location beyond the buffer, marks the file
                // invalid.
                Message = "Invalid firmware file (" + ex.Message + ")";
                Status = FirmwareUpdateState.FilewareFileNotValid;
            }
        }
        public void Load(TextReader Reader, uint Offset)
        {
            this.Reader = Reader;
            this.Offset = Offset;
            MaxAddress = 0;
            // 256 * 1024 = 262144 bytes. A type 5 record can grow the buffer later.
            BinaryData = new byte[ 256 * 1024 ];
            for(uint i=0; i < BinaryData.Length; i++)
            {
                BinaryData[i] = 0xFF;
            }
            String Line = Reader.ReadLine();
            while (Line != null)
            {
                byte type = ParseIntellHexRecord(Line);
                // ParseIntellHexRecord also returns 1 for lines not starting with ':' and for
                // unknown record types, so these also end loading.
                if (type == 1)
                {
                    // TopAddress > 1 means MaxAddress > 0. An end record read before any data
                    // beyond index 0 is skipped, and reading continues.
                    if (TopAddress > 1)
                    {
                        break;
                    }
                }
                Line = Reader.ReadLine();
            }
        }

        public byte this[ulong ix]
        {
            get
            {
                // Only indexes below MaxAddress are readable, although CopyTo also accepts index
                // MaxAddress itself.
                if (ix < MaxAddress)
                {
                    return BinaryData[ix];
                }
                throw new ArgumentOutOfRangeException("Index Too high");
            }
        }
        public uint TopAddress
        {
            get
            {
                return MaxAddress + 1;
            }
        }
        public void CopyTo(sbyte[] target, uint offset, uint start, uint length)
        {
            // The last copied index is start + length − 1, which must not exceed MaxAddress.
            // Example: with MaxAddress 99, start 90 and length 10 pass, while length 11 throws.
            if ((start + length) > MaxAddress + 1)
            {
                throw new ArgumentOutOfRangeException("Index out of range");
            }
            // Copies backwards: for length 3 it writes positions +2, +1, then +0, and stops when
            // the decremented counter was 0.
            while( 0 != length-- )
            {
                target[offset + length] = (sbyte)BinaryData[start + length];
            }
        }
        public void CopyTo(byte[] target, uint offset, uint start, uint length)
        {
            if ((start + length) > MaxAddress + 1)
            {
                throw new ArgumentOutOfRangeException("Index out of range");
            }
            while (0 != length--)
            {
                target[offset + length] = BinaryData[start + length];
            }
        }

        void UpdateMaxAdddress(uint Address)
        {
            if (Address > MaxAddress)
            {
                MaxAddress = Address;
            }
        }
        byte ParseIntellHexRecord(String Line)
        {
            // Index 1 skips the ':' mark. The fields that follow are length (2 characters),
            // address (4) and type (2); the trailing checksum field is not read.
            int ix = 1;
            uint Address = 0;
            byte DataType = 0;
            byte newType = 1;
            if (Line.StartsWith(":") == true)
            {
                byte DataLength = HexRecord.GetByte(Line, ref ix);
                Address = HexRecord.GetUInt16(Line, ref ix);
                DataType = HexRecord.GetByte(Line, ref ix);

                switch (DataType)
                {
                    case 0: // Data
                        {
                            if (DataLength > 0)
                            {
                                uint targetAddress = Address + ExtAddress;

                                // The record is stored only if it starts at or after Offset and
                                // fits entirely within the buffer. Otherwise it is dropped without
                                // notice.
                                if ((targetAddress >= Offset) && ((targetAddress + DataLength - Offset) <= BinaryData.Length))
                                {
                                    for (long ix2 = 0; ix2 < DataLength; ix2++)
                                    {
                                        BinaryData[ix2 + (long)(ulong)targetAddress - (long)(ulong)Offset] = HexRecord.GetByte(Line, ref ix);
                                        UpdateMaxAdddress((uint)(ix2 + (long)(ulong)targetAddress - (long)(ulong)Offset));
                                    }
                                }
                            }
                            newType = DataType;
                        }
                        break;
                    case 1: // EndOfFile
                        {
                            newType = DataType;
                        }
                        break;
                    case 2: // ExtendedSegmentAddress
                        {
                            // A segment value is shifted left by 4 bits, so 0x1000 gives 0x10000.
                            ExtAddress = (uint)(HexRecord.GetUInt16(Line, ref ix) * 16);
                            newType = DataType;
                        }
                        break;
                    case 3: // StartSegmentAddress
                        {
                            newType = DataType;
                        }
                        break;
                    case 4: // ExtendedLinearAddress
                        {
                            // The value becomes the upper 16 bits. For example, 0x0001 followed by
                            // a data record at 0x0200 targets 0x10200, which with Offset 0 is
                            // stored at BinaryData[0x10200].
                            ExtAddress = (uint)(HexRecord.GetUInt16(Line, ref ix) * 65536);
                            newType = DataType;
                        }
                        break;
                    case 5: // StartLinearAddress
                        {
                            UInt32 tempAddress = HexRecord.GetUInt32(Line, ref ix);
                            // Only the upper half is kept for later data records; the lower half
                            // goes into a local value.
                            ExtAddress = (tempAddress & 0xFFFF0000 );
                            Address = (tempAddress & 0x0000FFFF);
                            
                            newType = DataType;
                            // Grows the buffer to ExtAddress bytes, keeping the old contents and
                            // filling the new tail with 0xFF.
                            if (BinaryData.Length < ExtAddress)
                            {
                                byte[] OldData = BinaryData;
                                BinaryData = new byte[ExtAddress];
                                for (int ix2 = OldData.Length; ix2 < BinaryData.Length; ix2++)
                                {
                                    BinaryData[ix2] = 0xFF;
                                }
                                OldData.CopyTo(BinaryData, 0);
                                OldData = null;
                            }
                        }
                        break;
                }
            }
            return newType;
        }

        public class VersionInfo
        {
            public uint StartOffset;
            public uint VersionOffset;
            public bool Nordic;
            public VersionInfo(uint startOffset, uint versionOffset, bool nordic)
            {
                this.StartOffset = startOffset;
                this.VersionOffset = versionOffset;
                this.Nordic = nordic;
            }
        }
    }
}
