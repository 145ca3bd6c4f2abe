/*
 * Two login states: 0 for logged out and 1 for logged in.
 */
namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 登录状态
    /// </summary>
    public enum LAB_PSCLoginStatus
    {
        AC_LOGINSTATUS_LOGOUT = 0,
        AC_LOGINSTATUS_LOGIN = 1
    }
}
