/*
 * Static helpers that convert between strings, bytes and display text. StringToByteArray and
 * ByteArrayToString define the two-bytes-per-character layout that ByteStream uses for its
 * strings. The DB-format pair turns bytes into a 0x-prefixed hex string and back, and the
 * remaining helpers hash text to hex and format durations.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace General
{
    public class StringUtilities
    {
        /// <summary>
        /// Hashes the ASCII bytes of the input and returns 32 lowercase hex digits.
        /// </summary>
        public static string MD5(string a_Str)
        {
            MD5CryptoServiceProvider l_MD5 = new MD5CryptoServiceProvider();
            byte[] l_Bytes = System.Text.Encoding.ASCII.GetBytes(a_Str);
            l_Bytes = l_MD5.ComputeHash(l_Bytes);
            string l_Code = "";
	        for (int i=0 ; i < l_Bytes.Length ; ++i) l_Code += l_Bytes[i].ToString("x2").ToLower();
            return l_Code;
        }

        /// <summary>
        /// 3725 seconds splits into 1 hour, 2 minutes and 5 seconds, giving "1:02:05". Under an
        /// hour the hour part is dropped, so 125 gives "02:05".
        /// </summary>
        public static string SecondsToTime(int a_Seconds)
        {
            int l_Seconds;
            int l_Minutes = Math.DivRem(a_Seconds, 60, out l_Seconds);
            int l_Hours = Math.DivRem(l_Minutes, 60, out l_Minutes);

            string l_SecondsStr;
            if(l_Seconds < 10)
            {
                l_SecondsStr = "0" + l_Seconds;
            }
            else
            {
                l_SecondsStr = l_Seconds.ToString();
            }

            string l_MinutesStr;
            if(l_Minutes < 10)
            {
                l_MinutesStr = "0" + l_Minutes;
            }
            else
            {
                l_MinutesStr = l_Minutes.ToString();
            }

            if(l_Hours > 0)
            {
                return l_Hours + ":" + l_MinutesStr + ":" + l_SecondsStr;
            }
            else
            {
                return l_MinutesStr + ":" + l_SecondsStr;
            }
        }

        /// <summary>
        /// Writes the low byte, then the high byte, of each UTF-16 code unit, so 'A' becomes 0x41,
        /// 0x00.
        /// </summary>
        public static byte[] StringToByteArray(string a_String)
        {
            byte[] l_Buffer = new byte[a_String.Length * 2];
            for(int i = 0; i < a_String.Length; i++)
            {
                l_Buffer[i * 2] = (byte)a_String[i];
                l_Buffer[i * 2 + 1] = (byte)(a_String[i] >> 8);
            }
            return l_Buffer;
        }

        /// <summary>
        /// Uses uppercase hex with each byte padded to two digits, so { 0x0A, 0xFF } gives
        /// "0x0AFF".
        /// </summary>
        public static string ByteArrayToDBFormat(byte[] a_ByteArray)
        {
            string l_DBFormatString = "0x";
            for(int i = 0; i < a_ByteArray.Length; i++)
            {
                string l_ByteStr = a_ByteArray[i].ToString("X");
                if(l_ByteStr.Length < 2)
                {
                    l_ByteStr = "0" + l_ByteStr;
                }

                l_DBFormatString += l_ByteStr;
            }

            return l_DBFormatString;
        }

        /// <summary>
        /// Skips the two-character prefix and parses each following pair. "0x0AFF" gives two bytes,
        /// filled at indices 0 and 1 as i runs through 2 and 4.
        /// </summary>
        public static byte[] DBFormatToByteArray(string a_DBFormatString)
        {
            int l_ByteArraySize = (a_DBFormatString.Length - 2) / 2;
            byte[] l_ByteArray = new byte[l_ByteArraySize];

            for(int i = 2; i < a_DBFormatString.Length; i+=2)
            {
                l_ByteArray[i / 2 - 1] = byte.Parse(a_DBFormatString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
            }

            return l_ByteArray;
        }

        public static string ByteArrayToString(byte[] a_ByteArray)
        {
            return ByteArrayToString(a_ByteArray, false);
        }

        /// <summary>
        /// With a_IgnoreHeader the first two bytes are skipped. Each remaining pair combines a low
        /// and a high byte into one character.
        /// </summary>
        public static string ByteArrayToString(byte[] a_ByteArray, bool a_IgnoreHeader)
        {
            string l_String = "";
            int l_Start;

            if(a_IgnoreHeader == true)
            {
                l_Start = 2;
            }
            else
            {
                l_Start = 0;
            }
            
            for(int i = l_Start; i < a_ByteArray.Length; i+=2)
            {
                l_String += (char)(a_ByteArray[i] + (a_ByteArray[i + 1] << 8));
            }

            return l_String;
        }
    }
// namespace general
}
