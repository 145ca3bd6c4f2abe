namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    /// <summary>
    /// 设备状态
    /// </summary>
    public enum EquipmentStatus
    {
        /// <summary>
        /// 设备正常
        /// </summary>
        GOOD = 0,
        /// <summary>
        /// 设备故障
        /// </summary>
        BAD = 1,
        /// <summary>
        /// 使用后忘记注销
        /// </summary>
        USERNOOFF = 2,
        /// <summary>
        /// 系统错误
        /// </summary>
        SYSTEM = 3

    };

}
