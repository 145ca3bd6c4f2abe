namespace com.Dorravo.Leams.CardAuthenticationLib.BLE
{
    /// <summary>
    /// The sender is passed so that one handler subscribed to several pipes can tell which pipe the
    /// bytes arrived on.
    /// </summary>
    public delegate void OnReadHandler(IPipeLine sender, byte[] data);


    /// <summary>
    /// 带编号的管道接口
    /// </summary>
    public interface IPipeLine
    {
        /// <summary>
        /// 关闭通道
        /// </summary>
        /// <param name="isReconn">是否要重连</param>
        void Close(bool isReconn = true);

        /// <summary>
        /// 读取事件
        /// </summary>
        event OnReadHandler OnRead;
        /// <summary>
        /// 打开连接
        /// </summary>
        /// <param name="isReconn">是否要重连</param>
        /// <returns>返回编号</returns>
        string Open(bool isReconn = true);

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data">数据内容</param>
        void Wtrite(byte[] data);

        /// <summary>
        /// OPEN状态
        /// </summary>
        bool IsOpen();
    }
}
