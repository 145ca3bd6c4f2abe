/*
 * Login flag values: 0 when logged off and 1 when logged on.
 */
namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 登录状态
    /// </summary>
    public enum PSCLoginStatus
    {
        LOGOFF = 0,
        LOGON = 1
    }
}
