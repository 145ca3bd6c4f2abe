/*
 * Saves a power-off record reported by a client that was offline. A datagram exactly the size of
 * COMMAND_OFF_OFFLINE_WITH_SAMPLE is converted, and the whole struct goes, with the sender's
 * StringIP, to SACServerStore.SaveOfflineOff. The card and sampleNum read from the nested offCmd
 * serve only the log lines. The reply is a REPLY_CMD whose reply byte records whether the store
 * saved the record.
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
    public class OffOfflineWithSampleCommandProcessor : CommandProcessor
    {
        /// <summary>
        /// 命令类型
        /// </summary>
        public override Type CmdType
        {
            // Its marshalled size, nested offCmd included, is the required datagram length.
            get { return typeof(COMMAND_OFF_OFFLINE_WITH_SAMPLE); }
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
        public OffOfflineWithSampleCommandProcessor(CommandContext commandContext)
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
                COMMAND_OFF_OFFLINE_WITH_SAMPLE authInfo = new COMMAND_OFF_OFFLINE_WITH_SAMPLE();

                // 1. 校验接收的命令
                if (dataLen != System.Runtime.InteropServices.Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("OffOfflineWithSampleCommandProcessor.ProcessDatagram() **** 脱机关失败！非期望的数据长度 <={0}", this.Sender.ToString()));
                    // A wrong length is refused before conversion, and nothing is saved.
                    return false;
                }
                // 2. 获取命令数据
                authInfo = (COMMAND_OFF_OFFLINE_WITH_SAMPLE)StructConvert.BytesToStruct(data, CmdType);
                Output.OutputLog(String.Format("OffOfflineWithSampleCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(authInfo)));
                // card and sampleNum live in the nested offCmd, not at the top level of the
                // struct.
                UInt32 card = authInfo.offCmd.card;
                UInt32 sampleNum = authInfo.offCmd.sampleNum;
                Output.OutputLog(String.Format("OffOfflineWithSampleCommandProcessor.ProcessDatagram()  ****  请求脱机关 <= {0} card:{1} sampleNum:{2}", this.Sender.ToString(), card, sampleNum));

                // 3. 处理具体的授权请求
                REPLY_CMD replyInfo = new REPLY_CMD();
                // Only the reply byte is set after Init.
                replyInfo.Init();
                // 记录脱机数据
                if (this._commandContext.SACServerStore.SaveOfflineOff(this.StringIP, authInfo))
                {// 记录成功
                    Output.OutputLog(String.Format("OffOfflineWithSampleCommandProcessor.ProcessDatagram()  ****  脱机关成功 <= {0} card:{1} sampleNum:{2}", this.Sender.ToString(), card, sampleNum));
                    // Success here means the store reported the record as saved.
                    replyInfo.reply = (Byte)AUTH_RESULT.Success;
                }
                else
                {
                    Output.OutputLog(String.Format("OffOfflineWithSampleCommandProcessor.ProcessDatagram()  ****  脱机关失败 <= {0} card:{1} sampleNum:{2}", this.Sender.ToString(), card, sampleNum));
                    // A failed save still sends a reply, marked Failed.
                    replyInfo.reply = (Byte)AUTH_RESULT.Failed;
                }
                Output.OutputLog(String.Format("OffOfflineWithSampleCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyInfo)));

                // 4 构造反馈信息
                this.ReplyBuffer = StructConvert.StructToBytes(replyInfo);
                // Reply length is the serialized REPLY_CMD size.
                this.ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception e)
            {
                // Exceptions go back to the calling controller.
                throw e;
            }
        }

    }
}
