/*
 * Registers the sending machine with the server. The datagram must be exactly the unmanaged size
 * of COMMAND_REGISTRY, and its serialNum plus the sender's IP go to SACServerStore.Registry. The
 * reply is a REPLY_CMD whose byte is ACK when the store accepts the registration and NAK
 * otherwise. It is serialized into ReplyBuffer for the caller to send.
 */
using System;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class RegistrySacCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_REGISTRY); } }
        /// <summary>
        /// NeedEncrypt is false here and in the unregistration processor, while every other
        /// processor shown returns true; this class only reports the flag and does not act on it.
        /// </summary>
        public override bool NeedEncrypt { get { return false; } }

        public RegistrySacCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_REGISTRY command;
                command = new COMMAND_REGISTRY();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("RegistrySacCommandProcessor.ProcessDatagram() **** 注册失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_REGISTRY)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("RegistrySacCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                Output.OutputLog(string.Format("RegistrySacCommandProcessor.ProcessDatagram()  ****  请求注册 <= {0}",
                    Sender.ToString()));

                REPLY_CMD cmdReply;
                cmdReply = new REPLY_CMD();
                cmdReply.Init();

                // Registration is keyed by the sender's IP taken from the endpoint, so the same
                // serialNum sent from another address is a separate call to the store.
                if (_commandContext.SACServerStore.Registry(StringIP, command.serialNum))
                {
                    Output.OutputLog(string.Format("RegistrySacCommandProcessor.ProcessDatagram()  ****  注册成功 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("RegistrySacCommandProcessor.ProcessDatagram()  ****  注册失败 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("RegistrySacCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                ReplyBufferLength = ReplyBuffer.Length;

                // Only the length check returns false; a refused registration still returns true
                // with NAK.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
