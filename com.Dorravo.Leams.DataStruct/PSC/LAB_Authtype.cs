/*
 * Authentication kinds numbered from 1, so zero has no named member.
 */
namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 认证类型(管理员/授权/预约)
    /// </summary>
    public enum LAB_Authtype
    {
        AC_AUTHTYPE_ADMIN = 1,
        AC_AUTHTYPE_AUTH = 2,
        AC_AUTHTYPE_BOOK = 3
    }
}
