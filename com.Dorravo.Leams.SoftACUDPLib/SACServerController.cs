/*
 * Receives each raw datagram, decodes it, dispatches it to a command processor and sends that
 * processor's reply back. A datagram passes through header removal, decryption with the sender's
 * 16-byte key from the store, and decompression. Its first byte selects the processor, and each
 * datagram gets its own CommandContext holding the store and sender. Replies are compressed,
 * encrypted per NeedEncrypt and sent from a new UDP socket; failures are logged and the datagram
 * dropped.
 */
using System;
using System.Net;
using System.Net.Sockets;
using com.Dorravo.Leams.Util;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct.SoftAC;

namespace com.Dorravo.Leams.SoftACUDPLib
{
	/// <summary>
	/// 软件授权Server端业务控制器。
	/// <code>主要包括：
	/// 效验数据报是否有效；
	/// 记录数据报；
	/// 生成数据报的处理类，并执行这个处理器。
	/// </code>
	/// </summary>
	public class SACServerController : IBusinessController
	{
		/// <summary>
		/// Supplies each client's serial number, which is the encryption key in both directions,
		/// and is handed to every CommandContext.
		/// </summary>
		private ISACServerStore _store;
		private IMessageOut _msgOut;
		/// <summary>
		/// Created once here and shared by every datagram to map the command byte to a
		/// CommandProcessor.
		/// </summary>
		private ICommandProcessFactory _cmdProcessFactory;
		
		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="store">应用程序的数据仓储，为了最大限度保存应用数据，而不跟应用程序数据关系过大，作为抽象接口从外部灌入。</param>
		/// <param name="msgOut">日志输出接口，为了使用统一的日志输出方式。作为抽象接口灌入。</param>
		public SACServerController(ISACServerStore store,IMessageOut msgOut)
		{
			this._store = store;
			this._msgOut = msgOut;
			this._cmdProcessFactory = new BasicialCommandProcessFactory();
		}
		
		/// <summary>
		/// 数据报处理函数，实现了接口IBusinessController 。主要包括：
		/// 效验数据报是否有效；
		/// 记录数据报；
		/// 生成数据报的处理类CommandProcessor，并执行这个CommandProcessor。
		/// </summary>
		/// <param name="senderHost">发送数据者</param>
		/// <param name="dataBuff">数据</param>
		/// <param name="dataSize">数据长度</param>
		public void ProcessDatagram(EndPoint senderHost,byte[] dataBuff,int dataSize)
		{
			try{
				byte[] uniqueCode = new byte[20];
				int uniqueCodeLen = 0;
				// The returned value replaces dataSize, so the buffer allocation and decryption
				// below work on that length, with dataBuff as both source and destination of the
				// call.
				dataSize = new UniqueCodeServer(null, 0).UnPackHead(dataBuff, dataSize, dataBuff, uniqueCode, 20, ref uniqueCodeLen);
				byte[] data = new byte[dataSize];
				//解密数据包，将解密后的数据放入data中
				int dataLen = EncryptLayer.UnPack(
					this.GetKey(((IPEndPoint)senderHost).Address.ToString()),
					this.GetKeyLength(),dataBuff,dataSize,data);
				// A zero or negative length means decryption failed; the datagram is logged and
				// dropped without a reply.
				if (dataLen <= 0)
				{
					Output.OutputLog(
						String.Format(
							"SACServerController.ProcessDatagram() - EncryptLayer::UnPack() failed! 可能是该客户端尚未注册。{0}",senderHost.ToString()
						));
					return;
				}
				//解压数据包至data中
				dataLen = Datagram.UnPack(data,dataLen,data);
				// Decompression writes back into the same data array; a non-positive length again
				// drops the datagram.
				if (dataLen <= 0)
				{
					Output.OutputLog(
						String.Format(
							"SACServerController.ProcessDatagram() - CDatagram::UnPack() failed! 可能是该客户端尚未注册。{0}",senderHost.ToString()
						));
					return;
				}
				// The first decoded byte is the command code given to the factory; the whole
				// buffer, code included, still goes to the processor.
				byte cmd = data[0];
				//生成命令对象（每个数据报一个上下文，池中线程同时处理时发送方不会互相覆盖）
				CommandContext commandContext = new CommandContext();
				commandContext.SetConfig(this._store);
				commandContext.SetSenderEndPoint(senderHost);
				CommandProcessor process = this._cmdProcessFactory.CreateCmdProcessor(cmd,commandContext);
				// The boolean result is not consulted; whether a reply goes out depends only on
				// ReplyBuffer being non-null.
				process.ProcessDatagram(data,dataLen);
				//生成回应内容给调用者
				if (process.ReplyBuffer != null)
				{
					this.SendReplyPacket(process.Sender,process.ReplyBuffer,process.ReplyBufferLength,process.NeedEncrypt);
				}
			}
			catch (System.Exception e)
			{
				// Catching here keeps one bad datagram, including exceptions rethrown by
				// processors, from escaping this method; nothing is sent back.
				Output.OutputLog(
					String.Format("SACServerController.ProcessDatagram() **** Exception:{0} <={1}", e.Message,senderHost.ToString())
				);
			}
		}
		
