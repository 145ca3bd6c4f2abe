/*
 * Reply codes: 0 is ERR_OK and 1 is ERR_ERROR.
 */
namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 回码
    /// </summary>
    public enum PSCReturnValue
    {
        ERR_OK = 0,
        ERR_ERROR = 1
    }
}
