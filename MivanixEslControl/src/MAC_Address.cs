using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Mivanix.EslControl
{
	[Serializable]
	public class MAC_Address
	{
		private const UInt64 IMEI_OUI = 0x124b;

		private UInt64 _MAC;
		private String _MacString;

		// Methods

		public MAC_Address() { }

		public MAC_Address(UInt64 mac)
		{
			_MAC = mac;
			_MacString = null;
		}

		public MAC_Address(Byte[] data, int offset)
		{
			// Initializes a new instance of the class defining a MAC address from 8 octets of binary data.
			StringBuilder sb = new StringBuilder(8);
			if (data != null)
				if (data.Length - offset >= 8)
				{
					for (int i = 0; i < 8; i++)
						sb.AppendFormat("{0:x2}", data[i + offset]);

					_MAC = UInt64.Parse(sb.ToString(), NumberStyles.HexNumber);
					_MacString = null;
				}
		}

		public MAC_Address(Byte[] data, int offset, int size)
		{
			// Initializes a new instance of the class defining a MAC address
			// which is either 6-bytes or 8-bytes.
			StringBuilder sb = new StringBuilder(8);
			if (data != null)
			{
				if (size == 8)
				{
					for (int i = 0; i < 8; i++)
						sb.AppendFormat("{0:x2}", data[i + offset]);
				}
				else
				{
					sb.AppendFormat("{0:x2}", data[offset]);
					sb.AppendFormat("{0:x2}", data[1 + offset]);
					sb.AppendFormat("{0:x2}", data[2 + offset]);
					sb.AppendFormat("0000");
					sb.AppendFormat("{0:x2}", data[3 + offset]);
					sb.AppendFormat("{0:x2}", data[4 + offset]);
					sb.AppendFormat("{0:x2}", data[5 + offset]);
				}
				_MAC = UInt64.Parse(sb.ToString(), NumberStyles.HexNumber);
				_MacString = null;
			}
		}

		internal string Compress(string data)
		{
			string[] parts = null;

			if (data.Length >= 10)
			{
				if (data.Contains(":"))
				{
					// Dashed or colon text of a 6-octet address gets two zero octets after its
					// third octet, so "00:12:4B:01:02:03" compresses to 16 hex digits. Text
					// without a separator is returned as is, and text shorter than 10 characters
					// is never split.
					data = data.Substring(0, 9) + "00:00:" + data.Substring(9);
					parts = data.Split(':');
				}
				else if (data.Contains("-"))
				{
					data = data.Substring(0, 9) + "00-00-" + data.Substring(9);
					parts = data.Split('-');
				}
				else if (data.Contains("."))
				{
					parts = data.Split('.');
				}
			}
			if (parts != null)
			{
				data = null;
				foreach (String s in parts)
				{
					data += s;
				}
			}
			return data;
		}

		public MAC_Address(String Input)
		{
			// Parses the legacy or TI type of MAC address for an ESL from a string, optionally
			// separated by ':', '-' or '.'.  The address stays zero if the string is not recognized.
			try
			{
				String sMac = null;

				if (Input == null)
					return;

				// Remove the separators
				Input = Compress(Input).ToUpper();

				if (Input.Length == 12)
				{
					// A 12-digit form is widened the same way: the three high octets, then 0000,
					// then the three low octets.
					sMac = Input.Substring(0, 6) + "0000" + Input.Substring(6);
				}
				else if (Input.Length == 16)
				{
					sMac = Input;
				}
				else if (Input.Length == 11 || Input.Length == 8)
				{
					if (Input[0] == 'A')
					{ // Custom factory IMEI OUI for ESLs aligned with new 802c MAC scheme.
						// An 8-character short form carries only 7 digits, so 000 pads the value
						// to 10 digits under the 6-digit prefix. "A1234567" becomes
						// 00124B0001234567.
						sMac = "00124B" + (Input.Length == 8 ? "000":"") + Input.Substring(1);
					}
					else if (Input[0] == 'B')
					{ 
						sMac = "3889DC" + (Input.Length == 8 ? "000" : "") + Input.Substring(1);
					}
				}
				if(sMac == null)
					return;

				// A failed TryParse leaves the address zero, matching an unrecognized string.
				UInt64.TryParse(sMac, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _MAC);
				_MacString = null;
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("Invalid MAC address: "+Input);
			}
		}
	
		public override string ToString()
		{
			if (_MacString == null)
			{
				// Only the low 28 bits are shown after B or C, so two addresses that differ above
				// bit 27 can print the same text.
				if (_MAC >> 40 == (ulong)0x3889dc)	// If a USI specified string
					_MacString = String.Format("B{0:X07}", _MAC & 0xfffffff);
				else if (_MAC >> 40 == IMEI_OUI)    // If a factory string
					_MacString = String.Format("A{0:X10}", _MAC & 0xffffffffff);
				else
					_MacString = String.Format("C{0:X07}", _MAC & 0xfffffff);
			}
			return _MacString;
		}

		/// <summary>
		/// IMEI_OUI is 0x124b, so the top 24 bits must be 00124B for this to hold.
		/// </summary>
		public Boolean IsFactoryMac { get => _MAC >> 40 == IMEI_OUI; }

		public string ToLongString()
		{
			return String.Format("{0:X016}", _MAC);
		}

		public string ToMediumString()
		{
			if (_MAC >> 40 == (ulong)0x3889dc)  // If a USI specified string
				return String.Format("B000{0:X07}", _MAC & 0xfffffff);
			else if (_MAC >> 40 == IMEI_OUI)  // If a factory string
				return String.Format("A{0:X10}", _MAC & 0xffffffffff);
			else
				return String.Format("C000{0:X07}", _MAC & 0xfffffff);
		}
		public bool Equals(MAC_Address mac)
		{
			return Int64 == mac.Int64;
		}

		public string ToHex48String()
		{
			// The two octets holding bits 24 to 39 are dropped, which is the reverse of the zero
			// padding added when parsing a 6-octet address.
			return String.Format("{0:x02}.{1:x02}.{2:x02}.{3:x02}.{4:x02}.{5:x02}",
				(_MAC >> 56) & 0xff,
				(_MAC >> 48) & 0xff,
				(_MAC >> 40) & 0xff,
				/* MSB set to 00 in this notation*/
				(_MAC >> 16) & 0xff,
				(_MAC >> 8) & 0xff,
				(_MAC) & 0xff).ToUpper();
		}
		
		internal void CopyTo(byte[] b, int offset)
		{
			if (b.Length - offset >= 8)
			{
				int i = 7 + offset;
				// Written from the end backwards, so the buffer ends up big-endian: the top byte
				// lands at offset.
				b[i--] = (byte)_MAC;
				b[i--] = (byte)(_MAC >> 8);
				b[i--] = (byte)(_MAC >> 16);
				b[i--] = (byte)(_MAC >> 24);
				b[i--] = (byte)(_MAC >> 32);
				b[i--] = (byte)(_MAC >> 40);
				b[i--] = (byte)(_MAC >> 48);
				b[i--] = (byte)(_MAC >> 56);
			}
			else if (b.Length - offset == 6)
			{
				// This branch writes from offset, and it runs only when
				// exactly 6 bytes remain.
				int i = offset;
				b[i++] = (byte)(_MAC >> 56);
				b[i++] = (byte)(_MAC >> 48);
				b[i++] = (byte)(_MAC >> 40);
				/* MSB set to 0x0000 in this format*/
				b[i++] = (byte)(_MAC >> 16);
				b[i++] = (byte)(_MAC >> 8);
				b[i++] = (byte)(_MAC);
			}
		}

		/// <summary>
		/// Writes little-endian and advances offset by 8. A buffer with fewer than 8 bytes left is
		/// left untouched and offset does not move.
		/// </summary>
		internal void CopyToRev(byte[] b, ref int offset)
		{
			if (b.Length - offset >= 8)
			{
				b[offset++] = (byte)_MAC;
				b[offset++] = (byte)(_MAC >> 8);
				b[offset++] = (byte)(_MAC >> 16);
				b[offset++] = (byte)(_MAC >> 24);
				b[offset++] = (byte)(_MAC >> 32);
				b[offset++] = (byte)(_MAC >> 40);
				b[offset++] = (byte)(_MAC >> 48);
				b[offset++] = (byte)(_MAC >> 56);
			}
		}

		// Accessors
		public UInt64 Int64
		{
			get
			{
				return _MAC;
			}
			set
			{
				_MAC = value;
				_MacString = null;
			}
		}

		public bool IsValid
		{
			get
			{
				// Accepts three 24-bit prefixes plus the 40-bit prefix 126a0000.
				return _MAC >> 40 == 0x3889dc || _MAC >> 40 == 0x124b ||
					_MAC >> 24 == 0x126a0000 || _MAC >> 40 == 0x1ab6;
			}
		}
	}
}
