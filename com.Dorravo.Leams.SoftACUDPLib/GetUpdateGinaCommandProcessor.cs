/*
 * Answers a request for update-file data. After an exact-size check it reads nextBufferPos from
 * COMMAND_GETUPDATEGINA. A ReplyGetUpdateGinaMaker bound to the context's FilePath then fills a
 * reply buffer starting at that position, and the maker's ACK or other result is logged.
 */
using System;
using System.Runtime.InteropServices;

using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    public class GetUpdateGinaCommandProcessor : CommandProcessor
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
                return typeof(COMMAND_GETUPDATEGINA);
            }
        }

        public GetUpdateGinaCommandProcessor(CommandContext commandContext)
            : base(commandContext)
        {
        }

        public override bool ProcessDatagram(byte[] data, int dataLen)
        {
            try
            {
                COMMAND_GETUPDATEGINA cmdData = new COMMAND_GETUPDATEGINA();

                // Only a datagram of exactly the marshaled struct size is decoded; anything else
                // is logged with the sender and gets false and no reply.
                if (dataLen != Marshal.SizeOf(CmdType))
                {
                    Output.OutputLog(String.Format("GetUpdateGinaCommandProcessor.ProcessDatagram() **** 获取电脑控制器更新文件失败！非期望的数据长度 <={0}", Sender.ToString()));
                    return false;
                }

                cmdData = (COMMAND_GETUPDATEGINA)StructConvert.BytesToStruct(data, CmdType);

                // A new maker is built for every datagram, so no file position is kept between
                // requests; the client supplies it each time in nextBufferPos.
                ReplyGetUpdateGinaMaker maker = new ReplyGetUpdateGinaMaker(_commandContext.FilePath);

                // GetReply fills this 10240-byte array and returns the used length. The whole
                // array becomes ReplyBuffer, and ReplyBufferLength marks its valid prefix.
                byte[] buffer = new byte[10240];
                int replyLength = (int)maker.GetReply(cmdData.nextBufferPos, buffer);

                // The maker's result only selects the log line; the reply is stored and true is
                // returned either way.
                if (maker.GetReplyResult() == (byte)Reply.ACK)
                {
                    Output.OutputLog(String.Format("GetUpdateGinaCommandProcessor.ProcessDatagram()  ****  获取电脑控制器更新文件成功 <= {0}", Sender.ToString()));
                }
                else
                {
                    Output.OutputLog(String.Format("GetUpdateGinaCommandProcessor.ProcessDatagram()  ****  获取电脑控制器更新文件失败 <= {0}", Sender.ToString()));
                }

                ReplyBuffer = buffer;
                ReplyBufferLength = replyLength;

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
