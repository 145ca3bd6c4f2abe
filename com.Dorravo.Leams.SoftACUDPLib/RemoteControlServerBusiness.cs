/*
 * Handles each received datagram. It strips the security head and checks its key, unpacks the
 * Datagram frame, and passes the first byte of the payload to a processor made by
 * RemoteControlCommandProcessFactory. If the processor leaves a reply, the reply is wrapped again
 * in the same two layers and sent back. A new CommandContext is created per datagram, so pool
 * threads working at the same time do not share sender state. All failures are logged and dropped,
 * and nothing is thrown back to the pool thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 组控制
    /// </summary>
    public class RemoteControlServerBusiness : IBusinessController
    {
        /// <summary>
        /// 套接字，指定使用共享套接字
        /// </summary>
        private UDPSocket __socket;
        /// <summary>
        /// 远程设备操作
        /// </summary>
        private IRemoteControlComputer __remoteController;
        /// <summary>
        /// 暂存
        /// </summary>
        private IRemoteControlServerStore __store;
        /// <summary>
        /// 离线记录存储
        /// </summary>
        private IRemoteControlOfflineRecordStore __offlineStore;
        /// <summary>
        /// 生成组内命令处理类的工厂类对象
        /// </summary>
        private ICommandProcessFactory __cmdProcessFactory;
        /// <summary>
        /// 加安全头
        /// </summary>
        private UniqueCodeServer __uniqueCodeServer;

        /// <summary>
        /// 构造（不使用共享套接字）
        /// </summary>
        /// <param name="remoteController">远程设备操作</param>
        /// <param name="store">暂存</param>
        /// <param name="offlineStore">离线记录存储</param>
        /// <param name="pKey">加安全头Key</param>
        /// <param name="nKeyLen">加安全头Key长度</param>
        public RemoteControlServerBusiness(IRemoteControlComputer remoteController, IRemoteControlServerStore store, IRemoteControlOfflineRecordStore offlineStore, byte[] pKey, int nKeyLen)
        {
            // This constructor leaves __socket null, so SendReplyPacket opens a throwaway socket
            // for every reply.
            __remoteController = remoteController;
            __store = store;
            __offlineStore = offlineStore;
            __cmdProcessFactory = new RemoteControlCommandProcessFactory();
            __uniqueCodeServer = new UniqueCodeServer(pKey, nKeyLen);

        }
        /// <summary>
        /// 构造与共享套接字
        /// </summary>
        /// <param name="socket">共享套接字</param>
        /// <param name="remoteController">远程设备操作</param>
        /// <param name="store">暂存</param>
        /// <param name="offlineStore">离线记录存储</param>
        /// <param name="pKey">加安全头Key</param>
        /// <param name="nKeyLen">加安全头Key长度</param>
        public RemoteControlServerBusiness(UDPSocket socket, IRemoteControlComputer remoteController, IRemoteControlServerStore store, IRemoteControlOfflineRecordStore offlineStore, byte[] pKey, int nKeyLen)
        {
            // With a shared socket, replies go out on the socket that received the request.
            __socket = socket;
            __remoteController = remoteController;
            __store = store;
            __offlineStore = offlineStore;
            __cmdProcessFactory = new RemoteControlCommandProcessFactory();
            __uniqueCodeServer = new UniqueCodeServer(pKey, nKeyLen);
        }
        /// <summary>
        /// 处理数据报的业务逻辑
        /// </summary>
        /// <param name="senderHost">发送方端点</param>
        /// <param name="dataBuff">数据报缓冲区</param>
        /// <param name="dataSize">数据的大小</param>
        public void ProcessDatagram(EndPoint senderHost, byte[] dataBuff, int dataSize)
        {
            // Every error below, including the factory's exception for an unknown command, ends in
            // the catch at the bottom. A bad datagram is only logged and gets no reply.
            try
            {
                // 拆包
                byte[] cmd = new byte[dataSize];
                // The key buffer is fixed at 20 bytes, and 20 is passed to UnPackHead as its
                // capacity. nKeyLen receives the length actually found in the head.
                byte[] key = new byte[20];
                int nKeyLen = 0;
                // UnPackHead writes the inner frame into cmd and returns its length. Zero or less
                // means the head could not be removed, and the datagram is dropped.
                int nCmdLen = __uniqueCodeServer.UnPackHead(dataBuff, dataSize, cmd, key, 20, ref nKeyLen);
                if (nCmdLen <= 0)
                {
                    Output.OutputLog(string.Format("RemoteControlServerBusiness.ProcessDatagram() - UniqueCodeServer::UnPackHead() failed! {0}", senderHost.ToString()));
                    return;
                }
                // 验密钥
                if (!__uniqueCodeServer.CheckSameKey(key, nKeyLen))
                {
                    // A key mismatch is dropped silently for the sender; only this log line
                    // records it.
                    Output.OutputLog(string.Format("RemoteControlServerBusiness.ProcessDatagram() - UniqueCodeServer::CheckSameKey() failed! {0}", senderHost.ToString()));
                    return;
                }
                // recvData is also sized to dataSize. nCmdLen is then reused to hold the payload
                // length returned by Datagram.UnPack.
                byte[] recvData = new byte[dataSize];
                nCmdLen = Datagram.UnPack(cmd, nCmdLen, recvData);
                if (nCmdLen <= 0)
                {
                    Output.OutputLog(string.Format("RemoteControlServerBusiness.ProcessDatagram() - CDatagram::UnPack() failed! {0}", senderHost.ToString()));
                    return;
                }
                //设置上下文（每个数据报一个，池中线程同时处理时发送方不会互相覆盖）
                byte bCmd = recvData[0];
                CommandContext commandContext = new CommandContext();
                // The context carries all three stores and the sender endpoint, which is
                // everything the processor receives apart from the payload.
                commandContext.SetConfig(__store, __remoteController, __offlineStore);
                commandContext.SetSenderEndPoint(senderHost);
                //创建一个处理对象
                CommandProcessor processor = __cmdProcessFactory.CreateCmdProcessor(bCmd, commandContext);
                //处理命令
                processor.ProcessDatagram(recvData, nCmdLen);
                // A null ReplyBuffer means the processor chose not to answer. The reply target is
                // processor.Sender, which may differ from senderHost if the processor changed it.
                if (processor.ReplyBuffer != null)
                {
                    // The key length from the request is passed on, so the reply head is built
                    // with the same key length the request used.
                    SendReplyPacket(processor.Sender, processor.ReplyBuffer, processor.ReplyBufferLength, nKeyLen);
                }

            }
            catch (Exception ex)
            {
                Output.OutputLog(string.Format("RemoteControlServerBusiness.ProcessDatagram() **** Exception:{0} <={1}", ex.ToString(), senderHost.ToString()));
            }
        }
        
        /// <summary>
        /// 发送应答数据报
        /// </summary>
        /// <param name="target">发送到的端点</param>
        /// <param name="cmd">应答数据缓冲区</param>
        /// <param name="cmdLen">应答数据缓冲区大小</param>
        /// <param name="nKeyLen">请求所带安全头Key的长度（0 则应答不加安全头）</param>
        /// <returns>成功OK/失败NG</returns>
        private bool SendReplyPacket(EndPoint target, byte[] cmd, int cmdLen, int nKeyLen)
        {
            // Returns false on any framing or send failure. ProcessDatagram ignores the result, so
            // a failed reply shows up only in the log.
            try
            {
                //组包
                byte[] packedBuff = new byte[1024];
			    // The frame is built in a fixed 1024-byte buffer. A result of 0 from Datagram.Pack
			    // means it did not fit or could not be built, and nothing is sent.
			    int packedBuffLen = Datagram.Pack(cmd, cmdLen, packedBuff, 1024);
			    if (packedBuffLen == 0)
			    {
				    return false;
			    }
			    
			    // 加安全报头
                byte[] packedBuff1 = new byte[1024];
                // The head uses the server's own stored Key, but with the key length taken from
                // the request, so the reply mirrors the request's head.
                int packedBuffLen1 = __uniqueCodeServer.PackHead(__uniqueCodeServer.Key, nKeyLen, packedBuff, packedBuffLen, packedBuff1, 1024);
                if (packedBuffLen1 <= 0)
                {
                    return false;
                }
                //发送数据
                if (__socket != null)
                {
                    // The shared-socket path sends from the listening endpoint.
                    __socket.SendTo(ref packedBuff1, packedBuffLen1, target);
                }
                else
                {
                    // The fallback path opens a new IPv4 UDP socket per reply, and the using block
                    // disposes it right after the send. The reply then comes from an OS-chosen
                    // port, not the listening one.
                    using (Socket socketSendTo = new Socket(AddressFamily.InterNetwork,
                                            SocketType.Dgram,
                                            ProtocolType.Udp))
                    {
                        //发送数据包.
                        socketSendTo.SendTo(packedBuff1, packedBuffLen1, SocketFlags.None, target);
                    }
                }
                // The success log is written only after SendTo returns without throwing.
                Output.OutputLog(string.Format("RemoteControlServerBusiness.SendReplyPacket() **** 发送数据报成功！ => {0}", target.ToString()));
                    
                return true;
            }
            catch (SocketException sockEx)
            {
                // Both catch blocks log the same text and return false. The SocketException branch
                // exists only to catch that type first.
                Output.OutputLog(string.Format("RemoteControlServerBusiness.SendReplyPacket() **** 发送数据包失败！异常：{0} => {1}", sockEx.ToString(), target.ToString()));
                return false;
            }
            catch (Exception ex)
            {
                Output.OutputLog(string.Format("RemoteControlServerBusiness.SendReplyPacket() **** 发送数据包失败！异常：{0} => {1}", ex.ToString(), target.ToString()));
                return false;
            }
        }
    }
}
