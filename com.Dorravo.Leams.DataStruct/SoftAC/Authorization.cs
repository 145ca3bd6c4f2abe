/*
 * Password requirement flag: zero means no password is needed.
 */
namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    /// <summary>
    /// 表示该卡是否需要密码才能上线
    /// </summary>
    public enum Authorization
    {
        NOT_NEED_PASSWORD = 0,
        NEED_PASSWORD = 1
    };

}
