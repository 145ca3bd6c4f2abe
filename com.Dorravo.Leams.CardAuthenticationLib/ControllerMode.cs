using System;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    /// <summary>
    /// 控制器模式定义
    /// </summary>
    [Serializable]
    public enum ControllerMode
    {
        /// <summary>
        /// 自锁模式
        /// </summary>
        LockScreen,

        /// <summary>
        /// 软控
        /// </summary>
        Soft,
    }
}
