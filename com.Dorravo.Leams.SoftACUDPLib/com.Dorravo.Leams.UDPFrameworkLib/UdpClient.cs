/*
 * Sends one command to a UDP server and waits for one reply. The command is packed into a buffer
 * of MaxSendPackLen bytes and sent from a new socket. The code then polls for up to the reply
 * timeout, reads one datagram from any sender and unpacks it. Up to recvLen bytes of the result go
 * into the caller's buffer. A subclass can change the buffer sizes and the framing by overriding
 * the two length properties and Pack/UnPack. Every path except a full success returns false; a
 * timeout or an exception is also logged.
 */
using System;
using System.Net;
using System.Net.Sockets;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.UDPFrameworkLib
{
    /// <summary>
    /// UDP客户端：打包发送一个命令，等待并拆包服务器的回应
    /// </summary>
    public class UdpClient
    {
        private string _serverIP;
        private int _serverPort;
        /// <summary>
        /// Milliseconds: Poll takes microseconds, so 1000 here becomes 1,000,000 µs, which is one
        /// second.
        /// </summary>
        private int _replyTimeout;

        public UdpClient(string serverIP, int serverPort, int replyTimeout)
        {
            _serverIP = serverIP;
            _serverPort = serverPort;
            _replyTimeout = replyTimeout;
        }

        /// <summary>
        /// Size of the outgoing buffer; it is also passed to Pack as that buffer's limit.
        /// </summary>
        protected virtual int MaxSendPackLen
        {
            get { return UDPCommParam.MaxSendPackLen; }
        }

        protected virtual int MaxReplyPackLen
        {
            get { return UDPCommParam.MaxReplyPackLen; }
        }

        /// <summary>
        /// Returns the packed length; the caller treats zero or less as a failure.
        /// </summary>
        protected virtual int Pack(byte[] data, int dataLen, byte[] packedBuffer, int packedBufferLen)
        {
            return Datagram.Pack(data, dataLen, packedBuffer, packedBufferLen);
        }

        /// <summary>
        /// Returns the unpacked length, with zero or less meaning failure; unpackedBuffer is
        /// MaxReplyPackLen bytes long.
        /// </summary>
        protected virtual int UnPack(byte[] data, int dataLen, byte[] unpackedBuffer)
        {
            return Datagram.UnPack(data, dataLen, unpackedBuffer);
        }

        /// <summary>
        /// 发送并等待回应；回应可以短于接收缓冲区，也可以来自服务器的另一个端口
        /// </summary>
        public bool SendAndWaitResponse(byte[] send, int sendLen, byte[] recv, int recvLen)
        {
            try
            {
                byte[] packed = new byte[MaxSendPackLen];
                int packedLen = Pack(send, sendLen, packed, MaxSendPackLen);
                if (packedLen <= 0)
                {
                    return false;
                }

                // Each call uses a new socket that is never bound. The OS picks a local port at
                // SendTo, and the reply must come back to that port.
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    socket.SendTo(packed, packedLen, SocketFlags.None, new IPEndPoint(IPAddress.Parse(_serverIP), _serverPort));
                    // SelectRead becomes true once a datagram is waiting; false means the timeout
                    // passed with nothing to read.
                    if (!socket.Poll(_replyTimeout * 1000, SelectMode.SelectRead))
                    {
                        Output.OutputLog(String.Format("UdpClient.SendAndWaitResponse() {0}:{1} - no reply", _serverIP, _serverPort));
                        return false;
                    }

                    byte[] reply = new byte[MaxReplyPackLen];
                    // Any address and port are accepted. The sender in `from` is never checked, so
                    // a reply from another server port still counts.
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int replyLen = socket.ReceiveFrom(reply, ref from);

                    byte[] unpacked = new byte[MaxReplyPackLen];
                    int unpackedLen = UnPack(reply, replyLen, unpacked);
                    if (unpackedLen <= 0)
                    {
                        return false;
                    }
                    // Copies the shorter of the two lengths. A 20-byte reply into a 64-byte recv
                    // fills bytes 0–19 and leaves 20–63 as they were.
                    Array.Copy(unpacked, recv, Math.Min(unpackedLen, recvLen));
                    return true;
                }
            }
            catch (Exception e)
            {
                // This also catches a bad _serverIP, which IPAddress.Parse rejects, as well as
                // socket errors.
                Output.OutputLog(String.Format("UdpClient.SendAndWaitResponse() {0}:{1} - {2}", _serverIP, _serverPort, e.Message));
                return false;
            }
        }
    }
}
