/*
 * Answers a request for privileged card registrations. A datagram of exactly
 * COMMAND_GET_ADMINUSERCARDREGISTRY size is converted, and its nextAdminUserCardNo is passed with
 * the sender's StringIP to SACServerStore.GetAdminUserCardReg. A ReplyGetAdminUserCardMaker
 * collects the result. Unlike the fixed-struct replies of the other processors, both the reply
 * bytes and their length come from the maker, after SetReplyResult has stored success or failure.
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
    public class GetAdminUserCardRegCommandProcessor : CommandProcessor
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public override Type CmdType
        {
            // The marshalled size of this struct is the required datagram length.
            get { return typeof(COMMAND_GET_ADMINUSERCARDREGISTRY); }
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
        public GetAdminUserCardRegCommandProcessor(CommandContext commandContext)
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
                COMMAND_GET_ADMINUSERCARDREGISTRY cmdInfo = new COMMAND_GET_ADMINUSERCARDREGISTRY();

                // 1. 校验接收的命令
                if (dataLen != System.Runtime.InteropServices.Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("GetAdminUserCardRegCommandProcessor.ProcessDatagram() **** 获取特权卡(含用户密码)！非期望的数据长度 <={0}", this.Sender.ToString()));
                    // Wrong length returns false before any store call, with no reply built.
                    return false;
                }

                // 2. 获取命令数据
                cmdInfo = (COMMAND_GET_ADMINUSERCARDREGISTRY)StructConvert.BytesToStruct(data, CmdType);
                Output.OutputLog(String.Format("GetAdminUserCardRegCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(cmdInfo)));
                // nextAdminUserCardNo is read straight from the request and passed on unchanged.
                Output.OutputLog(String.Format("GetAdminUserCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡(含用户密码) <= {0} - {1}", this.Sender.ToString(), cmdInfo.nextAdminUserCardNo));

                // 3. 处理具体的授权请求
                ReplyGetAdminUserCardMaker maker = new ReplyGetAdminUserCardMaker();
                // The maker is passed by ref, so the store may fill it or replace it before the
                // result byte is set.
                if (this._commandContext.SACServerStore.GetAdminUserCardReg(this.StringIP, cmdInfo.nextAdminUserCardNo, ref maker))
                {// 成功
                    Output.OutputLog(String.Format("GetAdminUserCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡(含用户密码)成功 <= {0}", this.Sender.ToString()));
                    // The outcome byte uses the same AUTH_RESULT values as the authorization
                    // replies.
                    maker.SetReplyResult((byte)AUTH_RESULT.Success);

                }
                else
                {// 失败
                    Output.OutputLog(String.Format("GetAdminUserCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡(含用户密码)失败 <= {0}", this.Sender.ToString()));
                    // Failure still leaves a maker whose reply is sent, marked Failed.
                    maker.SetReplyResult((byte)AUTH_RESULT.Failed);
                }

                Output.OutputLog(String.Format("GetAdminUserCardRegCommandProcessor.ProcessDatagram() ... REPLY_CMD_ADMINUSERCARDREGISTRY"));

                // 4 构造反馈信息
                this.ReplyBuffer = maker.GetReply();
                // Taken from the maker rather than from the buffer's Length, so the sent length is
                // whatever the maker reports.
                this.ReplyBufferLength = maker.GetReplyLength();

                return true;
            }
            catch (Exception e)
            {
                // Exceptions go back to the dispatching controller.
                throw e;
            }
        }
    }
}
