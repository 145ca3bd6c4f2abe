/*
 * Handles a power-on authorization request that carries a card number and a password. The datagram
 * must be exactly the marshalled size of COMMAND_AUTHENTICATION_BY_PASSWORD before it is converted
 * to that struct. Its card and pwd go, with the base processor's StringIP, to the context's
 * SACServerStore. The store fills the user info, last project and two-read-card flag of a
 * REPLY_CMD_AUTH, which is serialized into ReplyBuffer for the controller to send. A reply is
 * built whether authorization is granted or refused; the length mismatch is the only path that
 * returns false.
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
    public class AuthByPwdCommandProcessor : CommandProcessor
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public override Type CmdType
        {
            // The unmanaged size of this struct is the exact datagram length ProcessDatagram
            // accepts.
            get { return typeof(COMMAND_AUTHENTICATION_BY_PASSWORD); }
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
        public AuthByPwdCommandProcessor(CommandContext commandContext)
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
                COMMAND_AUTHENTICATION_BY_PASSWORD authInfo = new COMMAND_AUTHENTICATION_BY_PASSWORD();

                // 1. 校验接收的命令
                if (dataLen != System.Runtime.InteropServices.Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("AuthByPwdCommandProcessor.ProcessDatagram() **** 请求检查授权(需要密码验证)失败！非期望的数据长度 <={0}", this.Sender.ToString()));
                    // A datagram of any other length is rejected before conversion, and no
                    // ReplyBuffer is assigned on this path.
                    return false;
                }

                // 2. 获取命令数据
                authInfo = (COMMAND_AUTHENTICATION_BY_PASSWORD)StructConvert.BytesToStruct(data, CmdType);
                Output.OutputLog(String.Format("AuthByPwdCommandProcessor.ProcessDatagram() received - card:{0}", authInfo.card));
                // Card and password are copied out before the store call; the password is never
                // written to the log, only the card.
                UInt32 card = authInfo.card;
                string password = authInfo.pwd;
                Output.OutputLog(String.Format("AuthByPwdCommandProcessor.ProcessDatagram()  ****  请求检查授权(需要密码验证) <= {0} card:{1}", this.Sender.ToString(), card));

                // 3. 处理具体的授权请求
                REPLY_CMD_AUTH replyInfo = new REPLY_CMD_AUTH();
                // Init gives the reply its defaults before the store writes into userInfo and
                // lastProject through ref.
                replyInfo.Init();
                // Starts at 0 and is passed by ref, so the value sent back is whatever the store
                // leaves in it, on failure as well as success.
                Byte useTwoReadCard = 0;
                if (this._commandContext.SACServerStore.GetOpenAuthorizationByPassword(card, this.StringIP, password, ref replyInfo.userInfo, ref replyInfo.lastProject, ref useTwoReadCard))
                {// 授权成功
                    Output.OutputLog(String.Format("AuthByPwdCommandProcessor.ProcessDatagram()  ****  获取开机授权成功 <= {0} card:{1}", this.Sender.ToString(), card));
                    replyInfo.reply = (Byte)AUTH_RESULT.Success;
                    // The requested card is written after the store call, so the reply echoes the
                    // card from the request whatever the store put in userInfo.
                    replyInfo.userInfo.card = card;
                    replyInfo.useTwoReadCard = useTwoReadCard;
                }
                else
                {// 授权失败
                    // A refusal still produces a full reply with AUTH_RESULT.Failed, so the caller
                    // has a ReplyBuffer to send either way.
                    Output.OutputLog(String.Format("AuthByPwdCommandProcessor.ProcessDatagram()  ****  获取开机授权失败 <= {0} card:{1}", this.Sender.ToString(), card));
                    replyInfo.reply = (Byte)AUTH_RESULT.Failed;
                    replyInfo.userInfo.card = card;
                    replyInfo.useTwoReadCard = useTwoReadCard;
                }
                Output.OutputLog(String.Format("AuthByPwdCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyInfo)));

                // 4 构造反馈信息
                this.ReplyBuffer = StructConvert.StructToBytes(replyInfo);
                // The length is the full serialized struct, the same number of bytes StructToBytes
                // returned.
                this.ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception e)
            {
                // Exceptions from conversion, the store or logging are passed on to the calling
                // controller.
                throw e;
            }
        }
    }
}
