/*
 * Wraps RC6 with simple framing. The key is the MD5 digest of the first keyLen bytes. Encode
 * zero-pads to a multiple of 16 and appends one byte holding the pad count, and Decode reads that
 * byte to report the original length.
 */
using System;


namespace com.Dorravo.Leams.Util
{
    public class EncodeDecode
    {
        private RC6 _rc6;

        public EncodeDecode(byte[] key, int keyLen)
        {
            _rc6 = new RC6();

            byte[] sign = new byte[16];
            byte[] skey = new byte[keyLen];
            Array.Copy(key, skey, keyLen);
            // MD5 yields 16 bytes, exactly the key size GenerateKey accepts.
            MD5Operation.Encrypt(skey, sign);
            _rc6.GenerateKey(sign);
        }

        public int Encode(byte[] message, int len, byte[] encodedBuf, int bufSize)
        {
            int newLen = len;

            if (newLen % 16 > 0)
            {
                newLen = ((newLen / 16) + 1) * 16;
            }
            // A null buffer only asks for the needed size: len 20 pads to 32 and returns 33, the
            // padded length plus the count byte.
            if (null == encodedBuf)
            {
                return newLen + 1;
            }

            if (bufSize < (newLen +1))
            {
                return 0;
            }

            byte[] input = new byte[newLen];
            Array.Copy(message, input, len);
            _rc6.Encrypt(input, newLen, encodedBuf);
            encodedBuf[newLen] = (byte)(newLen - len);
            return newLen + 1;
        }

        public int Decode(byte[] message, int len, byte[] decodedBuf, int bufSize)
        {
            int newLen = len - 1;

            if (bufSize < newLen)
            {
                return 0;
            }
            // Example: 33 bytes in give newLen 32, and a count byte of 12 returns 20, though
            // decodedBuf receives all 32 bytes.
            int decodeLen = newLen - message[len - 1];
            _rc6.Decrypt(message, newLen, decodedBuf);
            return decodeLen;
        }
    }
}
