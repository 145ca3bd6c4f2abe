/*
 * Computes the MD5 digest of a file's contents and returns it as a 32-character lowercase hex
 * string.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// MD5加密算法
    /// </summary>
    public class FileMd5
    {
        /// <summary>
        /// 获取文件MD5值
        /// </summary>
        /// <param name="fileName">文件绝对路径</param>
        /// <returns>MD5值</returns>
        public static string GetMD5HashFromFile(string fileName)
        {
            byte[] retVal;
            // FileShare.ReadWrite lets the hash be taken while another handle has the file open
            // for writing; a missing file throws from the FileStream constructor.
            using (FileStream file = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                retVal = md5.ComputeHash(file);
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // "x2" pads each byte to two lowercase hex digits, so 10 becomes "0a".
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();  
        }
    }
}
