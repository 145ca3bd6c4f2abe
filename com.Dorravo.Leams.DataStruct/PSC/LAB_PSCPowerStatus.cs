/*
 * Two power states: 0 for off and 1 for on.
 */
namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 电源状态
    /// </summary>
    public enum LAB_PSCPowerStatus
    {
        PSC_POWERSTATUS_OFF = 0,
        PSC_POWERSTATUS_ON = 1
    }
}
