/*
 * Records an offline power-on reported by a machine. The datagram must be exactly the unmanaged
 * size of COMMAND_ON_OFFLINE, and the parsed command goes whole, with the sender's IP, to
 * SACServerStore.SaveOfflineOn. The card from the nested onCmd struct appears only in log lines. A
 * REPLY_CMD carrying ACK if the store saved the record, and NAK otherwise, is serialized into
 * ReplyBuffer.
 */
using System;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class OnOfflineCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_ON_OFFLINE); } }
        public override bool NeedEncrypt { get { return true; } }

        public OnOfflineCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_ON_OFFLINE command;
                command = new COMMAND_ON_OFFLINE();

                // On a length mismatch the method returns false before touching ReplyBuffer, so no
                // reply is produced for that datagram.
                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("OnOfflineCommandProcessor.ProcessDatagram() **** 脱机开失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_ON_OFFLINE)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("OnOfflineCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                // The card is read from onCmd, mirroring offCmd in the offline power-off request;
                // copying it once keeps all three log lines consistent.
                UInt32 card = command.onCmd.card;
                
                Output.OutputLog(string.Format("OnOfflineCommandProcessor.ProcessDatagram()  ****  请求脱机开 <= {0} card:{1}",
                    Sender.ToString(), card));

                REPLY_CMD cmdReply;
                cmdReply = new REPLY_CMD();
                cmdReply.Init();

                // Both the IP and the full command go to the store; nothing here checks the card
                // before saving.
                if (_commandContext.SACServerStore.SaveOfflineOn(StringIP, command))
                {
                    Output.OutputLog(string.Format("OnOfflineCommandProcessor.ProcessDatagram()  ****  脱机开成功 <= {0} card:{1}",
                        Sender.ToString(), card));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("OnOfflineCommandProcessor.ProcessDatagram()  ****  脱机开失败 <= {0} card:{1}",
                        Sender.ToString(), card));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("OnOfflineCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                ReplyBufferLength = ReplyBuffer.Length;

                // True signals a built reply, whether it says ACK or NAK.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
