/*
 * Defines UDP command handlers. Each decodes one fixed-size command struct, acts through the
 * shared CommandContext and leaves the reply struct's bytes in ReplyBuffer. Every ProcessDatagram
 * first rejects input whose length differs from Marshal.SizeOf(CmdType), returning false without
 * setting a reply, then converts the bytes with StructConvert.BytesToStruct. The remote open,
 * remote shutdown and both offline-record handlers answer with a REPLY_CMD set to ACK or NAK by
 * the boolean the context call returns. The log-status handler answers with a
 * REPLY_CMD_GET_LOGSTATUS carrying a status byte. Every handler reports NeedEncrypt as true.
 */
using System;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// Handles COMMAND_REMOTE_OPEN by passing its logoInfo and projectInfo to
    /// RemoteComputer.RemoteOpen.
    /// </summary>
    public class RemoteOpenCommandProcessor : CommandProcessor
    {
        public override bool NeedEncrypt
        {
            get
            {
                return true;
            }
        }

        public override Type CmdType
        {
            get
            {
                return typeof(COMMAND_REMOTE_OPEN);
            }
        }

        public RemoteOpenCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            COMMAND_REMOTE_OPEN cmdData = new COMMAND_REMOTE_OPEN();
            
            // A truncated or padded datagram is never converted. It is logged with the sender and
            // dropped by returning false, without setting ReplyBuffer.
            if (dataLen != Marshal.SizeOf(CmdType))
            {
                Output.OutputLog(String.Format("RemoteOpenCommandProcessor.ProcessDatagram() **** 远程开机失败！非期望的数据长度 <={0}", Sender.ToString()));
                return false;
            }

            cmdData = (COMMAND_REMOTE_OPEN)StructConvert.BytesToStruct(data, CmdType);
            
            // The request is logged before anything acts on it. Because this handler has no catch,
            // an exception from RemoteOpen reaches the caller after this line is written.
            Output.OutputLog(String.Format("RemoteOpenCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(cmdData)));
            Output.OutputLog(String.Format("RemoteOpenCommandProcessor.ProcessDatagram()  ****  远程开机 <= {0}", Sender.ToString()));
            
            REPLY_CMD replyCmd = new REPLY_CMD();
            // The reply struct is initialised first; only its reply byte is changed below.
            replyCmd.Init();
            // RemoteOpen's boolean maps directly to ACK or NAK. A true return from ProcessDatagram
            // means a reply was built, not that the open succeeded.
            if (_commandContext.RemoteComputer.RemoteOpen(cmdData.logoInfo, cmdData.projectInfo))
            {
                Output.OutputLog(String.Format("RemoteOpenCommandProcessor.ProcessDatagram()  ****  远程开机成功 <= {0}", Sender.ToString()));
                replyCmd.reply = (byte)Reply.ACK;
            }
            else
            {
                Output.OutputLog(String.Format("RemoteOpenCommandProcessor.ProcessDatagram()  ****  远程开机失败 <= {0}", Sender.ToString()));
                replyCmd.reply = (byte)Reply.NAK;
            }

            Output.OutputLog(String.Format("RemoteOpenCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyCmd)));

            // The length comes from the serialized bytes, so it always equals the marshaled
            // REPLY_CMD size.
            ReplyBuffer = StructConvert.StructToBytes(replyCmd);
            ReplyBufferLength = ReplyBuffer.Length;

            return true;
        }
    }

    /// <summary>
    /// Handles COMMAND_REMOTE_SHUTDOWN. The decoded struct is only logged, because RemoteShutdown
    /// takes no arguments.
    /// </summary>
    public class RemoteShutdownCommandProcessor : CommandProcessor
    {
        public override bool NeedEncrypt
        {
            get
            {
                return true;
            }
        }

        public override Type CmdType
        {
            get
            {
                return typeof(COMMAND_REMOTE_SHUTDOWN);
            }
        }

        public RemoteShutdownCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_REMOTE_SHUTDOWN cmdData = new COMMAND_REMOTE_SHUTDOWN();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("RemoteShutdownCommandProcessor.ProcessDatagram() **** 远程关机失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                cmdData = (COMMAND_REMOTE_SHUTDOWN)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(String.Format("RemoteShutdownCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(cmdData)));
                Output.OutputLog(String.Format("RemoteShutdownCommandProcessor.ProcessDatagram()  ****  远程关机 <= {0}", Sender.ToString()));

                REPLY_CMD replyCmd = new REPLY_CMD();
                replyCmd.Init();

                // RemoteShutdown's boolean decides between ACK and NAK in the same way as in the
                // remote-open handler.
                if (_commandContext.RemoteComputer.RemoteShutdown())
                {
                    Output.OutputLog(String.Format("RemoteShutdownCommandProcessor.ProcessDatagram()  ****  远程关机成功 <= {0}", Sender.ToString()));
                    replyCmd.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(String.Format("RemoteShutdownCommandProcessor.ProcessDatagram()  ****  远程关机失败 <= {0}", Sender.ToString()));
                    replyCmd.reply = (byte)Reply.NAK;
                }

                Output.OutputLog(String.Format("RemoteShutdownCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyCmd)));

                ReplyBuffer = StructConvert.StructToBytes(replyCmd);
                ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }


    /// <summary>
    /// Answers COMMAND_GET_LOGSTATUS with the remote computer's current login status. Unlike the
    /// other handlers here, it replies with a status byte rather than ACK or NAK.
    /// </summary>
    public class GetLogStatusCommandProcessor : CommandProcessor
    {
        public override bool NeedEncrypt
        {
            get
            {
                return true;
            }
        }
        
        public override Type CmdType
        {
            get
            {
                return typeof(COMMAND_GET_LOGSTATUS);
            }
        }

        public GetLogStatusCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_GET_LOGSTATUS cmdData = new COMMAND_GET_LOGSTATUS();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("GetLogStatusCommandProcessor.ProcessDatagram() **** 获取登录状态失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                cmdData = (COMMAND_GET_LOGSTATUS)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(String.Format("GetLogStatusCommandProcessor.ProcessDatagram() received - {0}", CommandStructDump.Dump(cmdData)));


                REPLY_CMD_GET_LOGSTATUS replyCmdData = new REPLY_CMD_GET_LOGSTATUS();
                replyCmdData.Init();

                // The result of GetLogStatus is narrowed to one byte to fit the status field of
                // the reply.
                replyCmdData.status = (byte)_commandContext.RemoteComputer.GetLogStatus();


                Output.OutputLog(String.Format("GetLogStatusCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyCmdData)));

                ReplyBuffer = StructConvert.StructToBytes(replyCmdData);
                ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// Stores the record carried in COMMAND_SET_OFFLINE_RECORD through
    /// RemoteOfflineStore.SetOfflineRecord and replies ACK or NAK according to its result.
    /// </summary>
    public class SetSACOfflineRecordCommandProcessor : CommandProcessor
    {
        public override bool NeedEncrypt
        {
            get
            {
                return true;
            }
        }
        
        public override Type CmdType
        {
            get
            {
                return typeof(COMMAND_SET_OFFLINE_RECORD);
            }
        }

        public SetSACOfflineRecordCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_SET_OFFLINE_RECORD cmdData = new COMMAND_SET_OFFLINE_RECORD();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("SetSACOfflineRecordCommandProcessor.ProcessDatagram() **** 添加离线授权记录失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                cmdData = (COMMAND_SET_OFFLINE_RECORD)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(String.Format("SetSACOfflineRecordCommandProcessor.ProcessDatagram()  ****  添加离线授权记录 <= {0}", Sender.ToString()));


                REPLY_CMD replyCmd = new REPLY_CMD();
                replyCmd.Init();
                
                // data.Length is the full size of the array in the struct, not a count derived
                // from num, so the store receives the whole array with num as a separate argument.
                if (_commandContext.RemoteOfflineStore.SetOfflineRecord(cmdData.num, cmdData.data, cmdData.data.Length))
                {
                    Output.OutputLog(String.Format("SetSACOfflineRecordCommandProcessor.ProcessDatagram()  ****  添加离线授权记录成功 <= {0}", Sender.ToString()));
                    replyCmd.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(String.Format("SetSACOfflineRecordCommandProcessor.ProcessDatagram()  ****  添加离线授权记录失败 <= {0}", Sender.ToString()));
                    replyCmd.reply = (byte)Reply.NAK;
                }

                Output.OutputLog(String.Format("SetSACOfflineRecordCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyCmd)));

                ReplyBuffer = StructConvert.StructToBytes(replyCmd);
                ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    /// <summary>
    /// Uses the same request struct, size check and reply as SetSACOfflineRecordCommandProcessor
    /// but calls SetOfflineRecordEx; the two handlers differ only in that store call and their log
    /// text.
    /// </summary>
    public class SetSACOfflineRecordExCommandProcessor : CommandProcessor
    {
        public override bool NeedEncrypt
        {
            get
            {
                return true;
            }
        }
        
        public override Type CmdType
        {
            get
            {
                return typeof(COMMAND_SET_OFFLINE_RECORD);
            }
        }

        public SetSACOfflineRecordExCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_SET_OFFLINE_RECORD cmdData = new COMMAND_SET_OFFLINE_RECORD();

                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("SetSACOfflineRecordExCommandProcessor.ProcessDatagram() **** 添加离线授权记录失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                cmdData = (COMMAND_SET_OFFLINE_RECORD)StructConvert.BytesToStruct(data, CmdType);

                Output.OutputLog(String.Format("SetSACOfflineRecordExCommandProcessor.ProcessDatagram()  ****  添加离线授权记录 <= {0}", Sender.ToString()));


                REPLY_CMD replyCmd = new REPLY_CMD();
                replyCmd.Init();

                // Arguments are passed exactly as in the non-Ex handler: num, the whole data array
                // and its full length.
                if (_commandContext.RemoteOfflineStore.SetOfflineRecordEx(cmdData.num, cmdData.data, cmdData.data.Length))
                {
                    Output.OutputLog(String.Format("SetSACOfflineRecordExCommandProcessor.ProcessDatagram()  ****  添加离线授权记录成功 <= {0}", Sender.ToString()));
                    replyCmd.reply = (byte)Reply.ACK;
                }
                else
                {
                    Output.OutputLog(String.Format("SetSACOfflineRecordExCommandProcessor.ProcessDatagram()  ****  添加离线授权记录失败 <= {0}", Sender.ToString()));
                    replyCmd.reply = (byte)Reply.NAK;
                }

                Output.OutputLog(String.Format("SetSACOfflineRecordExCommandProcessor.ProcessDatagram() reply - {0}", CommandStructDump.Dump(replyCmd)));

                // The reply is always a REPLY_CMD, so ReplyBufferLength equals its marshaled size.
                ReplyBuffer = StructConvert.StructToBytes(replyCmd);
                ReplyBufferLength = ReplyBuffer.Length;

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
