namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 设备当前的使用情况
    /// </summary>
    public enum UsingStatus
    {
        /// <summary>
        /// 无人登录状态
        /// </summary>
        Empty,

        /// <summary>
        /// 与当前卡同一个人
        /// </summary>
        SameUser,

        /// <summary>
        /// 不同人登录
        /// </summary>
        NewUser
    }
}
