/*
 * Client side of the update exchange. RequestGina serializes a COMMAND_GETUPDATEGINA carrying a
 * buffer position and sends it through the base UdpClient's SendAndWaitResponse. It converts the
 * answer back into the caller's REPLY_COMMAND_GETUPDATEGINA. MaxReplyPackLen is overridden to
 * 10240 bytes for this client.
 */
using System;

using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class AutoUpdateClient : UdpClient
    {
        public AutoUpdateClient(string serverIP, int serverPort, int replyTimeout)
            : base(serverIP, serverPort, replyTimeout)
        { }

        protected override int MaxReplyPackLen
        {
            get
            {
                // Replies for this client are bounded at 10240 bytes.
                return 10240;
            }
        }

        /// <summary>
        /// 远程GINA最新升级程序请求
        /// </summary>
        /// <param name="nextBufferPos"></param>
        /// <param name="reply"></param>
        /// <returns></returns>
        public bool RequestGina(uint nextBufferPos, ref REPLY_COMMAND_GETUPDATEGINA reply)
        {
            // 构建UpdateGina命令请求
            COMMAND_GETUPDATEGINA req = new COMMAND_GETUPDATEGINA();
            req.Init();
            // The caller's position goes into the request unchanged.
            req.nextBufferPos = nextBufferPos;
            Output.OutputLog(string.Format("AutoUpdateClient.RequestGina() sendCommand - {0}", CommandStructDump.Dump(req)));

            //  打包
            Byte[] sendBuff = StructConvert.StructToBytes(req);
            // The receive buffer is sized by serializing the caller's reply struct, so its length
            // equals that struct's marshalled size.
            Byte[] receiveBuff = StructConvert.StructToBytes(reply);
            // 通过UDP协议发送并处理响应数据报
            if (!base.SendAndWaitResponse(sendBuff, sendBuff.Length, receiveBuff, receiveBuff.Length))
                return false;
            // 解包
            reply = (REPLY_COMMAND_GETUPDATEGINA)StructConvert.BytesToStruct(receiveBuff, reply.GetType());
            // On NAK the caller's reply already holds the server's answer, but false is returned
            // and nothing is logged.
            if (reply.reply == (byte)Reply.NAK)
                return false;
            Output.OutputLog(string.Format("AutoUpdateClient.RequestGina() Received - {0}", CommandStructDump.Dump(reply)));

            return true;
        }
    }
}
