/*
 * Records an offline power-off reported by a machine. The datagram must be exactly the unmanaged
 * size of COMMAND_OFF_OFFLINE, and the whole parsed command is passed with the sender's IP to
 * SACServerStore.SaveOfflineOff. Its card, read from the nested offCmd struct, is used only in the
 * log lines. The reply is a plain REPLY_CMD whose byte is ACK when the store saved the record and
 * NAK otherwise.
 */
using System;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class OffOfflineCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_OFF_OFFLINE); } }
        public override bool NeedEncrypt { get { return true; } }

        public OffOfflineCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_OFF_OFFLINE command;
                command = new COMMAND_OFF_OFFLINE();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("OffOfflineCommandProcessor.ProcessDatagram() **** 脱机关失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_OFF_OFFLINE)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("OffOfflineCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                // The card sits inside offCmd, not at the top level as in COMMAND_OFF_WITH_SAMPLE;
                // it is copied once so each log line shows the same value.
                UInt32 card = command.offCmd.card;

                Output.OutputLog(string.Format("OffOfflineCommandProcessor.ProcessDatagram()  ****  请求脱机关 <= {0} card:{1}",
                    Sender.ToString(), card));

                REPLY_CMD cmdReply;
                cmdReply = new REPLY_CMD();
                cmdReply.Init();

                // The store gets the full command rather than selected fields, so any field it
                // reads comes straight from the datagram as received.
                if (_commandContext.SACServerStore.SaveOfflineOff(StringIP, command))
                {
                    Output.OutputLog(string.Format("OffOfflineCommandProcessor.ProcessDatagram()  ****  脱机关成功 <= {0} card:{1}",
                        Sender.ToString(), card));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("OffOfflineCommandProcessor.ProcessDatagram()  ****  脱机关失败 <= {0} card:{1}",
                        Sender.ToString(), card));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("OffOfflineCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                ReplyBufferLength = ReplyBuffer.Length;

                // True means a reply buffer is ready; a store failure still returns true with NAK.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
