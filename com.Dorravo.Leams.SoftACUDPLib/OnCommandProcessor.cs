/*
 * Handles a power-on request carrying a card and a project. The datagram must be exactly the
 * unmanaged size of COMMAND_ON. SaveProject in SACServerStore receives the card, the sender's IP
 * and the project, and fills the reply's logonInfo by reference. The reply always echoes the card.
 * On success, logonInfo keeps what the store left; on failure, its operationID is cleared to
 * Guid.Empty before the struct is serialized into ReplyBuffer.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class OnCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_ON); } }
        public override bool NeedEncrypt { get { return true; } }

        public OnCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_ON command;
                command = new COMMAND_ON();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("OnCommandProcessor.ProcessDatagram() **** 请求开机失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_ON)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("OnCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                UInt32 card = command.card;

                Output.OutputLog(string.Format("OnCommandProcessor.ProcessDatagram()  ****  请求开机 <= {0} card:{1}",
                    Sender.ToString(), card));

                REPLY_CMD_ON cmdReply;
                cmdReply = new REPLY_CMD_ON();
                cmdReply.Init();
                // The request's operationID is copied into logonInfo after Init and before
                // SaveProject, so the store sees it in the ref argument and Init cannot wipe it.
                cmdReply.logonInfo.operationID = command.operationID;
                if (_commandContext.SACServerStore.SaveProject(card, StringIP, command.project, ref cmdReply.logonInfo))
                {
                    Output.OutputLog(string.Format("OnCommandProcessor.ProcessDatagram()  ****  开机成功 <= {0} card:{1}",
                        Sender.ToString(), card));

                    cmdReply.reply = (byte)Reply.ACK;
                    // The card is set after the store call in both branches, so it overrides any
                    // card the store wrote into userInfo.
                    cmdReply.logonInfo.userInfo.card = card;
                }
                else
                {
                    Output.OutputLog(string.Format("OnCommandProcessor.ProcessDatagram()  ****  开机失败 <= {0} card:{1}",
                        Sender.ToString(), card));

                    cmdReply.reply = (byte)Reply.NAK;
                    cmdReply.logonInfo.userInfo.card = card;
                    // A refused power-on returns Guid.Empty as operationID instead of the echoed
                    // request ID.
                    cmdReply.logonInfo.operationID = Guid.Empty;
                }

                Output.OutputLog(string.Format("OnCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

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
