/*
 * Implements the RC6 block cipher with 20 rounds, a 16-byte key and 32-bit words. GenerateKey must
 * run first to fill the 44-word key table. Encrypt and Decrypt then transform whole 16-byte
 * blocks, reading each as four words in the machine byte order through BitConverter. All additions
 * and multiplications wrap modulo 2^32.
 */
using System;
using System.Linq;
using System.Text;

namespace com.Dorravo.Leams.Util
{
    public class RC6
    {
        /// <summary>
        /// Key table of 2r+4 = 44 words, all zero until GenerateKey succeeds.
        /// </summary>
        uint[] _SKey = null; 
        readonly int _const_r = 20;
        readonly int _const_b = 16;

        /// <summary>
        /// Seed and step for the initial key table before it is mixed with the key.
        /// </summary>
        readonly uint _P32 = 0xB7E15163;
        readonly uint _Q32 = 0x9E3779B9;
        /// <summary>
        /// Returned by Encrypt and Decrypt when the length is not a multiple of 16.
        /// </summary>
        readonly uint _Improper_Text_Length = 0x00000001; 

        public  RC6()
        {
            _SKey = new uint[2 * _const_r + 4];
        }

        /// <summary>
        /// Returns the live table, so changes made through it alter later encryption.
        /// </summary>
        public uint[] SKey{
            get
            {
                return _SKey;
            }
        }

        /// <summary>
        /// The count is taken mod 32. For 0, C# also masks the shift by 32 down to 0, so the result
        /// is num | num = num, not 0.
        /// </summary>
        private uint RoundLeft (uint num, uint bit)
        {
            bit %= 32;
            return ((num << (int)bit) | (num >> (int)(32 - bit)));
        }
       

        private uint RoundRight (uint num, uint bit)
        {
            bit %= 32;
            return ((num >> (int)bit) | (num << (int)(32 - bit)));
        }

        /// <summary> 
        /// 生成密钥表 
        /// </summary> 
        /// <param name="Key">大小为16字节的种子密钥</param> 
        /// <returns> 
        /// 返回false，如果传入的密钥大小不对 
        /// 返回true，如果传入的密钥大小符合要求，此时已生成了密钥表 
        /// </returns> 
        public bool GenerateKey (byte[] key)
        {
            // Any key other than exactly 16 bytes returns false and leaves the table untouched.
            if (key.Length != _const_b)
            {
                return false;
            }
            uint[] L;
            int c = _const_b / 4;
            L = new uint[c];
            int i = 0;
            for (; i < c; ++i)
            {
                // Packs the key into four words of four bytes each.
                L[i] = BitConverter.ToUInt32(key, i * 4);
            }
            _SKey[0] = _P32;
            for (i = 1; i <= 2 * _const_r + 3; ++i)
            {
                _SKey[i] = _SKey[i - 1] + _Q32;
            }

            UInt32 A = 0,
                    B = 0;
            int n, j = 0, k = 0;
            i = 0;

            // Mixes the key into the table over 3 × max(4, 44) = 132 steps, cycling i over the
            // table and j over the key words; A and B carry each step's result into the next.
            for (k = 3 * Math.Max(c, 2 * _const_r + 4),
                 n = 1; n <= k; ++n)
            {
                A = _SKey[i] = RoundLeft(_SKey[i] + A + B, 3);
                // The rotation count comes from A + B, reduced mod 32 inside RoundLeft.
                B = L[j] = RoundLeft(L[j] + A + B, A + B);
                i = (i + 1) % (2 * _const_r + 4);
                j = (j + 1) % c;
            }
            return true;
        }

