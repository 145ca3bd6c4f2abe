/*
 * Client that registers and unregisters a soft client with the server over UDP. Registry and
 * UnRegistry each serialize a command and send it through the base UniqueCodeClient's
 * SendAndWaitResponse. They map the outcome to SENDCMD_RESULT: NoReply if sending or waiting
 * fails, Failed on NAK, Successful otherwise. The Pack and UnPack overrides replace the base
 * client's encoding with three layers: Datagram framing, then EncryptLayer, then PackHead. UnPack
 * strips them in the reverse order, so the two must be changed together.
 */
using System;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using System.Net.Sockets;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 软面板客户端注册接口
    /// 通过UDP数据报发送命令到服务器
    /// 返回操作成功(0)、未响应(1)、无效请求(2)
    /// </summary>
    public class RegistryClientController : UniqueCodeClient
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serverIP">目标服务器IP地址</param>
        /// <param name="serverPort">目标服务器端口</param>
        /// <param name="replyTimeout">收取响应数据包超时时间</param>
        public RegistryClientController(string serverIP, int serverPort, int replyTimeout)
            : base(serverIP, serverPort, replyTimeout)
        { }

        /// <summary>
        /// 软客户端注册
        /// </summary>
        /// <param name="serialNum">软客户端序列号</param>
        /// <returns></returns>
        public SENDCMD_RESULT Registry(byte[] serialNum)
        {
            // 构建REGISTRY命令
            DataStruct.SoftAC.COMMAND_REGISTRY cmdReg = new DataStruct.SoftAC.COMMAND_REGISTRY();
            // Init takes the serial number bytes, and the command carries them as given.
            cmdReg.Init(serialNum);
            Output.OutputLog(string.Format("RegistryClientController.Registry() sendCommand - {0}", CommandStructDump.Dump(cmdReg)));
            // 构建命令响应结构体
            DataStruct.SoftAC.REPLY_CMD reply = new DataStruct.SoftAC.REPLY_CMD();
            // The initialized reply is serialized only to size the receive buffer.
            reply.Init();
            // 打包
            Byte[] sendBuff = StructConvert.StructToBytes(cmdReg);
            // The receive buffer length equals the marshalled REPLY_CMD size.
            Byte[] receiveBuff = StructConvert.StructToBytes(reply);
            // 通过UDP协议发送并处理响应数据报
            if (!base.SendAndWaitResponse(sendBuff, sendBuff.Length, receiveBuff, receiveBuff.Length))
                return SENDCMD_RESULT.NoReply;
            // 解包
            reply = (DataStruct.SoftAC.REPLY_CMD)StructConvert.BytesToStruct(receiveBuff, reply.GetType());
            // Any reply byte other than NAK counts as success.
            if (reply.reply == (byte)Reply.NAK)
                return SENDCMD_RESULT.Failed;
            // Logged only when the reply was not a NAK.
            Output.OutputLog(string.Format("RegistryClientController.Registry() Received - {0}", CommandStructDump.Dump(reply)));

            return SENDCMD_RESULT.Successful;
        }

        /// <summary>
        /// 软客户端取消注册
        /// </summary>
        /// <returns></returns>
        public SENDCMD_RESULT UnRegistry()
        {
            // 构建UNREGISTRY命令
            DataStruct.SoftAC.COMMAND_UNREGISTRY cmdReg = new DataStruct.SoftAC.COMMAND_UNREGISTRY();
            // No serial number here; Init alone fills the command.
            cmdReg.Init();
            Output.OutputLog(string.Format("RegistryClientController.UnRegistry() sendCommand - {0}", CommandStructDump.Dump(cmdReg)));
            // 构建命令响应结构体
            DataStruct.SoftAC.REPLY_CMD reply = new DataStruct.SoftAC.REPLY_CMD();
            reply.Init();
            // 打包
            Byte[] sendBuff = StructConvert.StructToBytes(cmdReg);
            // Sized from the initialized reply, as in Registry.
            Byte[] receiveBuff = StructConvert.StructToBytes(reply);
            // 通过UDP协议发送并处理响应数据报
            if (!base.SendAndWaitResponse(sendBuff, sendBuff.Length, receiveBuff, receiveBuff.Length))
                return SENDCMD_RESULT.NoReply;
            // 解包
            reply = (DataStruct.SoftAC.REPLY_CMD)StructConvert.BytesToStruct(receiveBuff, reply.GetType());
            // As in Registry, only NAK maps to Failed.
            if (reply.reply == (byte)Reply.NAK)
                return SENDCMD_RESULT.Failed;
            Output.OutputLog(string.Format("RegistryClientController.UnRegistry() Received - {0}", CommandStructDump.Dump(reply)));

            return SENDCMD_RESULT.Successful;
        }

        #region 重载 - 编码解码

        /// <summary>
        /// 重载 - 编码
        /// 对业务数据报编码
        /// 对业务数据报进行unicode加密、化装头并进行打包
        /// </summary>
        /// <param name="data">原始数据</param>
        /// <param name="packedBuffer">编码后，返回的打包数据缓冲区</param>
        /// <returns>已填入缓冲区的字节数</returns>
        protected override int Pack(byte[] data, int dataLen, byte[] packedBuffer, int packedBufferLen)
        {
            // 对业务数据报编码
            byte[] buffer = new byte[this.MaxSendPackLen];
            // First layer: Datagram framing into a MaxSendPackLen scratch buffer; a result of 0
            // ends packing with 0.
            int bufferLen = Datagram.Pack(data, dataLen, buffer, MaxSendPackLen); // 打包时已经设置datagram头
            if (bufferLen == 0)
                return 0;

            // 对业务数据报进行unicode加密、化装头并进行打包
            byte[] encryptedBuffer = new byte[this.MaxSendPackLen];
            // Second layer: EncryptLayer.Pack takes a null, zero-length first input; fewer than 2
            // output bytes is treated as failure.
            bufferLen = EncryptLayer.Pack(null, 0, buffer, bufferLen, encryptedBuffer, MaxSendPackLen);
            if (bufferLen < 2)
                return 0;
            // Third layer writes into the caller's packedBuffer, bounded by packedBufferLen; again
            // fewer than 2 bytes returns 0.
            bufferLen = PackHead(encryptedBuffer, bufferLen, packedBuffer, packedBufferLen);
            if (bufferLen < 2)
                return 0;

            // The number of bytes in packedBuffer, ready to send.
            return bufferLen;
        }

        /// <summary>
        /// 重载 - 解码
        /// 解码业务数据报
        /// 对dataBuff数据进行解包、除化装头、unicode解密、拆datagram头
        /// 返回交由业务层处理的数据长度（相当于将数据整理成交由业务层处理的数据报）
        /// </summary>
        /// <param name="data">需要解码的编码数据</param>
        /// <param name="unpackedBuffer">解码后返回的原始数据</param>
        /// <returns>已填入缓冲区的字节数</returns>
        protected override int UnPack(byte[] data, int dataLen, byte[] unpackedBuffer)
        {
            // 对数据进行解包、除化装头
            byte[] buffer = new byte[this.MaxReplyPackLen];
            // The outer head is stripped first, undoing PackHead; a zero or negative result
            // returns 0.
            int bufferLen = UnPackHead(data, dataLen, buffer);
            if (bufferLen <= 0)
                return 0;

            // 解密unicode、C#方式的反编码
            byte[] encryptedBuffer = new byte[this.MaxReplyPackLen];
            // Unlike the head step, a non-positive result here is returned as is, so the caller
            // can receive a negative length.
            bufferLen = EncryptLayer.UnPack(null, 0, buffer, bufferLen, encryptedBuffer);
            if (bufferLen <= 0)
                return bufferLen;

            // 对数据报进行解包
            return Datagram.UnPack(encryptedBuffer, bufferLen, unpackedBuffer);
        }
        #endregion
    }
}
