/*
 * Maps a remote-control command byte to its processor, each built with the same command context.
 * Codes 0x06 through 0x09, 0x12, 0x15 through 0x17, 0x1b, 0x1f and 0x20 are recognized. Any other
 * code throws ArgumentException inside the try block, so it is rewrapped, like any constructor
 * failure, into a plain Exception.
 */
using System;
using com.Dorravo.Leams.UDPFrameworkLib;
namespace com.Dorravo.Leams.SoftACUDPLib {
    public class RemoteControlCommandProcessFactory:ICommandProcessFactory {
        public  CommandProcessor CreateCmdProcessor( byte cmd, CommandContext commandContext ) {
            try {
                switch( cmd) {
                    case 0x06:
                        return new CardRegCommandProcessor(commandContext);
                    case 0x07:
                        return new RemoteGetCardRegCommandProcessor(commandContext);
                    case 0x20:
                        return new RemoteOpenCommandProcessor(commandContext);
                    case 0x08:
                        return new RemoteShutdownCommandProcessor(commandContext);
                    case 0x09:
                        return new GetLogStatusCommandProcessor(commandContext);
                    case 0x12:
                        return new AdminUserCardRegCommandProcessor(commandContext);
                    case 0x15 : //设置客户端离线授权纪录
                        // 0x15 equals 21 and 0x16 equals 22, the same codes SACOfflineRecordSender
                        // stamps on the batches it sends.
                        return new SetSACOfflineRecordCommandProcessor(commandContext);
                    case 0x1f : //设置客户端离线授权纪录扩展
                        return new SetSACOfflineRecordExCommandProcessor(commandContext);
                    case 0x16 : //删除客户端离线授权纪录
                        return new DelSACOfflineRecordCommandProcessor(commandContext);
                    case 0x17 : //清除客户端离线授权纪录
                        return new ClearSACOfflineRecordCommandProcessor(commandContext);
                    case 0x1b: //获取IP
                        return new GetIPCommandProcessor(commandContext);
                    default:
                        throw new ArgumentException("协议不存在");
                }
            } catch( Exception e ) {
                // ToString puts the inner exception's type and stack trace into the message text,
                // but the inner exception is not attached as InnerException.
                throw new Exception(string.Format("创建协议处理器失败 - Exception:{0}",e.ToString()));
            } 
        }
    }

}
