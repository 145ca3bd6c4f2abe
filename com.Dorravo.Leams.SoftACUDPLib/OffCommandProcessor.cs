/*
 * Handles a power-off request. After checking that the datagram is exactly COMMAND_OFF in size, it
 * passes the card, the sender's StringIP, operationID and feedback to
 * SACServerStore.GetCloseAuthorization, with the last two arguments fixed at false and 0. The
 * answer is a plain REPLY_CMD whose reply byte is AUTH_RESULT.Success or Failed. No user data is
 * returned.
 */
using System;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 处理关机评教命令
    /// </summary>
    public class OffCommandProcessor : CommandProcessor
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public override Type CmdType
        {
            // The marshalled size of COMMAND_OFF is the only accepted datagram length.
            get { return typeof(COMMAND_OFF); }
        }

        /// <summary>
        /// 是否需要编码
        /// 命令是否编码传输 每种命令视需求而定
        /// </summary>
        public override bool NeedEncrypt
        {
            get { return true; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commandContext"></param>
        public OffCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        { }


        /// <summary>
        /// 处理数据报
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataLen"></param>
        /// <returns></returns>
        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_OFF authInfo = new COMMAND_OFF();

                // 1. 校验接收的命令
                if (dataLen != System.Runtime.InteropServices.Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("OffCommandProcessor.ProcessDatagram() **** 请求关机授权失败！非期望的数据长度 <={0}", this.Sender.ToString()));
                    // Mismatch returns false with no ReplyBuffer assigned.
                    return false;
                }
                // 2. 获取命令数据
                authInfo = (COMMAND_OFF)StructConvert.BytesToStruct(data, CmdType);
                // The full request, including operationID and feedback, is dumped before the store
                // call.
                Output.OutputLog(String.Format("OffCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(authInfo)));
                UInt32 card = authInfo.card;
                Output.OutputLog(String.Format("OffCommandProcessor.ProcessDatagram()  ****  请求关机授权 <= {0} card:{1}", this.Sender.ToString(), card));

                // 3. 处理具体的授权请求
                REPLY_CMD replyInfo = new REPLY_CMD();
                // Init sets the defaults; only the reply byte is changed below.
                replyInfo.Init();
                // 授权鉴定
                if (this._commandContext.SACServerStore.GetCloseAuthorization(card, this.StringIP, authInfo.operationID, authInfo.feedback, false, 0))
                {// 授权成功
                    Output.OutputLog(String.Format("OffCommandProcessor.ProcessDatagram()  ****  获取关机授权成功 <= {0} card:{1}", this.Sender.ToString(), card));
                    // The result byte is the only field that differs between a granted and a
                    // refused request.
                    replyInfo.reply = (Byte)AUTH_RESULT.Success;
                }
                else
                {// 授权失败
                    Output.OutputLog(String.Format("OffCommandProcessor.ProcessDatagram()  ****  获取关机授权失败 <= {0} card:{1}", this.Sender.ToString(), card));
                    // A refusal still sends a reply, marked Failed.
                    replyInfo.reply = (Byte)AUTH_RESULT.Failed;
                }
                Output.OutputLog(String.Format("OffCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyInfo)));

                // 4 构造反馈信息
                this.ReplyBuffer = StructConvert.StructToBytes(replyInfo);
                // The length equals the serialized REPLY_CMD size.
                this.ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception e)
            {
                // Exceptions are passed to the controller.
                throw e;
            }
        }

    }
}