		//发送回应包给请求者
		private bool SendReplyPacket(EndPoint target,byte[] cmd,int cmdLen,bool needEncrypt=true)
		{
			try
			{
				// Both working buffers are fixed at 1024 bytes, so a packed or encrypted reply
				// must fit in 1024 bytes.
				byte[] buff = new byte[1024];
				// 重新打包数据报，为了简化整个程序，延用CDatagram对数据封装的方式
				int iBuffLength = Datagram.Pack(cmd,cmdLen,buff,1024);
				if (iBuffLength == 0)
				{
					return false;
				}
				byte[] encData = new byte[1024];
				if (needEncrypt)
				{
					iBuffLength = EncryptLayer.Pack(this.GetKey(((IPEndPoint)target).Address.ToString()),GetKeyLength(),buff,iBuffLength,
					                                encData,1024);
				}
				else
				{
					iBuffLength = EncryptLayer.Pack(null,0,buff,iBuffLength,encData,1024);
				}
				
				// Results below 2 bytes are treated as a failed encryption, and nothing is sent.
				if (iBuffLength < 2)
				{
					return false;
				}
				// 创建套接口。
				using (Socket sock = new Socket(AddressFamily.InterNetwork,SocketType.Dgram,ProtocolType.Udp))
				{
					// A fresh socket is made per reply and disposed right after SendTo, so the
					// reply leaves from a port the system assigns.
					sock.SendTo(encData,iBuffLength,SocketFlags.None,target);
				}
				Output.OutputLog(String.Format("PSCServerController.SendReplyPacket() **** 发送数据报成功！ => {0}", target.ToString()));
				return true;
			}
			catch (SocketException se)
			{
				Output.OutputLog(String.Format("PSCServerController.SendReplyPacket() **** 发送数据包失败！异常：{0} => {1}", se.ToString(), target.ToString()));
				return false;
			}
			catch (System.Exception e)
			{
				Output.OutputLog(String.Format("PSCServerController.SendReplyPacket() **** 发送数据包失败！异常：{0} => {1}", e.ToString(), target.ToString()));
				return false;
			}
		}
		
		/// <summary>
		/// 根据IP获得密钥。
		/// </summary>
		/// <param name="clientIP">c端IP</param>
		/// <returns>密钥，以16进制byte[] 数组返回</returns>
		private byte[] GetKey(string clientIP)
		{
			return this._store.GetSerialNum(clientIP);
		}
		
		/// <summary>
		/// Every key passed to EncryptLayer is declared 16 bytes long, whatever length GetSerialNum
		/// returns.
		/// </summary>
		private int GetKeyLength()
		{
			//产品序列号是固定16位的。
			return 16;
		}
		
		private void MessageOut(int type,int errFlag,string time,string msg)
		{
			if (this._msgOut != null)
			{
				this._msgOut.MessageOut(type,errFlag,time,msg);
			}
		}

	}
}
