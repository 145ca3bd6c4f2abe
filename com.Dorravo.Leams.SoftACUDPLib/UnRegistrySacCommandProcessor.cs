/*
 * Removes the sending machine's registration. The datagram must be exactly the unmanaged size of
 * COMMAND_UNREGISTRY, but after parsing, nothing from it is used except in the log, since
 * SACServerStore.UnRegistry is called with the sender's IP alone. The reply is a REPLY_CMD flagged
 * ACK or NAK by the store's result and serialized into ReplyBuffer.
 */
using System;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class UnRegistrySacCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_UNREGISTRY); } }
        /// <summary>
        /// Like registration, this request is declared as not needing encryption; the flag is only
        /// reported from here.
        /// </summary>
        public override bool NeedEncrypt { get { return false; } }

        public UnRegistrySacCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_UNREGISTRY command;
                command = new COMMAND_UNREGISTRY();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("UnRegistrySacCommandProcessor.ProcessDatagram() **** 反注册失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_UNREGISTRY)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("UnRegistrySacCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                Output.OutputLog(string.Format("UnRegistrySacCommandProcessor.ProcessDatagram()  ****  请求反注册 <= {0}",
                    Sender.ToString()));

                REPLY_CMD cmdReply;
                cmdReply = new REPLY_CMD();
                cmdReply.Init();

                // The IP comes from casting Sender to IPEndPoint, so the record removed is the one
                // for the address the datagram came from.
                if (_commandContext.SACServerStore.UnRegistry(StringIP))
                {
                    Output.OutputLog(string.Format("UnRegistrySacCommandProcessor.ProcessDatagram()  ****  反注册成功 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("UnRegistrySacCommandProcessor.ProcessDatagram()  ****  反注册失败 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("UnRegistrySacCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                ReplyBufferLength = ReplyBuffer.Length;

                // True means the REPLY_CMD bytes are ready, for ACK and NAK alike;
                // ReplyBufferLength is the full serialized size.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
