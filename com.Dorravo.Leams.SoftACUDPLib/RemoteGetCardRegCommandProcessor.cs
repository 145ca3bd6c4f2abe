/*
 * Reads the registered card list back for a COMMAND_GET_CARDREG datagram. After an exact size
 * check, the context's RemoteStore.GetCardReg fills the cards field of a REPLY_CMD_GET_CARDREG
 * directly. The store's result sets the reply's ACK or NAK code before the struct is serialised
 * into ReplyBuffer for the controller to encrypt and send.
 */
using System;
using System.Runtime.InteropServices;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
	/// <summary>
	/// 获取特权卡指令操作器。
	/// </summary>
	public class RemoteGetCardRegCommandProcessor : CommandProcessor
	{
		/// <summary>
		/// RemoteGetCardRegCommandProcessor构造函数。
		/// </summary>
		/// <param name="commandContext">指令执行工作环境。</param>
		public RemoteGetCardRegCommandProcessor(CommandContext commandContext):base(commandContext)
		{
		}
		
		/// <summary>
		/// 指令数据类型
		/// </summary>
		public override Type CmdType{
			get{return typeof(COMMAND_GET_CARDREG);}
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
				COMMAND_GET_CARDREG cmd = new COMMAND_GET_CARDREG();
				if (dataLen != Marshal.SizeOf(this.CmdType))
				{
					Output.OutputLog(string.Format("RemoteGetCardRegCommandProcessor.ProcessDatagram() **** 获取特权卡失败！非期望的数据长度 <={0}",Sender.ToString()));
					return false;
				}
				cmd = (COMMAND_GET_CARDREG)StructConvert.BytesToStruct(data, this.CmdType);
				// The request has no fields to log, so its dump is only the type name.
				Output.OutputLog(string.Format("RemoteGetCardRegCommandProcessor.ProcessDatagram() received - {0}",CommandStructDump.Dump(cmd)));
				Output.OutputLog(string.Format("RemoteGetCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡 <= {0}", Sender.ToString()));
				
				REPLY_CMD_GET_CARDREG reply = new REPLY_CMD_GET_CARDREG();
				reply.Init();
				// reply.cards is passed by ref, so the store writes straight into the reply. Init
				// runs first, and on failure the cards are still sent with NAK in whatever state
				// the store left them.
				if (_commandContext.RemoteStore.GetCardReg(ref reply.cards))
				{
					Output.OutputLog(string.Format("RemoteGetCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡成功 <= {0}", Sender.ToString()));
					reply.reply = (byte)Reply.ACK;
				}
				else
				{
					Output.OutputLog(string.Format("RemoteGetCardRegCommandProcessor.ProcessDatagram()  ****  获取特权卡失败 <= {0}", Sender.ToString()));
					reply.reply = (byte)Reply.NAK;
				}
				Output.OutputLog(String.Format("RemoteGetCardRegCommandProcessor.ProcessDatagram() reply - {0}",CommandStructDump.Dump(reply)));
				this.ReplyBuffer = StructConvert.StructToBytes(reply);
				this.ReplyBufferLength = this.ReplyBuffer.Length;
				return true;
			}
			catch (System.Exception ex)
			{
				// Exceptions reach the controller, which logs them and sends nothing.
				throw ex;
			}
		}
	}
}
