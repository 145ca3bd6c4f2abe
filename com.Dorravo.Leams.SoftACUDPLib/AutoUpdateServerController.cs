/*
 * Dispatches incoming update datagrams on the server side. Each packet is unpacked with
 * Datagram.UnPack, and its first byte picks a processor from AutoUpdateCommandProcessFactory. The
 * processor's ReplyBuffer, if set, is packed and sent back over a new UDP socket. Each datagram
 * gets a fresh CommandContext holding only the configured file path and the sender endpoint, so
 * processors created here find SACServerStore and the remote interfaces null. Exceptions from
 * unpacking, dispatch or processing are logged and not rethrown.
 */
using System;
using System.Net;

using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using System.Net.Sockets;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 业务处理器 - AutoUpdate方式
    /// </summary>
    public class AutoUpdateServerController : IBusinessController
    {
        /// <summary>
        /// exe文件部分路径（获取AC、UpdateExe）
        /// </summary>
        private string _filePath;

        // 命令模式 - 命令工厂
        private ICommandProcessFactory _cmdProcessFactory;

        //构造函数
        public AutoUpdateServerController(string filePath)
        {
            // Kept for the controller's lifetime and copied into every per-datagram
            // CommandContext.
            this._filePath = filePath;

            // One factory is created here and reused for every datagram.
            this._cmdProcessFactory = new AutoUpdateCommandProcessFactory();
        }

        /// <summary>
        /// 处理数据报
        /// </summary>
        /// <param name="senderHost">消息发送者的IP地址</param>
        /// <param name="dataBuff">已接收IP数据包的数据，在该方法中进行业务处理</param>
        /// <param name="dataSize">已接收的字节数</param>
        public void ProcessDatagram(EndPoint senderHost, byte[] dataBuff, int dataSize)
        {
            try
            {
                // 1. 解包处理
                byte[] readBuff = new byte[dataSize];
                // readBuff is sized to the received length, so the unpacked body must fit in
                // dataSize bytes.
                int n = Datagram.UnPack(dataBuff, dataSize, readBuff);
                // A zero or negative result from UnPack drops the packet without a reply.
                if (0 >= n)
                {
                    Output.OutputLog(String.Format("AutoUpdateServerController.ProcessDatagram() - CDatagram::UnPack() failed! {0}", senderHost.ToString()));
                    return;
                }
                // 1.1 得到消息处理码
                byte command = readBuff[0];

                // 2. 具体业务处理
                // 2.1 将目标地址填入命令处理上下文（每个数据报一个，池中线程同时处理时发送方不会互相覆盖）
                CommandContext commandContext = new CommandContext();
                // Only the string overload of SetConfig is used, so the context carries no store
                // objects.
                commandContext.SetConfig(_filePath);
                commandContext.SetSenderEndPoint(senderHost);
                // 2.2 创建命令处理器
                CommandProcessor processor = _cmdProcessFactory.CreateCmdProcessor(command, commandContext);
                // 2.3 处理数据 - 填入需要发送的数据，若不需要发送则ReplyBuffer为null
                processor.ProcessDatagram(readBuff, n);

                // 3 发送应答的数据报
                if (processor.ReplyBuffer != null)
                {
                    // Replies go to processor.Sender; ProcessDatagram's bool result is not
                    // consulted, only whether ReplyBuffer was set.
                    SendReplyPacket(processor.Sender, processor.ReplyBuffer, processor.ReplyBufferLength);
                }
            }
            catch (System.Exception e)
            {
                // Catching here keeps a failing datagram from escaping ProcessDatagram; only the
                // message is logged.
                Output.OutputLog(String.Format("AutoUpdateServerController.ProcessDatagram() **** Exception:{0} <={1}", e.Message, senderHost.ToString()));
            }
        }

        #region 发送应答信息

        /// <summary>
        /// 发送应答信息
        /// </summary>
        /// <param name="target"></param>
        /// <param name="cmd"></param>
        /// <param name="cmdLen"></param>
        private bool SendReplyPacket(EndPoint target, byte[] cmd, int cmdLen)
        {
            try
            {
                // UDP数据报打包，包中包含版本校验
                byte[] packed = new byte[10240];
                // Packs into a fixed 10240-byte buffer; a result of 0 means packing failed, and
                // nothing is sent.
                int outLen = Datagram.Pack(cmd, cmdLen, packed, 10240);
                if (0 == outLen)
                    return false;
                // 侦听端口
                using (Socket sData = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    // A socket is opened per reply and disposed by using; only outLen bytes of the
                    // packed buffer are sent.
                    sData.SendTo(packed, outLen, SocketFlags.None, target);
                }
                Output.OutputLog(String.Format("AutoUpdateServerController.SendReplyPacket() **** 发送数据报成功！ => {0}", target.ToString()));

                return true;
            }
            catch( System.Net.Sockets.SocketException eso)
            {
                // Socket errors and any other exception are both logged and reported as false.
                Output.OutputLog(String.Format("AutoUpdateServerController.SendReplyPacket() **** 发送数据包失败！异常：{0} => {1}", eso.ToString(), target.ToString()));
                return false;
            }
            catch (Exception e)
            {
                Output.OutputLog(String.Format("AutoUpdateServerController.SendReplyPacket() **** 发送数据包失败！异常：{0} => {1}", e.ToString(), target.ToString()));
                return false;
            }
        }

        #endregion
    }
}
