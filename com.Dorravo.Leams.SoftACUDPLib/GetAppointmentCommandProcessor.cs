/*
 * Answers a request for appointment (authorization) information. The datagram must be exactly the
 * unmanaged size of COMMAND_GET_APPOINTMENTINFO; it is turned into that struct, and its
 * operationID is looked up in the shared SACServerStore from the command context. The store fills
 * the reply's appointmentInfo by reference. The reply struct is flagged ACK or NAK from the lookup
 * result and serialized into ReplyBuffer.
 */
using System;

using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class GetAppointmentCommandProcessor : CommandProcessor
    {
        public override Type CmdType { get { return typeof(COMMAND_GET_APPOINTMENTINFO); } }
        public override bool NeedEncrypt { get { return true; } }

        public GetAppointmentCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_GET_APPOINTMENTINFO command;
                command = new COMMAND_GET_APPOINTMENTINFO();

                // A wrong length returns false before any reply is built, so ReplyBuffer and
                // ReplyBufferLength are not set for this datagram; a packet one byte short is
                // refused rather than partly parsed.
                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(string.Format("GetAppointmentCommandProcessor.ProcessDatagram() **** 获取预约(授权)信息失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                command = (COMMAND_GET_APPOINTMENTINFO)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(string.Format("GetAppointmentCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(command)));

                Output.OutputLog(string.Format("GetAppointmentCommandProcessor.ProcessDatagram()  ****  获取预约(授权)信息 <= {0}",
                    Sender.ToString()));

                REPLY_CMD_GET_APPOINTMENTINFO cmdReply;
                cmdReply = new REPLY_CMD_GET_APPOINTMENTINFO();
                // Init is called before the store writes into appointmentInfo, so the store's
                // result is not overwritten afterward.
                cmdReply.Init();

                if (_commandContext.SACServerStore.GetAppointmentInfo(command.operationID, ref cmdReply.appointmentInfo))
                {
                    Output.OutputLog(string.Format("GetAppointmentCommandProcessor.ProcessDatagram()  ****  获取预约(授权)信息成功 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(string.Format("GetAppointmentCommandProcessor.ProcessDatagram()  ****  获取预约(授权)信息失败 <= {0}",
                        Sender.ToString()));

                    cmdReply.reply = (byte)Reply.NAK;

                }

                Output.OutputLog(string.Format("GetAppointmentCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(cmdReply)));

                ReplyBuffer = StructConvert.StructToBytes(cmdReply);
                ReplyBufferLength = ReplyBuffer.Length;

                // True means a reply was built, even when it carries NAK; only a length mismatch
                // returns false.
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
