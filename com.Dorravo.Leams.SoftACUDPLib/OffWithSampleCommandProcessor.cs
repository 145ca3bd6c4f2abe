/*
 * Asks SACServerStore to authorize shutting down an instrument, with sample information attached.
 * The datagram must be exactly the unmanaged size of COMMAND_OFF_WITH_SAMPLE. Its card,
 * operationID, feedback, isSample flag and sampleNum go to GetCloseAuthorization along with the
 * sender's IP. The reply is a REPLY_CMD holding only ACK or NAK, so the client learns whether the
 * close was authorized and nothing more.
 */
using System;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class OffWithSampleCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_OFF_WITH_SAMPLE); } }
        public override bool NeedEncrypt { get { return true; } }

        public OffWithSampleCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_OFF_WITH_SAMPLE command;
                command = new COMMAND_OFF_WITH_SAMPLE();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("OffWithSampleCommandProcessor.ProcessDatagram() **** 请求关机授权失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_OFF_WITH_SAMPLE)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("OffWithSampleCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                UInt32 card = command.card;
                UInt32 sampleNum = command.sampleNum;
                // Convert.ToBoolean turns any nonzero isSample into true: 0 gives false, while 1
                // or 2 gives true. This bool, named feedBack, is passed next to the raw
                // command.feedback, so the store receives both.
                bool feedBack = Convert.ToBoolean(command.isSample);

                Output.OutputLog(string.Format("OffWithSampleCommandProcessor.ProcessDatagram()  ****  请求关机授权 <= {0} card:{1} sampleNum:{2}",
                    Sender.ToString(), card, sampleNum));

                REPLY_CMD cmdReply;
                cmdReply = new REPLY_CMD();
                cmdReply.Init();

                // The argument order is card, IP, operationID, command.feedback, the bool built
                // from isSample, then sampleNum.
                if (_commandContext.SACServerStore.GetCloseAuthorization(card, StringIP, command.operationID, command.feedback, feedBack, sampleNum))
                {
                    Output.OutputLog(string.Format("OffWithSampleCommandProcessor.ProcessDatagram()  ****  获取关机授权成功 <= {0} card:{1} sampleNum:{2}",
                        Sender.ToString(), card, sampleNum));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("OffWithSampleCommandProcessor.ProcessDatagram()  ****  获取关机授权失败 <= {0} card:{1} sampleNum:{2}",
                        Sender.ToString(), card, sampleNum));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("OffWithSampleCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                // The whole REPLY_CMD is serialized and its length becomes ReplyBufferLength; true
                // is returned for ACK and NAK alike.
                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
