/*
 * Maps a one-byte command code to a processor for the auto-update channel. Only code 14 yields a
 * GetUpdateGinaCommandProcessor; any other code, or a failure while constructing, is rethrown as a
 * plain Exception carrying the inner message.
 */
using System;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.DataStruct;

namespace com.Dorravo.Leams.SoftACUDPLib {
    public class AutoUpdateCommandProcessFactory:ICommandProcessFactory {
        public CommandProcessor CreateCmdProcessor(byte cmd, CommandContext commandContext) {
            try {
                switch (cmd) {
                    case 14:
                        return new GetUpdateGinaCommandProcessor(commandContext);
                    default:
                        throw new ArgumentException("协议不存在");
                }
            } catch( Exception e ) {
                throw new Exception(string.Format("创建协议处理器失败 - Exception:{0}", e.Message));
            } 
            
        }

    }

}
