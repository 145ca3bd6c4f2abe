/*
 * Starts and stops the UDP server process. It checks the database connection, then opens two UDP
 * listeners on one address: one answers SAC commands through SACServerController backed by
 * SACServerStore, and the other serves the GinaFile through AutoUpdateServerController. It then
 * starts the periodic offline-record pusher. All tuning comes from the settings collection given
 * to the constructor and is read in Start, and Stop tears the three parts down in the order they
 * were started.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Net;
using com.Dorravo.Leams.DB;
using com.Dorravo.Leams.SoftACUDPLib;
using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.EquipmentControllerService
{
    /// <summary>
    /// LEAMS服务器：应答电脑控制器的SAC命令，提供GINA更新文件，推送离线授权记录
    /// </summary>
    public class LeamsServer
    {
        private NameValueCollection __settings;
        private UdpListener __sacListener;
        private UdpListener __autoUpdateListener;
        private SACOfflineRecordServer __offlineRecordServer;

        public LeamsServer(NameValueCollection settings)
        {
            __settings = settings;
        }

        public bool Start()
        {
            // The connection string is a static on CommonDbHelper, so it applies process-wide; the
            // open-and-close that follows only proves the database can be reached.
            CommonDbHelper.DbConnectionString = __settings["DbConnectionString"];
            try
            {
                CommonDbHelper.CloseConnection(CommonDbHelper.OpenConnection());
            }
            catch (ExceptionEx e)
            {
                // Only ExceptionEx becomes a false return here; any other exception type
                // propagates out of Start.
                Output.OutputLog(String.Format("LeamsServer.Start() - {0}", e.GetMessage()));
                Output.EventLog(EventLogEntryType.Error, ICEvents.C_DBCONN_ERROR_EVENT, e.GetMessage());
                return false;
            }

            // Every pool value goes through Setting, so a missing or non-numeric key throws from
            // Start instead of returning false.
            ThreadPoolConfig threadPoolConfig = new ThreadPoolConfig();
            threadPoolConfig.InitialThreads = Setting("InitialThreads");
            threadPoolConfig.MinThreads = Setting("MinThreads");
            threadPoolConfig.MaxThreads = Setting("MaxThreads");
            threadPoolConfig.MaxDormantThreads = Setting("MaxDormantThreads");
            threadPoolConfig.PoolMaintPeriod = Setting("PoolMaintPeriod");
            threadPoolConfig.DispatchTimeout = Setting("DispatchTimeout");
            threadPoolConfig.MaxThreadsDispatchTimeout = Setting("MaxThreadsDispatchTimeout");

            UDPServerConfig serverConfig = new UDPServerConfig();
            serverConfig.Init();
            // bool.Parse accepts only True or False, ignoring case and surrounding whitespace; any
            // other value, or a missing key, throws.
            serverConfig.UseTwoReadCard = bool.Parse(__settings["UseTwoReadCard"]);

            string address = __settings["AddressToListenOn"];
            string ginaFile = __settings["GinaFile"];
            SACServerStore store = new SACServerStore(serverConfig.UseTwoReadCard, ginaFile);
            // The SAC listener is built outside the try because nothing else has started if it
            // fails. Both listeners share the address, server config and pool config, but each
            // UdpListener builds its own thread pool.
            __sacListener = new UdpListener(new IPEndPoint(IPAddress.Parse(address), Setting("PortToListenOn")), serverConfig, threadPoolConfig,
                new SACServerController(store, new ServerMessageOut()));
            // Cleared first so the catch can tell whether the update listener was created before
            // the failure.
            __autoUpdateListener = null;
            try
            {
                __autoUpdateListener = new UdpListener(new IPEndPoint(IPAddress.Parse(address), Setting("AutoUpdatePort")), serverConfig, threadPoolConfig,
                    new AutoUpdateServerController(ginaFile));
                __offlineRecordServer = new SACOfflineRecordServer(Setting("OfflineRecordPeriod"));
                __offlineRecordServer.Start();
            }
            catch (Exception)
            {
                // 已启动的侦听器随之停止
                __sacListener.Stop();
                // Whatever failed, the listeners already started are closed, and `throw;` rethrows
                // the original exception with its stack intact.
                if (__autoUpdateListener != null) __autoUpdateListener.Stop();
                throw;
            }

            Output.OutputLog(String.Format("LeamsServer.Start() - SAC {0}:{1}, AutoUpdate {0}:{2}", address, __settings["PortToListenOn"], __settings["AutoUpdatePort"]));
            Output.EventLog(EventLogEntryType.Information, ICEvents.C_SRV_START_EVENT, "");
            return true;
        }

        public void Stop()
        {
            // Call only after Start returned true; otherwise these fields are null.
            __sacListener.Stop();
            __autoUpdateListener.Stop();
            __offlineRecordServer.Stop();
            Output.OutputLog("LeamsServer.Stop()");
            Output.EventLog(EventLogEntryType.Information, ICEvents.C_SRV_STOP_EVENT, "");
        }

        /// <summary>
        /// A missing key passes null to int.Parse and throws ArgumentNullException; a non-numeric
        /// value throws FormatException.
        /// </summary>
        private int Setting(string name)
        {
            return int.Parse(__settings[name]);
        }

        /// <summary>
        /// 侦听一个端口：套接字、线程池和侦听器，围绕一个业务控制器（同 RemoteControlServer）
        /// </summary>
        class UdpListener
        {
            private UDPThreadPool __threadPool;
            private UDPServer __listeningServer;

            /// <summary>
            /// Constructing a listener also starts it. The socket buffer is BufferSize times
            /// MaxFreeBuffers (e.g. 2048 × 16 = 32768), and the pool is started before the server
            /// that feeds it.
            /// </summary>
            public UdpListener(IPEndPoint localEp, UDPServerConfig serverConfig, ThreadPoolConfig threadPoolConfig, IBusinessController controller)
            {
                UDPSocket socket = new UDPSocket();
                socket.BufferSize = serverConfig.BufferSize * serverConfig.MaxFreeBuffers;
                socket.CreateUdpSocket(localEp);
                __threadPool = new UDPThreadPool(threadPoolConfig, controller);
                __listeningServer = new UDPServer(socket, __threadPool);
                __threadPool.Start();
                __listeningServer.Start();
            }

            public void Stop()
            {
                // The server is stopped first so no new work reaches the pool, and only then is
                // the pool waited on with a limit of 15000.
                __listeningServer.Stop(5);
                __threadPool.WaitForShutdownToComplete(15000, true);
            }
        }
    }

    /// <summary>
    /// 服务器的消息输出：写入日志
    /// </summary>
    public class ServerMessageOut : IMessageOut
    {
        /// <summary>
        /// Writes each message as one log line; for example, time 10:15:00, type 3, flag 0 and text
        /// ok give "10:15:00 [3/0] ok".
        /// </summary>
        public void MessageOut(int type, int errFlag, string time, string msg)
        {
            Output.OutputLog(String.Format("{0} [{1}/{2}] {3}", time, type, errFlag, msg));
        }
    }
}
