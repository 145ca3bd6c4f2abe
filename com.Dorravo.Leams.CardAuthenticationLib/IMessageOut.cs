namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 消息输出接口
    /// </summary>
    public interface IMessageOut
    {
        /// <summary>
        /// 输出消息
        /// </summary>
        /// <param name="msg">消息内容</param>
        void MessageOut(string msg);
    }
}
