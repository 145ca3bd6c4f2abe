/*
 * Client side of the same UDP protocol. Each public method builds a command struct, serializes it
 * with StructConvert, and calls the base SendAndWaitResponse. It then decodes the response into
 * the matching reply struct and treats a NAK as failure. The Pack and UnPack overrides put the
 * Datagram framing inside the security head that the base class adds or removes, the same layering
 * the server uses. Calls block until a reply arrives or the base gives up. Failures come back as
 * false, 255 or 0 instead of exceptions.
 */
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 远程控制客户端
    /// </summary>
    public class RemoteControllerClient : UniqueCodeClient
    {
        /// <summary>
        /// 构造＋初始化
        /// </summary>
        /// <param name="serverIP">服务器IP</param>
        /// <param name="serverPort">服务器端口</param>
        /// <param name="replyTimeout">服务器响应超时时间</param>
        public RemoteControllerClient(string serverIP, int serverPort, int replyTimeout)
            : base(serverIP, serverPort, replyTimeout)
        { }
        /// <summary>
        /// 写卡（卡号注册）
        /// </summary>
        /// <param name="cards">CARDREGISTRY</param>
        /// <returns>成功OK/失败NG</returns>
        public bool CardRegistry(CARDREGISTRY cards)
        {
            //构造命令
            COMMAND_CARDREGISTRY cmd = new COMMAND_CARDREGISTRY();
            // Init runs before any field is set, so the later assignment of cards is not
            // overwritten.
            cmd.Init();
            cmd.cards = cards;
            Output.OutputLog(string.Format("RemoteControllerClient.CardRegistry() sendCommand - {0}", CommandStructDump.Dump(cmd)));
            //构造返回值
            REPLY_CMD replyCmd = new REPLY_CMD();
            replyCmd.Init();
            //拆包发送接受
            byte[] toSendBuf = StructConvert.StructToBytes(cmd);
            // The reply struct is serialized only to get a buffer of exactly the reply's size. Its
            // contents are then overwritten by the response.
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            // When no usable response arrives, the method returns false before decoding, and no
            // Received line is logged.
            if (!SendAndWaitResponse(toSendBuf, toSendBuf.Length, recvBuf, recvBuf.Length))
            {
                return false;
            }
            // The reply struct is rebuilt from the bytes the server returned, replacing the
            // initialised copy.
            replyCmd = (REPLY_CMD)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            // Only a NAK counts as failure. Any other reply byte is treated as success, and the
            // Received log is written only on success.
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            Output.OutputLog(string.Format("RemoteControllerClient.CardRegistry() Received - {0}", CommandStructDump.Dump(replyCmd)));
            return true;
        }
        /// <summary>
        /// 读卡(卡号检索)
        /// </summary>
        /// <param name="cards">returned CARDREGISTRY</param>
        /// <returns>成功/失败</returns>
        public bool GetCardReg(ref CARDREGISTRY cards)
        {
            //构造命令
            COMMAND_GET_CARDREG cmd = new COMMAND_GET_CARDREG();
            cmd.Init();
            Output.OutputLog(string.Format("RemoteControllerClient.GetCardReg() sendCommand - {0}", CommandStructDump.Dump(cmd)));
            //构造返回值
            REPLY_CMD_GET_CARDREG replyCmd = new REPLY_CMD_GET_CARDREG();
            replyCmd.Init();
            //拆包发送接受
            byte[] toSendBuf = StructConvert.StructToBytes(cmd);
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            if (!SendAndWaitResponse(toSendBuf, toSendBuf.Length, recvBuf, recvBuf.Length))
            {
                return false;
            }
            replyCmd = (REPLY_CMD_GET_CARDREG)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            // cards is updated only after a non-NAK reply. On any failure the caller's value is
            // left as it was.
            cards = replyCmd.cards;
            Output.OutputLog(string.Format("RemoteControllerClient.GetCardReg() Received - {0}", CommandStructDump.Dump(replyCmd)));
            return true;
        }
        /// <summary>
        /// 终止，安全关闭软件
        /// </summary>
        /// <returns>成功OK/失败NG</returns>
        public bool Shutdown()
        {
            //构造命令
            COMMAND_REMOTE_SHUTDOWN cmd = new COMMAND_REMOTE_SHUTDOWN();
            cmd.Init();
            Output.OutputLog(string.Format("RemoteControllerClient.Shutdown() sendCommand - {0}", CommandStructDump.Dump(cmd)));
            //构造返回值
            REPLY_CMD replyCmd = new REPLY_CMD();
            replyCmd.Init();
            //拆包发送接受
            byte[] toSendBuf = StructConvert.StructToBytes(cmd);
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            if (!SendAndWaitResponse(toSendBuf, toSendBuf.Length, recvBuf, recvBuf.Length))
            {
                return false;
            }
            replyCmd = (REPLY_CMD)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            Output.OutputLog(string.Format("RemoteControllerClient.Shutdown() Received - {0}", CommandStructDump.Dump(replyCmd)));
            return true;
        }
        /// <summary>
        /// 开＋上传
        /// </summary>
        /// <param name="logoinfo">LOGONINFO</param>
        /// <param name="appointmentId">预约号</param>
        /// <returns>成功OK/失败NG</returns>
        public bool Open(LOGONINFO logoinfo, string appointmentId)
        {
            //构造命令
            COMMAND_REMOTE_OPEN cmd = new COMMAND_REMOTE_OPEN();
            cmd.Init();
            // The logon data is copied in through logoInfo.Init, and the appointment id goes into
            // projectInfo, not logoInfo.
            cmd.logoInfo.Init(logoinfo);
            cmd.projectInfo.appointmentId = appointmentId;
            Output.OutputLog(string.Format("RemoteControllerClient.Open() sendCommand - {0}", CommandStructDump.Dump(cmd)));
            //构造返回值
            REPLY_CMD replyCmd = new REPLY_CMD();
            replyCmd.Init();
            //拆包发送接受
            byte[] toSendBuf = StructConvert.StructToBytes(cmd);
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            if (!SendAndWaitResponse(toSendBuf, toSendBuf.Length, recvBuf, recvBuf.Length))
            {
                return false;
            }
            replyCmd = (REPLY_CMD)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            Output.OutputLog(string.Format("RemoteControllerClient.Open() Received - {0}", CommandStructDump.Dump(replyCmd)));
            return true;
        }
        /// <summary>
        /// 查询log处理线程状态
        /// </summary>
        /// <returns>0：上传线程（主）没有执行; 1：上传线程（主）正在执行; 2：离线数据上传线程（备用）正在执行; 3：上传线程（主）、离线数据上传线程（备用）都没有执行; 255：错误</returns>
        public int GetLogStatus()
        {
            //构造命令
            COMMAND_GET_LOGSTATUS cmd = new COMMAND_GET_LOGSTATUS();
            cmd.Init();
            Output.OutputLog(string.Format("RemoteControllerClient.GetLogStatus() sendCommand - {0}", CommandStructDump.Dump(cmd)));
            //构造返回值
            REPLY_CMD_GET_LOGSTATUS replyCmd = new REPLY_CMD_GET_LOGSTATUS();
            replyCmd.Init();
            //拆包发送接受
            byte[] toSendBuf = StructConvert.StructToBytes(cmd);
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            if (!SendAndWaitResponse(toSendBuf, toSendBuf.Length, recvBuf, recvBuf.Length))
            {
                // 255 is used both for a transport failure and for a NAK, matching the error value
                // in the method's documentation.
                return 255;
            }
            replyCmd = (REPLY_CMD_GET_LOGSTATUS)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return 255; }
            Output.OutputLog(string.Format("RemoteControllerClient.GetLogStatus() Received - {0}", CommandStructDump.Dump(replyCmd)));
            // The status byte is returned as received and is not checked against the documented
            // values 0 to 3.
            return replyCmd.status;
        }
        /// <summary>
        /// 安全后门卡号和用户名密码登录
        /// </summary>
        /// <param name="cmd">组合命令</param>
        /// <param name="cmdLen">组合命令长度</param>
        /// <returns>成功OK/失败NG</returns>
        public bool AdminUserCardRegistry(byte[] cmd, int cmdLen)
        {
            //构造返回值
            REPLY_CMD replyCmd = new REPLY_CMD();
            replyCmd.Init();
            //拆包发送接受
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            // The caller's bytes are sent as they are, up to cmdLen. No command struct is built
            // here and nothing is logged.
            if (!SendAndWaitResponse(cmd, cmdLen, recvBuf, recvBuf.Length))
            {
                return false;
            }
            replyCmd = (REPLY_CMD)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            return true;
        }
        /// <summary>
        /// 设置脚本离线文件
        /// </summary>
        /// <param name="cmd">组合命令</param>
        /// <returns>成功OK/失败NG</returns>
        public bool SetOfflineRecord(byte[] cmd)
        {
            //构造返回值
            REPLY_CMD replyCmd = new REPLY_CMD();
            replyCmd.Init();
            //拆包发送接受
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            // The whole array length is sent, unlike AdminUserCardRegistry, which takes an
            // explicit length.
            if (!SendAndWaitResponse(cmd, cmd.Length, recvBuf, recvBuf.Length))
            {
                return false;
            }
            replyCmd = (REPLY_CMD)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            return true;
        }
        /// <summary>
        /// 删除指定脚本记录文件
        /// </summary>
        /// <param name="cmd">组合命令</param>
        /// <returns>成功OK/失败NG</returns>
        public bool DeleteOfflineRecord(byte[] cmd)
        {
            //构造返回值
            REPLY_CMD replyCmd = new REPLY_CMD();
            replyCmd.Init();
            //拆包发送接受
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            // Same flow as SetOfflineRecord; only the caller's command bytes differ.
            if (!SendAndWaitResponse(cmd, cmd.Length, recvBuf, recvBuf.Length))
            {
                return false;
            }
            replyCmd = (REPLY_CMD)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            return true;
        }
        /// <summary>
        /// 删除所有记录文件
        /// </summary>
        /// <returns>成功OK/失败NG</returns>
        public bool ClearOfflineRecord()
        {
            //构造命令
            COMMAND_CLEAR_OFFLINE_RECORD cmd = new COMMAND_CLEAR_OFFLINE_RECORD();
            cmd.Init();
            //构造返回值
            REPLY_CMD replyCmd = new REPLY_CMD();
            replyCmd.Init();
            //拆包发送接受
            byte[] toSendBuf = StructConvert.StructToBytes(cmd);
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            // This method logs neither the command nor the reply, unlike Shutdown or Open.
            if (!SendAndWaitResponse(toSendBuf, toSendBuf.Length, recvBuf, recvBuf.Length))
            {
                return false;
            }
            replyCmd = (REPLY_CMD)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return false; }
            return true;
        }
        /// <summary>
        /// 获取IP
        /// </summary>
        /// <returns>成功IP/失败0</returns>
        public long GetIPAddress()
        {
            //构造命令
            COMMAND_GET_IP_ADDRESS cmd = new COMMAND_GET_IP_ADDRESS();
            cmd.Init();
            //构造返回值
            REPLY_CMD_GET_IP_ADDRESS replyCmd = new REPLY_CMD_GET_IP_ADDRESS();
            replyCmd.Init();
            //拆包发送接受
            byte[] toSendBuf = StructConvert.StructToBytes(cmd);
            byte[] recvBuf = StructConvert.StructToBytes(replyCmd);
            if (!SendAndWaitResponse(toSendBuf, toSendBuf.Length, recvBuf, recvBuf.Length))
            {
                // 0 signals failure or NAK, so a reply whose ipAddress is 0 cannot be told apart
                // from a failure.
                return 0;
            }
            replyCmd = (REPLY_CMD_GET_IP_ADDRESS)StructConvert.BytesToStruct(recvBuf, replyCmd.GetType());
            if (replyCmd.reply == (byte)Reply.NAK) { return 0; }
            return replyCmd.ipAddress;
        }

        /// <summary>
        /// 组内扩展 UDP拆包
        /// </summary>
        /// <param name="data">[in]收到的数据包</param>
        /// <param name="dataLen">[in]收到的数据包的数据长度</param>
        /// <param name="unpackedBuffer">[out]拆出的数据包内容</param>
        /// <returns>成功为拆出的数据长度</returns>
        protected override int UnPack(byte[] data, int dataLen, byte[] unpackedBuffer)
        {
            //1 去除安全头
            byte[] cmd = new byte[MaxReplyPackLen];
            // The base class removes the security head into a buffer of MaxReplyPackLen bytes.
            // Zero or less means the head was rejected, and 0 is returned to the caller.
            int nCmdLen = base.UnPackHead(data, dataLen, cmd);
            if (nCmdLen <= 0)
            {
                return 0;
            }
            //2 拆包，接收的数据包
            return Datagram.UnPack(cmd, nCmdLen, unpackedBuffer);
        }
        /// <summary>
        /// 组内扩展 UDP打包
        /// </summary>
        /// <param name="data">[in]待打包的数据包内容</param>
        /// <param name="dataLen">[in]待打包的数据内容的长度</param>
        /// <param name="packedBuffer">输出打包后的内容</param>
        /// <param name="packedBufferLen">输出打包后的长度</param>
        /// <returns>成功为打包后数据包的长度</returns>
        protected override int Pack(byte[] data, int dataLen, byte[] packedBuffer, int packedBufferLen)
        {
            //1 打包要发送的包
            byte[] cmd = new byte[MaxSendPackLen];
            // The Datagram frame is built first, in a MaxSendPackLen buffer. A return of 0 means
            // framing failed and nothing is sent.
            int nCmdLen = Datagram.Pack(data, dataLen, cmd, MaxSendPackLen);
            if (nCmdLen == 0)
            {
                return 0;
            }

            //2 加安全头
            return base.PackHead(cmd, nCmdLen, packedBuffer, packedBufferLen);
        }
    }
}
