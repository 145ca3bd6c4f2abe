namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    /// <summary>
    /// 表示卡上线后的登录状态
    /// </summary>
    public enum LogIn
    { 
        /// <summary>
        /// 登录错误
        /// </summary>
        FAIL_ERROR = -1,   
        /// <summary>
        /// 登录失败
        /// </summary>
        FAIL_NAK = 0,   
        /// <summary>
        /// 登录成功，但不是登录者
        /// </summary>
        OK = 1,    
        /// <summary>
        /// 登录成功，且是登录者
        /// </summary>
        ADMIN = 2,
        /// <summary>
        /// Some names match USETWOREADCARD_RESULT, but the numbers differ, so convert by name
        /// rather than by casting.
        /// </summary>
        UTRC_NOT_READ = 3,
        UTRC_READ=4 ,
        NOT_SHAREE_USER = 5,
        CHECK_BALANCE_FAIL = 6,
    };

}