        /// <summary> 
        /// 加密一组数据 
        /// </summary> 
        /// <param name="PlainText">明文指针</param> 
        /// <param name="TextLen">明文长度遍历，要求是16的整数</param> 
        /// <param name="CipherText">密文指针</param> 
        /// <returns> 
        /// 返回非零值，如果明文长度有误，此时的返回值表示无效明文长度 
        /// 返回零值，加密成功 
        /// </returns> 
        public UInt32 Encrypt (byte[] PlainText, Int32 TextLen, byte[] CipherText)
        {
            UInt32 t, u, A, B, C, D;
            int i;
        
            int offset = 0;
            int cipherOffset = 0;
            int block = 4;
        
            // A length that is not a multiple of 16 returns 1 before anything is written; a length
            // of 0 writes nothing and returns 0.
            if (Convert.ToBoolean(TextLen & 15))
            {
                return _Improper_Text_Length;
            }

            // Both offsets advance together and each block is fully read before it is written, so
            // CipherText may be the same array as PlainText.
            while (Convert.ToBoolean(TextLen))
            {
                A = BitConverter.ToUInt32(PlainText, offset);
                offset += block;
                B = BitConverter.ToUInt32(PlainText, offset);
                offset += block;
                C = BitConverter.ToUInt32(PlainText, offset);
                offset += block;
                D = BitConverter.ToUInt32(PlainText, offset);
                offset += block;

                TextLen -= 16;
                B = B + _SKey[0];
                D = D + _SKey[1];

                for (i = 1; i <= _const_r; ++i)
                {
                    // t and u are quadratic functions of B and D rotated by 5; their low five bits
                    // set the data-dependent rotations of A and C.
                    t = RoundLeft(B * (2 * B + 1), 5);
                    u = RoundLeft(D * (2 * D + 1), 5);
                    A = RoundLeft(A ^ t, u) + _SKey[2 * i];
                    C = RoundLeft(C ^ u, t) + _SKey[2 * i + 1];

                    // Rotates the four words, so (A,B,C,D) becomes (B,C,D,A) and each round works
                    // on a different pair.
                    uint tmp = A;
                    A = B;
                    B = C;
                    C = D;
                    D = tmp;
                }
                A = A + _SKey[2 * _const_r + 2];
                C = C + _SKey[2 * _const_r + 3];

                Array.Copy(BitConverter.GetBytes(A), 0, CipherText, cipherOffset, block);
                cipherOffset += block;
                Array.Copy(BitConverter.GetBytes(B), 0, CipherText, cipherOffset, block);
                cipherOffset += block;
                Array.Copy(BitConverter.GetBytes(C), 0, CipherText, cipherOffset, block);
                cipherOffset += block;
                Array.Copy(BitConverter.GetBytes(D), 0, CipherText, cipherOffset, block);
                cipherOffset += block;
            }
                return 0x00000000;
        }

        /// <summary> 
        /// 解密一组数据 
        /// </summary> 
        /// <param name="CipherText">密文指针</param> 
        /// <param name="TextLen">密文长度，要求是16的整数倍</param> 
        /// <param name="PlainText">明文指针</param> 
        /// <returns> 
        /// 返回非零值，如果密文长度有误，此时的返回值表示无效密文长度 
        /// 返回零值，解密成功 
        /// </returns> 
        public UInt32 Decrypt (byte[] CipherText, Int32 TextLen, byte[] PlainText)
        {
            uint t, u, A, B, C, D;
            int i;
            int offset = 0;
            int cipherOffset = 0;
            int block = 4;
        
            if (Convert.ToBoolean(TextLen & 15))
            {
                return _Improper_Text_Length;
            }

            while (Convert.ToBoolean(TextLen))
            {
                A = BitConverter.ToUInt32(CipherText, offset);
                offset += block;
                B = BitConverter.ToUInt32(CipherText, offset);
                offset += block;
                C = BitConverter.ToUInt32(CipherText, offset);
                offset += block;
                D = BitConverter.ToUInt32(CipherText, offset);
                offset += block;

                TextLen -= 16;
                // Undoes encryption in reverse order: first the final additions to A and C, then
                // rounds r down to 1, then the initial additions to B and D.
                C = C - _SKey[2 * _const_r + 3];
                A = A - _SKey[2 * _const_r + 2];

                for (i = _const_r; i > 0; --i)
                {

                    // Reverses the encryption rotation, so (A,B,C,D) becomes (D,A,B,C), before
                    // recomputing t and u from the restored B and D.
                    uint tmp = A;
                    A = D;
                    D = C;
                    C = B;
                    B = tmp;

                    u = RoundLeft(D * (2 * D + 1), 5);
                    t = RoundLeft(B * (2 * B + 1), 5);
                    C = RoundRight(C - _SKey[2 * i + 1], t) ^ u;
                    A = RoundRight(A - _SKey[2 * i], u) ^ t;
                }

                D = D - _SKey[1];
                B = B - _SKey[0];

                Array.Copy(BitConverter.GetBytes(A), 0, PlainText, cipherOffset, block);
                cipherOffset += block;
                Array.Copy(BitConverter.GetBytes(B), 0, PlainText, cipherOffset, block);
                cipherOffset += block;
                Array.Copy(BitConverter.GetBytes(C), 0, PlainText, cipherOffset, block);
                cipherOffset += block;
                Array.Copy(BitConverter.GetBytes(D), 0, PlainText, cipherOffset, block);
                cipherOffset += block;
            }
            return 0x00000000;
        }
    }
}
