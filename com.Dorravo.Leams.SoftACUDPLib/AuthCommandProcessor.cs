/*
 * Handles a power-on authorization request identified by card number alone. The datagram must
 * equal the marshalled size of COMMAND_AUTHENTICATION; it is then converted and dumped to the log.
 * The card is passed, with the sender's StringIP and no password, to
 * SACServerStore.GetOpenAuthorization. The store fills the user info, last project and
 * two-read-card flag of a REPLY_CMD_AUTH, which is serialized into ReplyBuffer whether access is
 * granted or refused.
 */
using System;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 处理授权命令
    /// </summary>
    public class AuthCommandProcessor : CommandProcessor
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public override Type CmdType
        {
            // Its marshalled size is the only datagram length this processor accepts.
            get { return typeof(COMMAND_AUTHENTICATION); }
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
        public AuthCommandProcessor(CommandContext commandContext)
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
                COMMAND_AUTHENTICATION authInfo = new COMMAND_AUTHENTICATION();

                // 1. 校验接收的命令
                if (dataLen != System.Runtime.InteropServices.Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("AuthCommandProcessor.ProcessDatagram() **** 请求检查授权失败！非期望的数据长度 <={0}", this.Sender.ToString()));
                    // Mismatched length returns false with no reply built.
                    return false;
                }

                // 2. 获取命令数据
                authInfo = (COMMAND_AUTHENTICATION)StructConvert.BytesToStruct(data, CmdType);
                // The whole received struct is dumped, not just the card.
                Output.OutputLog(String.Format("AuthCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(authInfo)));
                UInt32 card = authInfo.card;
                Output.OutputLog(String.Format("AuthCommandProcessor.ProcessDatagram()  ****  请求检查授权 <= {0} card:{1}", this.Sender.ToString(), card));

                // 3. 处理具体的授权请求
                REPLY_CMD_AUTH replyInfo = new REPLY_CMD_AUTH();
                // Defaults come from Init; the store then writes userInfo and lastProject through
                // ref.
                replyInfo.Init();
                // Passed by ref from 0, so the reply carries whatever value the store leaves, on
                // both branches.
                Byte useTwoReadCard = 0;
                if (this._commandContext.SACServerStore.GetOpenAuthorization(card, this.StringIP, ref replyInfo.userInfo, ref replyInfo.lastProject, ref useTwoReadCard))
                {// 授权成功
                    Output.OutputLog(String.Format("AuthCommandProcessor.ProcessDatagram()  ****  获取开机授权成功 <= {0} card:{1}", this.Sender.ToString(), card));
                    replyInfo.reply = (Byte)AUTH_RESULT.Success;
                    // Set after the store call, so the reply always echoes the requested card.
                    replyInfo.userInfo.card = card;
                    replyInfo.useTwoReadCard = useTwoReadCard;
                }
                else
                {// 授权失败
                    Output.OutputLog(String.Format("AuthCommandProcessor.ProcessDatagram()  ****  获取开机授权失败 <= {0} card:{1}", this.Sender.ToString(), card));
                    // Refusal still yields a complete reply marked AUTH_RESULT.Failed.
                    replyInfo.reply = (Byte)AUTH_RESULT.Failed;
                    replyInfo.userInfo.card = card;
                    replyInfo.useTwoReadCard = useTwoReadCard;
                }
                Output.OutputLog(String.Format("AuthCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyInfo)));

                // 4 构造反馈信息
                this.ReplyBuffer = StructConvert.StructToBytes(replyInfo);
                // Length is the serialized struct size from StructToBytes.
                this.ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception e)
            {
                // Exceptions propagate to the dispatching controller.
                throw e;
            }
        }
    }
}
