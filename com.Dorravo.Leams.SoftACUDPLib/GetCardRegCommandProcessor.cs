/*
 * Handles a request for the privileged-card list of the sending machine. After checking that the
 * datagram is exactly the unmanaged size of COMMAND_GET_CARDREG and converting it, it asks
 * SACServerStore for the cards registered to the sender's IP address. The store writes into the
 * reply's cards field by reference. The reply byte becomes ACK or NAK from the store's result, and
 * the struct is serialized into ReplyBuffer.
 */
using System;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class GetCardRegCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_GET_CARDREG); } }
        public override bool NeedEncrypt { get { return true; } }

        public GetCardRegCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_GET_CARDREG command;
                command = new COMMAND_GET_CARDREG();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("GetCardRegCommandProcessor.ProcessDatagram() **** 获取特权卡失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                // The parsed command is only logged here; the lookup key is the sender's IP, not
                // any request field.
                command = (COMMAND_GET_CARDREG)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("GetCardRegCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                Output.OutputLog(string.Format("GetCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡 <= {0}",
                    Sender.ToString()));

                REPLY_CMD_GET_CARDREG cmdReply;
                cmdReply = new REPLY_CMD_GET_CARDREG();
                cmdReply.Init();

                // StringIP casts the sender to IPEndPoint, so the card list is chosen by address
                // alone.
                if (_commandContext.SACServerStore.GetCardReg(StringIP, ref cmdReply.cards))
                {
                    Output.OutputLog(string.Format("GetCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡成功 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("GetCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡失败 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("GetCardRegCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                ReplyBufferLength = ReplyBuffer.Length;

                // Returns true for both ACK and NAK replies; false only comes from the length
                // check.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
