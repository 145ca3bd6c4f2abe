/*
 * Contracts for handing each received datagram, with its sender and byte count, to business logic,
 * and for sending server log lines to an output.
 */
using System.Net;

namespace com.Dorravo.Leams.UDPFrameworkLib
{
    /// <summary>
    /// 业务控制器：处理 UDPServer 收到的每个数据报
    /// </summary>
    public interface IBusinessController
    {
        void ProcessDatagram(EndPoint senderHost, byte[] dataBuff, int dataSize);
    }

    /// <summary>
    /// 服务器日志输出接口
    /// </summary>
    public interface IMessageOut
    {
        void MessageOut(int type, int errFlag, string time, string msg);
    }
}
