/*
 * Wraps UDP payloads in a header that carries a key, and strips it again. A frame is the 9-byte
 * SoftACCommandStruct.EncodeDecodeHead, one byte holding the key length, the key bytes, then the
 * payload; for example, a 16-byte key and a 100-byte payload give 9 + 1 + 16 + 100 = 126 bytes.
 * UniqueCodeClient frames with its own key from SetKey and rejects incoming frames that carry any
 * other key. UniqueCodeServer reads the key out of each incoming frame in UnPackHead, can compare
 * it with CheckSameKey and frames replies with a key passed per call. Both sides pass data through
 * unframed when no key is set or the input is too short or lacks the head.
 */
using System;

using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 唯一码客户端发送器
    /// </summary>
    public class UniqueCodeClient : UdpClient
    {
        /// <summary>
        /// After construction or a non-null SetKey this is a 20-byte array, and __nKeyLen says how
        /// many of its leading bytes are the key.
        /// </summary>
        private byte[] __pKey;
        private int __nKeyLen;

        public UniqueCodeClient(string serverIP, int serverPort, int replyTimeout)
            : base(serverIP, serverPort, replyTimeout)
        {
            __pKey = new byte[20];
            __nKeyLen = 0;
        }

        /// <summary>
        /// Keys longer than 20 bytes are cut to their first 20. A null key sets the length to 0,
        /// which turns framing off in both PackHead and UnPackHead.
        /// </summary>
        public void SetKey(byte[] pKey, int keyLen)
        {
            if (null == pKey)
            {
                __pKey = null;
                __nKeyLen = 0;
            }
            else
            {
                __nKeyLen = keyLen;
                if (__nKeyLen > 20)
                {
                    __nKeyLen = 20;
                }
                __pKey = new byte[20];
                Array.Copy(pKey, __pKey, __nKeyLen);
            }
        }

        protected virtual int PackHead(byte[] data, int dataLen, byte[] packedBuffer, int packedBufferLen)
        {
            // A payload larger than the output buffer yields 0, meaning nothing was packed.
            if (dataLen > packedBufferLen)
            {
                return 0;
            }
            // With no key set, the payload is copied as is, without any header.
            if (0 == __nKeyLen)
            {
                Array.Copy(data, packedBuffer, dataLen);
                return dataLen;
            }
            // If the framed message would not fit, the payload goes out unframed instead of
            // failing. With a 16-byte key and a 120-byte buffer, a 100-byte payload needs 126
            // bytes and is copied raw.
            if ((dataLen + 9 + __nKeyLen + sizeof(byte)) > packedBufferLen)
            {
                Array.Copy(data, packedBuffer, dataLen);
                return dataLen;
            }
            if (null == __pKey)
            {
                return 0;
            }

            try
            {
                int currentIndex = 0;

                Array.Copy(SoftACCommandStruct.EncodeDecodeHead, packedBuffer, 9);
                currentIndex += 9;

                // The key length takes a single byte; SetKey's cap of 20 keeps it in range.
                packedBuffer[currentIndex] = (byte)__nKeyLen;
                currentIndex++;

                Array.Copy(__pKey, 0, packedBuffer, currentIndex, __nKeyLen);
                currentIndex += __nKeyLen;

                Array.Copy(data, 0, packedBuffer, currentIndex, dataLen);
                currentIndex += dataLen;

                // The returned value is the total frame length: head, length byte, key and
                // payload.
                return currentIndex;
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("UniqueCodeClient.PackHead() - Exception:{0}", ex.ToString()));
                return 0;
            }
        }

        protected virtual int UnPackHead(byte[] data, int dataLen, byte[] packedBuffer)
        {
            // With no key set, incoming data is copied through unchanged.
            if (0 == __nKeyLen)
            {
                Array.Copy(data, packedBuffer, dataLen);
                return dataLen;
            }
            // Input shorter than the head plus this key cannot be a frame for it and is passed
            // through unchanged.
            if (dataLen < (9 + __nKeyLen + sizeof(byte)))
            {
                Array.Copy(data, packedBuffer, dataLen);
                return dataLen;
            }
            if (null == __pKey)
            {
                return 0;
            }

            try
            {
                int currentIndex;

                for (int i = 0; i < 9; i++)
                {
                    // A datagram without the head counts as unframed and is passed through rather
                    // than rejected.
                    if (data[i] != SoftACCommandStruct.EncodeDecodeHead[i])
                    {
                        Array.Copy(data, packedBuffer, dataLen);
                        return dataLen;
                    }
                }

                // A frame that has the head but a different key length, or different key bytes
                // below, is rejected with 0, unlike the pass-through cases.
                if (data[9] != (byte)__nKeyLen)
                {
                    return 0;
                }

                for (int i = 0; i < __nKeyLen; i++)
                {
                    if (data[9 + i + 1] != __pKey[i])
                    {
                        return 0;
                    }
                }

                // The payload starts after the head, the length byte and the key; 126 bytes with a
                // 16-byte key give currentIndex 26 and a 100-byte payload. packedBuffer's size is
                // not checked, so if it is too small Array.Copy throws and 0 is returned.
                currentIndex = 9 + __nKeyLen + sizeof(byte);
                Array.Copy(data, currentIndex, packedBuffer, 0, (dataLen - currentIndex));

                return (dataLen - currentIndex);
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("UniqueCodeClient.UnPackHead() - Exception:{0}", ex.ToString()));
                return 0;
            }
        }
    }



    /// <summary>
    /// 唯一码服务器解包器
    /// </summary>
    public class UniqueCodeServer
    {
        private byte[] __pKey;
        private int __nKeyLen;

        public byte[] Key
        {
            get
            {
                return __pKey;
            }
        }

        public int KeyLen
        {
            get
            {
                return __nKeyLen;
            }
        }

        /// <summary>
        /// Copies exactly nKeyLen bytes without the client's 20-byte cap; the Key property returns
        /// this internal array itself.
        /// </summary>
        public UniqueCodeServer(byte[] pKey, int nKeyLen)
        {
            if (null == pKey)
            {
                __pKey = null;
                __nKeyLen = 0;
            }
            else
            {
                __nKeyLen = nKeyLen;
                __pKey = new byte[__nKeyLen];
                Array.Copy(pKey, __pKey, __nKeyLen);
            }
        }

        /// <summary>
        /// Uses the same frame layout as UniqueCodeClient.PackHead, but the key comes from the
        /// arguments, so a reply can carry any key the caller passes, such as one read by
        /// UnPackHead.
        /// </summary>
        public int PackHead(byte[] pKey, int nKeyLen, byte[] data, int dataLen, byte[] packedBuffer, int packedBufferLen)
        {
            if (dataLen > packedBufferLen)
            {
                return 0;
            }
            if (0 == nKeyLen)
            {
                Array.Copy(data, packedBuffer, dataLen);
                return dataLen;
            }
            // A frame that would not fit is replaced by the raw payload, as on the client side.
            if ((dataLen + 9 + nKeyLen + sizeof(byte)) > packedBufferLen)
            {
                Array.Copy(data, packedBuffer, dataLen);
                return dataLen;
            }
            if (null == pKey)
            {
                return 0;
            }

            try
            {
                int currentIndex = 0;

                Array.Copy(SoftACCommandStruct.EncodeDecodeHead, packedBuffer, 9);
                currentIndex += 9;

                packedBuffer[currentIndex] = (byte)nKeyLen;
                currentIndex++;

                Array.Copy(pKey, 0, packedBuffer, currentIndex, nKeyLen);
                currentIndex += nKeyLen;

                Array.Copy(data, 0, packedBuffer, currentIndex, dataLen);
                currentIndex += dataLen;

                return currentIndex;
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("UniqueCodeServer.PackHead() - Exception:{0}", ex.ToString()));
                return 0;
            }
        }

        public int UnPackHead(byte[] data, int dataLen, byte[] unpackedBuffer, byte[] pKey, int nKeyMaxLen, ref int nKeyLen)
        {
            // unpackedBuffer must be at least dataLen long, even though only the payload is
            // written to it; otherwise 0 is returned.
            if (unpackedBuffer.Length < dataLen)
            {
                return 0;
            }
            // Fewer than 10 bytes cannot hold the head and the length byte, so the data is passed
            // through and nKeyLen is set to 0.
            if (dataLen < (9 + sizeof(byte)))
            {
                nKeyLen = 0;
                Array.Copy(data, unpackedBuffer, dataLen);
                return dataLen;
            }

            try
            {
                int currentIndex;

                for (int i = 0; i < 9; i++)
                {
                    if (data[i] != SoftACCommandStruct.EncodeDecodeHead[i])
                    {
                        nKeyLen = 0;
                        Array.Copy(data, unpackedBuffer, dataLen);
                        return dataLen;
                    }
                }

                // The key length comes from byte 9, so it lies between 0 and 255.
                nKeyLen = (int)data[9];
                // A declared key longer than the rest of the datagram makes the input count as
                // unframed.
                if (nKeyLen < 0 || (dataLen < (9 + nKeyLen + sizeof(byte))))
                {
                    nKeyLen = 0;
                    Array.Copy(data, unpackedBuffer, dataLen);
                    return dataLen;
                }

                // The key must be strictly shorter than nKeyMaxLen, so a 20-byte key needs
                // nKeyMaxLen of at least 21. On this rejection nKeyLen keeps the value read from
                // the frame.
                if (nKeyLen >= nKeyMaxLen)
                {
                    Output.OutputLog("UniqueCodeServer.PackHead() - Exception:唯一码缓冲区不足");
                    return 0;
                }

                currentIndex = 9 + sizeof(byte);
                Array.Copy(data, currentIndex, pKey, 0, nKeyLen);
                currentIndex += nKeyLen;

                // Returns the payload length; 126 bytes with an 8-byte key give currentIndex 18
                // and a 108-byte payload.
                Array.Copy(data, currentIndex, unpackedBuffer, 0, (dataLen - currentIndex));

                return (dataLen - currentIndex);
            }
            catch (Exception ex)
            {
                Output.OutputLog(String.Format("UniqueCodeServer.PackHead() - Exception:{0}", ex.ToString()));
                return 0;
            }
        }

        /// <summary>
        /// A zero length counts as a match, and that is the value UnPackHead reports for
        /// pass-through input. Otherwise the length and every byte must equal the stored key.
        /// </summary>
        public bool CheckSameKey(byte[] pKey, int nKeyLen)
        {
            if (0 == nKeyLen)
            {
                return true;
            }
            if (__nKeyLen != nKeyLen)
            {
                return false;
            }
            if ((null == __pKey) || (null == pKey))
            {
                return false;
            }
            for (int i = 0; i < nKeyLen; i++)
            {
                if (__pKey[i] != pKey[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
