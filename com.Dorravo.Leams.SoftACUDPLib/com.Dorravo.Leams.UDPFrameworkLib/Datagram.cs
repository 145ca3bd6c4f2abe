/*
 * Wraps payloads in two layers, each with a Pack that fills the caller's buffer and an UnPack that
 * extracts the payload; both return a byte count, with 0 meaning rejection. Datagram adds a 4-byte
 * header of version, little-endian length and additive checksum. EncryptLayer adds a one-byte flag
 * and, when a key is given, encrypts the data with EncodeDecode.
 */
using System;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.UDPFrameworkLib
{
    /// <summary>
    /// 数据报封装：版本(1) + 数据长度(2) + 校验和(1) + 数据
    /// </summary>
    public static class Datagram
    {
        const byte Version = 1;
        const int HeadLen = 4;

        public static int Pack(byte[] src, int len, byte[] dst, int dstSize)
        {
            // The payload must be 1 to 65535 bytes so its length fits in two bytes, and header
            // plus payload must fit in dst.
            if (len <= 0 || len > 0xFFFF || len + HeadLen > dstSize)
            {
                return 0;
            }
            Array.Copy(src, 0, dst, HeadLen, len);
            dst[0] = Version;
            dst[1] = (byte)(len & 0xFF);
            // Low byte first: a 300-byte payload is stored as 0x2C, then 0x01.
            dst[2] = (byte)(len >> 8);
            // The payload is copied before this step because the checksum is taken over dst.
            dst[3] = CheckSum(dst, HeadLen, len);
            return len + HeadLen;
        }

        public static int UnPack(byte[] src, int len, byte[] dst)
        {
            // An empty payload, where len equals the header length, is rejected along with a wrong
            // version.
            if (len <= HeadLen || src[0] != Version)
            {
                return 0;
            }
            int dataLen = src[1] | (src[2] << 8);
            // The declared length must equal the bytes received. dst must hold dataLen bytes or
            // Array.Copy throws.
            if (dataLen != len - HeadLen || src[3] != CheckSum(src, HeadLen, dataLen))
            {
                return 0;
            }
            Array.Copy(src, HeadLen, dst, 0, dataLen);
            return dataLen;
        }

        static byte CheckSum(byte[] data, int offset, int len)
        {
            byte sum = 0;
            for (int i = offset; i < offset + len; i++)
            {
                // Byte addition wraps, so the sum is modulo 256: bytes 0x80 and 0x90 give 0x10.
                sum += data[i];
            }
            return sum;
        }
    }

    /// <summary>
    /// 加密层：标志(1，0 明文 / 1 密文) + 数据；密文用 EncodeDecode(RC6) 以密钥加密，密钥为空即明文
    /// </summary>
    public static class EncryptLayer
    {
        public static int Pack(byte[] key, int keyLen, byte[] src, int len, byte[] dst, int dstSize)
        {
            if (null == key || 0 == keyLen)
            {
                if (len + 1 > dstSize)
                {
                    return 0;
                }
                Array.Copy(src, 0, dst, 1, len);
                dst[0] = 0;
                return len + 1;
            }

            EncodeDecode coder = new EncodeDecode(key, keyLen);
            // The first Encode call, with no output buffer, supplies the size for allocating the
            // output of the second call.
            byte[] encoded = new byte[coder.Encode(src, len, null, 0)];
            int encodedLen = coder.Encode(src, len, encoded, encoded.Length);
            if (encodedLen + 1 > dstSize)
            {
                return 0;
            }
            Array.Copy(encoded, 0, dst, 1, encodedLen);
            dst[0] = 1;
            return encodedLen + 1;
        }

        public static int UnPack(byte[] key, int keyLen, byte[] src, int len, byte[] dst)
        {
            if (len < 2)
            {
                return 0;
            }
            if (0 == src[0])
            {
                Array.Copy(src, 1, dst, 0, len - 1);
                return len - 1;
            }
            // After the flag, the ciphertext must be 16k + 1 bytes long, so len 18 or 34 passes
            // and 33 fails. A flag other than 0 or 1, or a missing key, is rejected.
            if (1 != src[0] || null == key || 0 == keyLen || (len - 2) % 16 != 0)
            {
                return 0;
            }

            byte[] encoded = new byte[len - 1];
            Array.Copy(src, 1, encoded, 0, len - 1);
            return new EncodeDecode(key, keyLen).Decode(encoded, len - 1, dst, dst.Length);
        }
    }
}
