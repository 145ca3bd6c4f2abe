/*
 * Three power codes: 0 and 1 mirror LAB_PSCPowerStatus, and 2 is POWER_RESET_FIRST.
 */
namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 电源状态
    /// </summary>
    public enum PSCPowerStatus
    {
        POWER_OFF = 0,
        POWER_ON = 1,
        POWER_RESET_FIRST = 2
    }
}
