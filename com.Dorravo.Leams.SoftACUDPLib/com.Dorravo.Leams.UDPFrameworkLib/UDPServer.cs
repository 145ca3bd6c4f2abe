/*
 * Receives UDP datagrams and processes them off the receiving thread. UDPServer loops on one
 * socket, copies each datagram into its own array and hands it to UDPThreadPool. Each of the
 * pool's worker threads passes its item to the one shared IBusinessController. CreateUdpSocket
 * must run before the server loop or SendTo uses the socket, and Stop ends the loop by closing
 * that socket.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.UDPFrameworkLib
{
    /// <summary>
    /// UDP套接字
    /// </summary>
    public class UDPSocket
    {
        private Socket _socket;

        /// <summary>
        /// 套接字接收缓冲区大小
        /// </summary>
        public uint BufferSize { get; set; }

        internal Socket Socket
        {
            get { return _socket; }
        }

        public void CreateUdpSocket(IPEndPoint localEp)
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // The receive buffer size is set before Bind; a BufferSize of 0 keeps the system
            // default.
            if (BufferSize > 0)
            {
                _socket.ReceiveBufferSize = (int)BufferSize;
            }
            _socket.Bind(localEp);
        }

        public int SendTo(ref byte[] data, int dataLen, EndPoint target)
        {
            return _socket.SendTo(data, dataLen, SocketFlags.None, target);
        }
    }

    /// <summary>
    /// 处理数据报的线程池：每个数据报交给业务控制器处理
    /// </summary>
    public class UDPThreadPool : MyThreadPool
    {
        private IBusinessController _controller;

        public UDPThreadPool(ThreadPoolConfig config, IBusinessController controller)
            : base(config.InitialThreads, config.MaxThreads, config.MinThreads, config.MaxDormantThreads,
                   config.PoolMaintPeriod, config.DispatchTimeout, config.MaxThreadsDispatchTimeout)
        {
            _controller = controller;
        }

        public void ProcessDatagram(EndPoint senderHost, byte[] dataBuff, int dataSize)
        {
            byte[] data = new byte[dataSize];
            // The copy is needed because Run reuses its receive buffer for the next datagram while
            // this one waits for a worker.
            Array.Copy(dataBuff, data, dataSize);
            Dispatch(new KeyValuePair<EndPoint, byte[]>(senderHost, data));
        }

        protected override MyWorkerThread CreateWorkerThread(ManualResetEvent messageReceivedEvent, MyThreadPool pool)
        {
            return new UDPWorkerThread(messageReceivedEvent, pool, _controller);
        }

        class UDPWorkerThread : MyWorkerThread
        {
            private IBusinessController _controller;

            public UDPWorkerThread(ManualResetEvent messageReceivedEvent, MyThreadPool pool, IBusinessController controller)
                : base(messageReceivedEvent, pool)
            {
                // Every worker this pool creates gets the same controller instance.
                _controller = controller;
            }

            protected override void ProcessWorkItem(object workItem)
            {
                KeyValuePair<EndPoint, byte[]> datagram = (KeyValuePair<EndPoint, byte[]>)workItem;
                // The array was sized to the datagram, so its length is the byte count.
                _controller.ProcessDatagram(datagram.Key, datagram.Value, datagram.Value.Length);
            }
        }
    }

    /// <summary>
    /// 侦听器：从套接字接收数据报，交给线程池
    /// </summary>
    public class UDPServer : MyThread
    {
        private UDPSocket _socket;
        private UDPThreadPool _threadPool;
        private bool _isStop;

        public UDPServer(UDPSocket socket, UDPThreadPool threadPool)
        {
            _socket = socket;
            _threadPool = threadPool;
        }

        /// <summary>
        /// 停止侦听，最多等待 timeoutSeconds 秒
        /// </summary>
        public void Stop(int timeoutSeconds)
        {
            _isStop = true;
            // Closing the socket unblocks a pending ReceiveFrom. Setting _isStop first lets Run
            // exit without logging the resulting error.
            _socket.Socket.Close();
            // timeoutSeconds is converted to milliseconds for Wait.
            Wait(timeoutSeconds * 1000);
        }

        protected override void Run()
        {
            // 65536 bytes covers the largest UDP payload, so no datagram is truncated.
            byte[] buffer = new byte[65536];
            while (!_isStop)
            {
                try
                {
                    // A fresh endpoint is made each pass, and ReceiveFrom replaces it with the
                    // sender's address.
                    EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    int n = _socket.Socket.ReceiveFrom(buffer, ref sender);
                    _threadPool.ProcessDatagram(sender, buffer, n);
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (SocketException e)
                {
                    // Any other socket error while running is logged, and the loop keeps
                    // receiving.
                    if (!_isStop)
                    {
                        Output.OutputLog(String.Format("UDPServer.Run() - SocketException:{0}", e.Message));
                    }
                }
            }
        }
    }
}
