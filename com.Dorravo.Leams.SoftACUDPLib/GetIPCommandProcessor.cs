/*
 * Replies to a COMMAND_GET_IP_ADDRESS datagram with the address reported by the context's
 * RemoteComputer, packed into a REPLY_CMD_GET_IP_ADDRESS that the controller encrypts and sends.
 * Unlike the card and record processors, there is no ACK/NAK choice. Once the size check passes, a
 * reply is always prepared unless an exception is thrown.
 */
using System;
using System.Runtime.InteropServices;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
	/// <summary>
	/// 获取IP地址指令操作器。
	/// </summary>
	public class GetIPCommandProcessor : CommandProcessor
	{
		/// <summary>
		/// GetIPCommandProcessor构造函数。
		/// </summary>
		/// <param name="commandContext">指令执行工作环境。</param>
		public GetIPCommandProcessor(CommandContext commandContext):base(commandContext)
		{
		}
		
		/// <summary>
		/// 指令数据类型
		/// </summary>
		public override Type CmdType{
			get{return typeof(COMMAND_GET_IP_ADDRESS);}
		}
		
		///软件授权各指令需要加密。
		public override bool NeedEncrypt{get{return true;}}
		
		/// <summary>
		/// (override) 处理指令数据
		/// </summary>
		/// <param name="data">原始数据。</param>
		/// <param name="dataLen">数据长度。</param>
		/// <returns>执行成功标志。true 执行成功；false 执行失败。</returns>
		public override bool ProcessDatagram(byte[] data, int dataLen)
		{
			try
			{
				COMMAND_GET_IP_ADDRESS cmd = new COMMAND_GET_IP_ADDRESS();
				if (dataLen != Marshal.SizeOf(this.CmdType))
				{
					Output.OutputLog(String.Format("GetIPCommandProcessor.ProcessDatagram() **** 获取IP地址失败！非期望的数据长度 <={0}",Sender.ToString()));
					return false;
				}
				cmd = (COMMAND_GET_IP_ADDRESS)StructConvert.BytesToStruct(data, this.CmdType);
				Output.OutputLog(String.Format("GetIPCommandProcessor.ProcessDatagram() received - {0}",CommandStructDump.Dump(cmd)));
				
				REPLY_CMD_GET_IP_ADDRESS reply = new REPLY_CMD_GET_IP_ADDRESS();
				reply.Init();
				// GetIPAddress's value is cast to uint to fit ipAddress and is not checked, so
				// whatever it returns is what the client receives; the reply is also not logged.
				reply.ipAddress = (uint)_commandContext.RemoteComputer.GetIPAddress();
				this.ReplyBuffer = StructConvert.StructToBytes(reply);
				this.ReplyBufferLength = this.ReplyBuffer.Length;
				return true;
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}
	}
}
