/*
 * Six result codes numbered 0 to 5; converting to LogIn needs an explicit mapping, because
 * matching names carry different numbers.
 */
namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    public enum USETWOREADCARD_RESULT
    {
        /// <summary>
        /// 不是双模式，认证即可
        /// </summary>
        NONE=0,
        NOT_READ=1,
        READ=2,
        NOT_AUTH=3,
        NOT_SHAREE_USER=4,
        CHECK_BALANCE_FAIL=5
    };

}
