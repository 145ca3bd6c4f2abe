/*
 * Computes the MD5 digest of a file's contents and returns it as hex text; the file is opened
 * read-only with ReadWrite sharing, so it can be hashed while another process is writing it.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class FileMd5
    {
        public static String GetMD5HashFromFile(string fileName)
        {
            byte[] retVal;
            using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                retVal = md5.ComputeHash(file);
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // Format x2 gives two lowercase hex digits per byte, so byte 0x0A becomes 0a and
                // the 16-byte digest yields 32 characters.
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
