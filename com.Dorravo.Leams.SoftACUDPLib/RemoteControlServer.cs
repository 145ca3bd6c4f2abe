/*
 * Sets up the UDP service side. The constructor binds one socket and hands it both to the listener
 * and to the business controller, so replies go out on the same bound socket. Received datagrams
 * reach the controller through the thread pool. Binding happens in the constructor, so a bad
 * address or port fails there and not in Start. Start must be called before anything is served,
 * and Stop closes the listener before draining the pool.
 */
using System.Net;
using System.Net.Sockets;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 远程控制服务端
    /// </summary>
    public class RemoteControlServer
    {
        /// <summary>
        /// UDP套接字.
        /// </summary>
        private UDPSocket		__socket;
        /// <summary>
        /// 线程池.
        /// </summary>
        private UDPThreadPool	__threadPool;
        /// <summary>
        /// 侦听器.
        /// </summary>
        private UDPServer       __listeningServer;
        /// <summary>
        /// 服务器业务控制.
        /// </summary>
        private RemoteControlServerBusiness __serverController;
        /// <summary>
        /// 构造.
        /// </summary>
        public RemoteControlServer(IRemoteControlComputer remoteController, IRemoteControlServerStore store, IRemoteControlOfflineRecordStore offlineStore, ThreadPoolConfig threadPoolConfig, UDPServerConfig serverConfig, byte[] pKey, int nKeyLen)
        {
            // The configured address is turned into a string by SocketAddr.ToString and parsed
            // back into an IPAddress, so it must form a valid IP literal.
            IPEndPoint localEp = new IPEndPoint(IPAddress.Parse(SocketAddr.ToString(serverConfig.AddressToListenOn)), serverConfig.PortToListenOn);
            __socket = new UDPSocket();
            // The socket buffer is the product of two settings. For example, BufferSize 1024 and
            // MaxFreeBuffers 8 give 8192.
            __socket.BufferSize = serverConfig.BufferSize * serverConfig.MaxFreeBuffers;
            __socket.CreateUdpSocket(localEp);
            // The controller gets the listening socket, so its replies leave from the same local
            // endpoint that requests were sent to.
            __serverController = new RemoteControlServerBusiness(__socket, remoteController, store, offlineStore, pKey, nKeyLen);
            __threadPool = new UDPThreadPool(threadPoolConfig, __serverController);
            __listeningServer = new UDPServer(__socket, __threadPool);
        }
        /// <summary>
        /// 开始.
        /// </summary>
        public void Start()
        {
            // The pool starts before the listener so that workers exist when the first datagram is
            // handed over.
            __threadPool.Start();
            __listeningServer.Start();
        }
        /// <summary>
        /// 停止.
        /// </summary>
        public void Stop()
        {
            // The listener stops first so no new datagrams enter the pool while it is being shut
            // down.
            __listeningServer.Stop(5);
            __threadPool.WaitForShutdownToComplete(15000, true);
        }
    }
}
