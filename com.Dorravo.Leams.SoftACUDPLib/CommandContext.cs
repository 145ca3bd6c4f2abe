/*
 * Per-request holder from which command processors read their dependencies: the sender endpoint,
 * an ISACServerStore, three remote-control interfaces and a file path. Each value is set only
 * through SetSenderEndPoint or one of the SetConfig overloads and is exposed read-only. Anything a
 * controller does not set stays null.
 */
namespace com.Dorravo.Leams.SoftACUDPLib
{
    /// <summary>
    /// 命令处理上下文
    /// 共命令处理器通用
    /// </summary>
    public class CommandContext
    {
        #region class private variables

        /// <summary>
        /// 消息发送者的IP地址
        /// </summary>
        private System.Net.EndPoint __sender;

        /// <summary>
        /// 接口库存储接口
        /// </summary>
        private ISACServerStore __store;
        
        /// <summary>
        /// Set only by the three-argument SetConfig, together with the next two fields.
        /// </summary>
        private IRemoteControlServerStore __remoteStore;

        private IRemoteControlComputer __remoteComputer;

        private IRemoteControlOfflineRecordStore __remoteOfflineStore;


        /// <summary>
        /// .exe文件部分路径（获取AC、UpdateExe）
        /// </summary>
        private string _filePath;

        #endregion


        #region Init functions

        /// <summary>
        /// 设置命令发送者的网络地址
        /// </summary>
        /// <param name="sender"></param>
        public void SetSenderEndPoint(System.Net.EndPoint sender)
        {
            // Processors reply to this endpoint, so it must be set before a processor runs.
            this.__sender = sender;
        }

        /// <summary>
        /// 设置读取配置(store)
        /// </summary>
        /// <param name="store"></param>
        public void SetConfig(ISACServerStore store)
        {
            // The overload is picked by argument type; this one replaces only the store.
            this.__store = store;
        }

        /// <summary>
        /// 设置filePath
        /// </summary>
        /// <param name="filePath"></param>
        public void SetConfig(string filePath)
        {
            // The string overload; AutoUpdateServerController sets only this and the sender.
            this._filePath = filePath;
        }
        /// <summary>
        /// 设置读取配置(remoteStore、remoteComputer、remoteOfflineStore)
        /// </summary>
        /// <param name="remoteStore"></param>
        public void SetConfig(IRemoteControlServerStore remoteStore, IRemoteControlComputer remoteComputer, IRemoteControlOfflineRecordStore remoteOfflineStore)
        {
            // All three are replaced together, so passing null for one clears it.
            this.__remoteStore = remoteStore;
            this.__remoteComputer = remoteComputer;
            this.__remoteOfflineStore = remoteOfflineStore;
        }
        #endregion

        #region class visitor functions

        /// <summary>
        /// 命令发送者的网络地址
        /// </summary>
        public System.Net.EndPoint Sender
        {
            // Null until SetSenderEndPoint is called.
            get { return this.__sender; }
        }

        /// <summary>
        /// 接口库存储接口
        /// </summary>
        public ISACServerStore SACServerStore
        {
            // Null unless SetConfig(ISACServerStore) was called; the authorization processors call
            // it without a null check.
            get { return this.__store; }
        }


        /// <summary>
        /// 接口库存储接口
        /// </summary>
        public IRemoteControlServerStore RemoteStore
        {
            get { return this.__remoteStore; }
        }

        public string FilePath
        {
            // Null unless the string overload of SetConfig was called.
            get { return this._filePath; }
        }

        public IRemoteControlComputer RemoteComputer
        {
            get { return this.__remoteComputer; }
        }

        /// <summary>
        /// 脱机记录存储接口
        /// </summary>
        public IRemoteControlOfflineRecordStore RemoteOfflineStore
        {
            get { return this.__remoteOfflineStore; }
        }
        #endregion
    }
}
