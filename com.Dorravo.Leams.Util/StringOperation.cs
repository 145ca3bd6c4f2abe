/*
 * Helpers for fixed-size text fields. They trim or pad a string to fit a byte budget with room for
 * a terminating zero, cut a field at its first '\0', and format bytes as hex.
 */
using System;
using System.Text;

namespace com.Dorravo.Leams.Util
{
    public static class StringOperation
    {
        /// <summary>
        /// 截取字符串，使其ANSI编码（含结尾的'\0'）不超过 size 个字节；isFillZero 时以'\0'补足
        /// </summary>
        public static String ToANSIString(String str, int size, bool isFillZero)
        {
            String result = (null == str) ? "" : str;
            // Drops one character at a time until the default-encoding byte count is at most
            // size-1. For example, "abcdef" in a single-byte encoding with size 5 becomes "abcd".
            while (result.Length > 0 && Encoding.Default.GetByteCount(result) > size - 1)
            {
                result = result.Substring(0, result.Length - 1);
            }
            if (isFillZero)
            {
                // Pads by characters, not bytes, up to size-1 characters.
                result = result.PadRight(size - 1, '\0');
            }
            return result;
        }

        /// <summary>
        /// 从定长字段中取出字符串（到第一个'\0'为止）
        /// </summary>
        public static String ToUnicodeString(String str)
        {
            if (null == str)
            {
                return "";
            }
            int end = str.IndexOf('\0');
            return (end < 0) ? str : str.Substring(0, end);
        }

        public static String ToHexString(byte[] data, int len)
        {
            StringBuilder hex = new StringBuilder(len * 2);
            // Stops at len or at the end of the array, whichever comes first. Each byte becomes
            // two uppercase hex digits.
            for (int i = 0; i < len && i < data.Length; i++)
            {
                hex.Append(data[i].ToString("X2"));
            }
            return hex.ToString();
        }
    }
}
