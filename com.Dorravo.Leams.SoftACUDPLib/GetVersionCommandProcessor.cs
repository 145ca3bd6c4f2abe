/*
 * Returns the version held by SACServerStore to a client that asks for it. The datagram must be
 * exactly the unmanaged size of COMMAND_GETVERSION and is parsed only to be logged, since nothing
 * in it feeds the lookup. GetGinaVersion writes into the reply's version field by reference. The
 * reply byte is set to ACK or NAK from its result, and the serialized struct becomes ReplyBuffer.
 */
using System;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class GetVersionCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_GETVERSION); } }
        public override bool NeedEncrypt { get { return true; } }

        public GetVersionCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_GETVERSION command;
                command = new COMMAND_GETVERSION();

                // Marshal.SizeOf reports the struct's unmanaged size, so a datagram one byte
                // longer or shorter is logged and refused with false and no reply.
                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("GetVersionCommandProcessor.ProcessDatagram() **** 获取电脑控制器版本失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_GETVERSION)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("GetVersionCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                Output.OutputLog(string.Format("GetVersionCommandProcessor.ProcessDatagram()  ****  获取电脑控制器版本 <= {0}",
                    Sender.ToString()));

                REPLY_COMMAND_GETVERSION cmdReply;
                cmdReply = new REPLY_COMMAND_GETVERSION();
                // Init comes before GetGinaVersion so the version the store writes is not reset
                // afterward.
                cmdReply.Init();

                if (_commandContext.SACServerStore.GetGinaVersion(ref cmdReply.version))
                {
                    Output.OutputLog(string.Format("GetVersionCommandProcessor.ProcessDatagram()  ****  获取电脑控制器版本成功 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("GetVersionCommandProcessor.ProcessDatagram()  ****  获取电脑控制器版本失败 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("GetVersionCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                // The length is that of the whole serialized struct; true here means a reply is
                // ready, not that the version was found.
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
