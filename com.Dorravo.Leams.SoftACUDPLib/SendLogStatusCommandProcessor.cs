/*
 * Takes a status report whose datagram must be exactly the marshaled size of
 * COMMAND_SEND_LOGSTATUS. It unpacks the report, logs its status under the LogStatus name and
 * builds a one-byte ACK reply. The status is only logged, not stored or checked.
 */
using System;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class SendLogStatusCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_SEND_LOGSTATUS); } }
        public override bool NeedEncrypt { get { return true; } }

        public SendLogStatusCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            if (dataLen != Marshal.SizeOf(CmdType))
            {
                Output.OutputLog(string.Format("SendLogStatusCommandProcessor.ProcessDatagram() **** 上报登录状态失败！非期望的数据长度 <={0}", Sender.ToString()));
                // Returns false without building a reply.
                return false;
            }

            // The length was checked above, so BytesToStruct reads a full struct with no
            // zero-filled tail.
            COMMAND_SEND_LOGSTATUS command = (COMMAND_SEND_LOGSTATUS)StructConvert.BytesToStruct(data, CmdType);

            Output.OutputLog(string.Format("SendLogStatusCommandProcessor.ProcessDatagram()  ****  登录状态 {0} <= {1}",
                (LogStatus)command.status, Sender.ToString()));

            REPLY_CMD cmdReply = new REPLY_CMD();
            cmdReply.Init();
            // Every report of the right size is acknowledged, whatever status it carries.
            cmdReply.reply = (byte)Reply.ACK;

            ReplyBuffer = StructConvert.StructToBytes(cmdReply);
            ReplyBufferLength = ReplyBuffer.Length;

            return true;
        }
    }
}
