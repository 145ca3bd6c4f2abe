namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 保存时接口
    /// </summary>
    public interface INotify
    {
        /// <summary>
        /// 数据改变时提示
        /// </summary>
        /// <param name="isShutDown">是否强行干掉未处理完的事件</param>
        void Notify(bool isShutDown = false);
    }
}
