/*
 * Answers a request for the equipment ID tied to the sender's IP string. It first checks that the
 * datagram is exactly the marshaled size of COMMAND_EQUIPMENTKEY. It then asks the server store
 * for the ID and replies ACK with it, or NAK otherwise. Beyond its length, the request's content
 * is not read.
 */
using System;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class GetEquipmentKeyCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_EQUIPMENTKEY); } }
        public override bool NeedEncrypt { get { return true; } }

        public GetEquipmentKeyCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            if (dataLen != Marshal.SizeOf(CmdType))
            {
                Output.OutputLog(string.Format("GetEquipmentKeyCommandProcessor.ProcessDatagram() **** 获取仪器ID失败！非期望的数据长度 <={0}", Sender.ToString()));
                // Returns false before any reply is built.
                return false;
            }

            REPLY_CMD_EQUIPMENTKEY cmdReply = new REPLY_CMD_EQUIPMENTKEY();
            cmdReply.Init();

            // equipmentID is filled in place by ref. Init set it to Guid.Empty first, so a NAK
            // carries that unless the store wrote another value.
            if (_commandContext.SACServerStore.GetEquipmentID(StringIP, ref cmdReply.equipmentID))
            {
                cmdReply.reply = (byte)Reply.ACK;
            }
            else
            {
                cmdReply.reply = (byte)Reply.NAK;
            }

            Output.OutputLog(string.Format("GetEquipmentKeyCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

            // The reply marshals to 17 bytes.
            ReplyBuffer = StructConvert.StructToBytes(cmdReply);
            ReplyBufferLength = ReplyBuffer.Length;

            return true;
        }
    }
}
