/*
 * Answers a request for the authorized users of the sending instrument. The datagram must be
 * exactly the unmanaged size of COMMAND_GETEQUIPMENTUSERS, and its nextUserNo plus the sender's IP
 * go to SACServerStore.GetEquipmentUsers. Unlike the fixed-struct processors, the reply is
 * assembled by a ReplyGetEquipmentUsersMaker that the store fills by reference. The processor only
 * stamps the ACK or NAK byte on it before taking its bytes.
 */
using System;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class GetEquipmentUsersCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_GETEQUIPMENTUSERS); } }
        public override bool NeedEncrypt { get { return true; } }

        public GetEquipmentUsersCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_GETEQUIPMENTUSERS command;
                command = new COMMAND_GETEQUIPMENTUSERS();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("GetEquipmentUsersCommandProcessor.ProcessDatagram() **** 获取某仪器的授权用户失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_GETEQUIPMENTUSERS)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("GetEquipmentUsersCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                Output.OutputLog(string.Format("GetEquipmentUsersCommandProcessor.ProcessDatagram()  ****  获取某仪器的授权用户 <= {0} - {1}",
                    Sender.ToString(), command.nextUserNo));

                // A new maker is made for each datagram; the store adds to it, and SetReplyResult
                // then sets only the result byte.
                ReplyGetEquipmentUsersMaker maker = new ReplyGetEquipmentUsersMaker();

                if (_commandContext.SACServerStore.GetEquipmentUsers(StringIP, command.nextUserNo, ref maker))
                {
                    Output.OutputLog(string.Format("GetEquipmentUsersCommandProcessor.ProcessDatagram()  ****  获取某仪器的授权用户成功 <= {0}", Sender.ToString()));
                    
                    maker.SetReplyResult((byte)Reply.ACK);
                }
                else
                {
                    Output.OutputLog(string.Format("GetEquipmentUsersCommandProcessor.ProcessDatagram()  ****  获取某仪器的授权用户失败 <= {0}",
                        Sender.ToString()));

                    maker.SetReplyResult((byte)Reply.NAK);
                }

                Output.OutputLog(string.Format("GetEquipmentUsersCommandProcessor.ProcessDatagram() ... REPLY_CMD_GETEQUIPMENTUSERS"));
                // Buffer and length both come from the maker, so ReplyBufferLength is whatever
                // GetReplyLength reports rather than the array's Length, as in the other
                // processors.
                ReplyBuffer = maker.GetReply();
                ReplyBufferLength = maker.GetReplyLength();

                // True whenever a reply was built, including the NAK case.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
