using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace common3
{
	/// <summary>
	/// Helpers shared by the programs.
	/// </summary>
	public static class C3Globals
	{
		private static uint[] crcTable;

		/// <summary>
		/// The standard CRC-32 (reflected polynomial 0xEDB88320) of the text's UTF-8 bytes.
		/// </summary>
		public static uint TextCRC32(string text)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
					table[i] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(text))
				crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return ~crc;
		}

		/// <summary>
		/// The current culture's short date pattern as a mask: "M/d/yyyy" gives "MM/DD/YYYY".
		/// </summary>
		public static string LocalDateFormat()
		{
			return Regex.Replace(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, "d+|M+|y+", delegate(Match m) {
				switch (m.Value[0])
				{
					case 'd': return "DD";
					case 'M': return "MM";
					default: return m.Length > 2 ? "YYYY" : "YY";
				}
			});
		}

		/// <summary>
		/// The current culture's long time pattern as a mask: "h:mm:ss tt" gives "HH:MM:SS PM".
		/// </summary>
		public static string LocalTimeFormat()
		{
			return Regex.Replace(CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern, "[Hh]+|m+|s+|t+", delegate(Match m) {
				switch (m.Value[0])
				{
					case 'm': return "MM";
					case 's': return "SS";
					case 't': return "PM";
					default: return "HH";
				}
			});
		}
	}
}
