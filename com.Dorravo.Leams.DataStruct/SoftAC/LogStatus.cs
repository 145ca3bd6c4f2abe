namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    /// <summary>
    /// 表示系统下线状态
    /// </summary>
    public enum LogStatus
    {
        /// <summary>
        /// 用户已经离线
        /// </summary>
        LOGGEDOFF = 1,
        /// <summary>
        /// 用户已经上线
        /// </summary>
        LOGGEDON = 2,
        /// <summary>
        /// 已经被系统锁定
        /// </summary>
        LOCKED=3,
        /// <summary>
        /// These aliases share the value 1 with LOGGEDOFF, so switch cases cannot list both, and
        /// ToString may print any of the names.
        /// </summary>
        NEEDLOG = LOGGEDOFF, LOGON_STATUS_LOGON = LOGGEDOFF
    };

}
