/*
 * Holds the constants for the SoftAC commands. The read-only header array's reference can't be
 * reassigned, but its elements can still be written. AUTH_RESULT is a byte-sized result code.
 * Command and ONOFFLINE_TYPE give their members the same numbers 4, 5 and 25, so a cast between
 * them maps like members.
 */
namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    public static class SoftACCommandStruct
    {
        /// <summary>
        /// 唯一码安全头
        /// </summary>
        public static readonly byte[] EncodeDecodeHead = { 0x5A, 0x4E, 0x58, 0x55, 0x4E, 0x49, 0x51, 0x55, 0x45 };
    }

    /// <summary>
    /// 授权结果（回应码）
    /// </summary>
    public enum AUTH_RESULT
    {
        Success = 0xFF,
        Failed = 0xFE
    };

    /// <summary>
    /// 缓存的脱机命令
    /// </summary>
    public enum Command
    {
        COMMAND_ON_OFFLINE = 4,
        COMMAND_OFF_OFFLINE = 5,
        COMMAND_OFF_OFFLINE_WITH_SAMPLE = 25
    };

    public enum ONOFFLINE_TYPE
    {
        NETWORK_ONOFFLINE = 4,
        NETWORK_OFFOFFLINE = 5,
        NETWORK_OFFOFFLINE_SAMPLE = 25
    };
}
