/*
 * Computes MD5 digests into a caller-supplied buffer. At most sign.Length bytes of the 16-byte
 * digest are copied, so a shorter buffer gets a prefix and a longer one keeps its tail bytes. The
 * string form hashes the text re-encoded with Encoding.Default. The length form hashes only the
 * first keylen bytes, clamped to the array length.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace com.Dorravo.Leams.Util
{
    public class MD5Operation
    {
        public static void Encrypt(byte[] key, byte[] sign)
        {
            MD5 md5 = MD5.Create();

            byte[] dec = md5.ComputeHash(key);
            int len = 0;
            if (dec.Length > sign.Length)
            {
                len = sign.Length;
            }
            else
            {
                len = dec.Length;
            }

            Array.Copy(dec, sign, len);
        }

        public static void Encrypt(String key, byte[] sign)
        {
            byte[] tmp = Encoding.Unicode.GetBytes(key);
            Encrypt(Encoding.Convert(Encoding.Unicode, Encoding.Default, tmp), sign);
        }

        public static void Encrypt(byte[] key, uint keylen, byte[] sign)
        {
            if (key.Length < keylen)
            {
                keylen = (uint)key.Length;
            }
            byte[] tmp = new byte[keylen];
            Array.Copy(key, tmp, keylen);
            Encrypt(tmp, sign);
        }


    }
}
