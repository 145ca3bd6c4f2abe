/*
 * Maps the one-byte command code of a received datagram to a new command processor bound to the
 * given context. Each call builds a fresh processor, so no processor state carries over from one
 * datagram to the next. An unknown code throws. Every exception raised here, including the one for
 * an unknown code, reaches the caller as a plain Exception whose message embeds the original text.
 */
using System;
using System.Net.Sockets;
using System.Management;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 基础型命令处理工厂
    /// </summary>
    public class BasicialCommandProcessFactory : ICommandProcessFactory
	{
		#region ICmdProcessFactory 成员
        /// <summary>
        /// 创建一个处理工厂对象
        /// </summary>
        /// <param name="cmd">命令</param>
        /// <param name="commandContext">命令上下文</param>
        /// <returns>命令处理工厂对象/异常</returns>
		public CommandProcessor CreateCmdProcessor(byte cmd, CommandContext commandContext)
		{
			// The try covers the whole switch. The ArgumentException from the default branch is
			// caught and rewrapped as well, so callers cannot tell an unknown code from a failing
			// processor constructor by exception type.
			try
			{
                // The cases are not in numeric order, but order has no effect in a switch. For
                // example, cmd 0x1a (26) selects GetEquipmentKeyCommandProcessor and 0x1c (28)
                // selects SendLogStatusCommandProcessor.
                switch (cmd)
				{
                    //联机刷卡认证
                    case 3:
                        return new AuthCommandProcessor(commandContext);
                    //联机密码认证
                    case 16:
                        return new AuthByPwdCommandProcessor(commandContext);
                    //联机房内用户密码认证
                    case 17:
                        return new AuthByUserPwdCommandProcessor(commandContext);
                    //联机开机
                    case 1:
                        return new OnCommandProcessor(commandContext);
                    //联机关机
                    case 2:
                        return new OffCommandProcessor(commandContext);
                    //联机关机带地址采样数据
                    case 24:
                        return new OffWithSampleCommandProcessor(commandContext);
                    //离线脚本开机
                    case 4:
                        return new OnOfflineCommandProcessor(commandContext);
                    //离线脚本关机
                    case 5:
                        return new OffOfflineCommandProcessor(commandContext);
                    //离线脚本关机带地址采样数据
                    case 25:
                        return new OffOfflineWithSampleCommandProcessor(commandContext);
                    //GET卡ID
                    case 7:
                        return new GetCardRegCommandProcessor(commandContext);
                    //GET管理卡列表
                    case 19:
                        return new GetAdminUserCardRegCommandProcessor(commandContext);
                    //分机连接服务器注册
                    case 10:
                        return new RegistrySacCommandProcessor(commandContext);
                    //分机切断服务器注册
                    case 11:
                        return new UnRegistrySacCommandProcessor(commandContext);
                    //GET当前用户列表
                    case 12:
                        return new GetEquipmentUsersCommandProcessor(commandContext);
                    //GET版本
                    case 13:
                        return new GetVersionCommandProcessor(commandContext);
                    //GET预约
                    case 15:
                        return new GetAppointmentCommandProcessor(commandContext);
                    //GET仪器ID
                    case 0x1a:
                        return new GetEquipmentKeyCommandProcessor(commandContext);
                    //上报登录状态
                    case 0x1c:
                        return new SendLogStatusCommandProcessor(commandContext);
					// Codes with no case, such as 6, 8, 14 or 27, land here.
					default:
						throw new ArgumentException("协议不存在");
				}
			}
			catch (Exception ex)
			{
				// Only the original message is kept: the new Exception is not given the caught one
				// as its inner exception, so the original type and stack trace do not reach the
				// caller.
				throw new Exception(string.Format("创建协议处理器失败 - Exception:{0}", ex.Message));
			}
		}
		#endregion
	}
}
