/*
 * Static helpers that reinterpret 32-bit values, convert Q-format fixed point, turn seconds into
 * dates against two bases, format and parse date strings, compute byte-sum and hex-pair checksums,
 * test characters and convert IPv4 addresses. The methods are independent, and no call order is
 * needed. The only shared state is the two timestamp base fields. They are public and not
 * readonly, so each timestamp conversion uses whatever value they hold at the time. GetDateString
 * with both flags set produces the same layout that StringToTime parses.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;

namespace BellaZa.Common
{
    public class Utils
    {
        private const int MAX_BITS_TO_USE = 32;
        private const int BASE_10 = 10;
        private const int ASCII_DIFF = 48;
        public const int MSECS_IN_SEC = 1000;
        public const int SECS_IN_MIN = 60;
        public const int MINS_IN_HOUR = 60;
        public const int SECS_IN_HOUR = 60 * 60;

        private static char[] HEX_TOP_ARR = new char[] { 'A', 'B', 'C', 'D', 'E', 'F' };
        private static int[] HEX_TOP_ARR_NUMERIC = new int[] { 10, 11, 12, 13, 14, 15 };

        /// <summary>
        /// Orders arrays by length first, so a longer array is always bigger. Equal-length arrays
        /// are then compared byte by byte, and the first difference decides. For example, {1,2}
        /// against {1,3} gives B_BIGGER. A null argument throws.
        /// </summary>
        public static ArrayCompareResult ArrayCompare(byte[] a, byte[] b)
        {
            if (a.Length > b.Length)
                return ArrayCompareResult.A_BIGGER;
            else if (b.Length > a.Length)
                return ArrayCompareResult.B_BIGGER;
            else
            {
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] == b[i])
                    {
                        continue;
                    }
                    else if (a[i] > b[i])
                        return ArrayCompareResult.A_BIGGER;
                    else
                        return ArrayCompareResult.B_BIGGER;
                }

                return ArrayCompareResult.EQUAL;
            }
        }

        /// <summary>
        /// Writes the float's four bytes and reads them back as an unsigned integer. Writer and
        /// reader share one stream with the same byte order, so the raw IEEE 754 bit pattern is
        /// kept rather than the numeric value, e.g. 1.0f gives 0x3F800000. The three methods below
        /// use the same round trip for the other type pairs.
        /// </summary>
        public static uint FloatAsUInt32(float f)
        {
            byte[] binContainer = new byte[4];
            MemoryStream binWr = new MemoryStream(binContainer);
            BinaryWriter bw = new BinaryWriter(binWr);

            BinaryReader br = new BinaryReader(binWr);

            bw.Write(f);
            // Rewinds the shared stream so the reader starts at the bytes the writer just filled.
            binWr.Position = 0;
            return br.ReadUInt32();
        }

        public static float UInt32AsFloat(uint n)
        {
            byte[] binContainer = new byte[4];
            MemoryStream binWr = new MemoryStream(binContainer);
            BinaryWriter bw = new BinaryWriter(binWr);

            BinaryReader br = new BinaryReader(binWr);

            bw.Write(n);
            binWr.Position = 0;
            return br.ReadSingle();
        }

        public static UInt32 Int32AsUInt32(Int32 i)
        {
            byte[] binContainer = new byte[4];
            MemoryStream binWr = new MemoryStream(binContainer);
            BinaryWriter bw = new BinaryWriter(binWr);

            BinaryReader br = new BinaryReader(binWr);

            bw.Write(i);
            binWr.Position = 0;
            return br.ReadUInt32();
        }

        public static Int32 UInt32AsInt32(UInt32 n)
        {
            byte[] binContainer = new byte[4];
            MemoryStream binWr = new MemoryStream(binContainer);
            BinaryWriter bw = new BinaryWriter(binWr);

            BinaryReader br = new BinaryReader(binWr);

            bw.Write(n);
            binWr.Position = 0;
            return br.ReadInt32();
        }

        /// <summary>
        /// Scales by 2^Q and truncates toward zero. For example, 1.5 with Q=8 gives 384.
        /// </summary>
        public static uint FloatToQ(float f, int Q)
        {
            return (uint)(Math.Pow(2, Q) * f);
        }

        /// <summary>
        /// Inverse of FloatToQ: 384 with Q=8 gives 1.5. Bits lost to truncation are not recovered.
        /// </summary>
        public static float QToFloat(uint N, int Q)
        {
            float f = ((float)N) / ((float)Math.Pow(2, Q));

            return f;
        }

        public static DateTime TIMESTAMP_BASE = new DateTime(2000, 1, 1, 0, 0, 0);
        public static DateTime TIMESTAMP_BASE_1970 = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// Whole seconds since the 1970 base; the fraction of a second is dropped by the cast. The
        /// DateTime Kind is not taken into account.
        /// </summary>
        public static uint DateToTimestamp1970(DateTime Date)
        {
            var span = Date - TIMESTAMP_BASE_1970;
            return (uint)(span.TotalSeconds);
        }

        public static DateTime Timestamp1970ToDate(uint Ts)
        {
            return TIMESTAMP_BASE_1970 + TimeSpan.FromSeconds(Ts);
        }

        /// <summary>
        /// Counterpart of DateToTimestamp, counting seconds from TIMESTAMP_BASE rather than from
        /// the 1970 base.
        /// </summary>
        public static DateTime TimestampToDate(uint Ts)
        {
            return TIMESTAMP_BASE + TimeSpan.FromSeconds(Ts);
        }

        public static uint DateToTimestamp(DateTime Date)
        {
            var span = Date - TIMESTAMP_BASE;
            return (uint)(span.TotalSeconds);
        }

        /// <summary>
        /// Expects "day-month-year hour:min:sec" with exactly one space, two dashes and two colons.
        /// Fields need not be zero-padded. Wrong part counts return null straight away. Non-numeric
        /// fields or an impossible date throw inside the try and also end as null.
        /// </summary>
        public static DateTime? StringToTime(string timeStr)
        {
            DateTime? fRet = null;

            try
            {
                if (string.IsNullOrEmpty(timeStr)) return fRet;
                // StringSplitOptions.None keeps empty parts, so a double space yields three parts
                // and is rejected.
                string[] timeParts = timeStr.Split(new string[] { " " }, StringSplitOptions.None);
                if (timeParts.Length != 2) return fRet;

                string date = timeParts[0];
                string[] dateParts = date.Split(new string[] { "-" }, StringSplitOptions.None);
                if (dateParts.Length != 3) return fRet;

                int day = int.Parse(dateParts[0]);
                int month = int.Parse(dateParts[1]);
                int year = int.Parse(dateParts[2]);

                string time = timeParts[1];
                string[] timedParts = time.Split(new string[] { ":" }, StringSplitOptions.None);
                if (timedParts.Length != 3) return fRet;
                int hour = int.Parse(timedParts[0]);
                int min = int.Parse(timedParts[1]);
                int sec = int.Parse(timedParts[2]);

                fRet = new DateTime(year, month, day, hour, min, sec);
            }
            catch (Exception) { }

            return fRet;
        }

        public static string GetDateString(DateTime date)
        {
            return GetDateString(date, true, true);
        }

        public static string GetDateString(DateTime date, bool withDate, bool withTime)
        {
            // Only the time fields are padded below 10. The date part stays unpadded, e.g. "5-3-…"
            // rather than "05-03-…". A time of 7:05:30 gives "07:05:30".
            string dStr = date.Day + "-" + date.Month + "-" + date.Year;
            string hStr = date.Hour < BASE_10 ? "0" + date.Hour : "" + date.Hour;
            string mStr = date.Minute < BASE_10 ? "0" + date.Minute : "" + date.Minute;
            string sStr = date.Second < BASE_10 ? "0" + date.Second : "" + date.Second;

            string tStr = hStr + ":" + mStr + ":" + sStr;

            // The separating space is added only when both parts are requested.
            return (withDate == true ? dStr : "") + ((withDate == true && withTime == true) ? " " : "") + (withTime == true ? tStr : "");
        }

        /// <summary>
        /// Adds the four bytes of the value and keeps the low 8 bits. For example, 0x01020304 gives
        /// 10, and 0xFFFFFFFF sums to 1020, which truncates to 0xFC.
        /// </summary>
        public static Byte GetChecksum(UInt32 uiValue)
        {
            return (Byte)(((uiValue >> 0x18) & 0xFF) + ((uiValue >> 0x10) & 0xFF) + ((uiValue >> 0x08) & 0xFF) + (uiValue & 0xFF));
        }
        /// <summary>
        /// input is assumed to have the following format: XXXXXXXX - take xx from every 2, and parse it as a hex value.
        /// total sum of the values is z.
        /// the last two digits of the hex string value of z are the result
        /// </summary>
        public static string GetCheckSum(uint serial)
        {
            // The hex string has no leading zeros, so 0x0A becomes "A" and is treated as a
            // single-digit group.
            return GetCheckSum(Convert.ToString(serial, 16).ToUpper());
        }

        public static string GetCheckSum(string serial)
        {
            // Only 1 to 9 characters are accepted; anything else returns null.
            if (string.IsNullOrEmpty(serial)) return null;
            int len = serial.Length;
            if (len <= 0 || len > 9) return null;

            List<string> sectionsOfTwo = new List<string>(0);
            int usedIdx = len;

            string currItem = "";
            StringBuilder item = null;
            // Walks the string from its last character backwards and builds groups of two, each
            // new character being inserted before the previous one. The loop ends only through the
            // break at index 0, because a single-character string is never empty.
            while (!string.IsNullOrEmpty(currItem = serial[--usedIdx].ToString()))
            {
                if (item == null || item.Length >= 2)
                    item = new StringBuilder(0);
                switch (item.Length)
                {
                    case 0: item.Append(currItem); break;
                    case 1: item.Insert(0, currItem); break;
                    default: break;
                }

                // A leftover single character at the front of an odd-length string becomes its own
                // group. Worked example, "1A2B3": the groups are "B3", "A2" and "1".
                if (item.Length == 2 || usedIdx == 0)
                    sectionsOfTwo.Add(item.ToString());
                if (usedIdx == 0) break;
            }
            int count = sectionsOfTwo.Count;
            UInt32 total = 0;
            for (int i = 0; i < count; i++)
            {
                // Parses each group as hex; a non-hex character throws FormatException here. In
                // the example, 0xB3 + 0xA2 + 0x1 = 0x156.
                total += UInt32.Parse(sectionsOfTwo[i], System.Globalization.NumberStyles.HexNumber);
            }
            string hex = Convert.ToString(total, 16).ToUpper();
            // Keeps the last two hex digits, so 0x156 yields "56". A total below 0x10 returns a
            // single digit without padding.
            if (hex.Length > 2){
                hex = hex.Substring(hex.Length - 2, 2);
            }

            return hex;
        }

        public static DateTime GetDateTimeFromSeconds1970(int seconds)
        {
            // Zero and negative inputs both map to the 1970 base itself.
            if (seconds <= 0) return TIMESTAMP_BASE_1970;

            DateTime dt = new DateTime(1970, 01, 01, 0, 0, 0);

            TimeSpan ts = new TimeSpan(0, 0, seconds);

            return dt.Add(ts);
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        public static double RadiansToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        /// <summary>
        /// Tests every start position, so overlapping matches each count: "aa" occurs twice in
        /// "aaa". The comparison is ordinal and case-sensitive. A null or empty argument gives 0.
        /// </summary>
        public static int GetNumOfOccurencesInString(string strToCheckIn, string valToCheckFor)
        {
            int fRet = 0;

            if (!string.IsNullOrEmpty(strToCheckIn) && !string.IsNullOrEmpty(valToCheckFor))
            {
                int len = strToCheckIn.Length;
                for (int i = 0; i < len; i++)
                {
                    // Near the end of the string fewer than valToCheckFor.Length characters
                    // remain, so the compare is non-zero there and nothing is counted.
                    if (string.CompareOrdinal(strToCheckIn, i, valToCheckFor, 0, valToCheckFor.Length) == 0)
                    {
                        fRet++;
                    }
                }
            }

            return fRet;
        }

        /// <summary>
        /// True only if every character is an ASCII letter A–Z or a–z. Null or empty returns false,
        /// and spaces, digits and accented letters all fail.
        /// </summary>
        public static bool IsTextOnly(string strToCheck)
        {
            bool fRet = true;
            int upperACode = Convert.ToInt32('A');
            int upperZCode = Convert.ToInt32('Z');
            int lowerACode = Convert.ToInt32('a');
            int lowerZCode = Convert.ToInt32('z');

            if (string.IsNullOrEmpty(strToCheck)) return false;
            char[] items = strToCheck.ToCharArray();
            int count = items.Length;
            for (int i = 0; i < count; i++)
            {
                int charVal = Convert.ToInt32(items[i]);
                if (
                    (charVal < upperACode || charVal > upperZCode)
                    &&
                    (charVal < lowerACode || charVal > lowerZCode)
                    )
                {
                    fRet = false;
                    break;
                }
            }

            return fRet;
        }

        /// <summary>
        /// True only for ASCII digits 0–9. Signs, decimal points and whitespace fail, and null or
        /// empty returns false.
        /// </summary>
        public static bool IsNumerical(string strToCheck)
        {
            bool fRet = true;
            int zeroCode = Convert.ToInt32('0');
            int nineCode = Convert.ToInt32('9');

            if (string.IsNullOrEmpty(strToCheck)) return false;
            char[] items = strToCheck.ToCharArray();
            int count = items.Length;
            for (int i = 0; i < count; i++)
            {
                int charVal = Convert.ToInt32(items[i]);
                if (
                    charVal < zeroCode || charVal > nineCode
                    )
                {
                    fRet = false;
                    break;
                }
            }

            return fRet;
        }

        /// <summary>
        /// Null returns null, empty returns "". Otherwise UTF-16 code units are reversed one by one
        /// and concatenated into a new string.
        /// </summary>
        public static string Reverse(string original)
        {
            if (original == null) return null;

            string fRet = "";

            if (string.IsNullOrEmpty(original)) return fRet;
            char[] toReverse = original.ToCharArray();
            List<char> lstChars = toReverse.ToList<char>();
            lstChars.Reverse();
            toReverse = lstChars.ToArray();
            int count = toReverse.Length;
            for (int i = 0; i < count; i++)
            {
                fRet += toReverse[i].ToString();
            }

            return fRet;
        }

        public static string ConvertToIPString(uint ip)
        {
            return (ip >> 24 & 0xFF) + "." + (ip >> 16 & 0xFF) + "." + (ip >> 8 & 0xFF) + "." + (ip & 0xFF);
        }

        /// <summary>
        /// Returns 0 for null, empty or anything that does not split into exactly four parts. A
        /// non-numeric part throws from UInt32.Parse.
        /// </summary>
        public static uint ConvertToIP(string ip)
        {
            uint fRet = 0;

            if (!string.IsNullOrEmpty(ip))
            {
                string[] parts = ip.Split(new string[] { "." }, StringSplitOptions.None);
                if (parts != null && parts.Length == 4)
                {
                    string part1 = parts[0];
                    string part2 = parts[1];
                    string part3 = parts[2];
                    string part4 = parts[3];

                    uint part1Val = UInt32.Parse(part1);
                    uint part2Val = UInt32.Parse(part2);
                    uint part3Val = UInt32.Parse(part3);
                    uint part4Val = UInt32.Parse(part4);

                    // Packs the first part into the top byte, matching the order ConvertToIPString
                    // reads back.
                    fRet = (part1Val << 24) + (part2Val << 16) + (part3Val << 8) + part4Val;
                }
            }

            return fRet;
        }
    }
}
