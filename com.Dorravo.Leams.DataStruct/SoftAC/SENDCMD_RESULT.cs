namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    /// <summary>
    /// 系统指令发送的返回结果
    /// </summary>
    public enum SENDCMD_RESULT
    {
        /// <summary>
        /// 成功
        /// </summary>
        ACK =0,
        /// <summary>
        /// 发送失败
        /// </summary>
        ERROR=1,  
        /// <summary>
        /// 系统拒绝执行
        /// </summary>
        NAK=2,
        /// <summary>
        /// The aliases compare equal to ACK, ERROR and NAK, so a result may be tested against any
        /// of the names.
        /// </summary>
        SENDCMD_RESULT_SUCCESSFUL = ACK, Successful = ACK,
        SENDCMD_RESULT_CMDFAILED = ERROR, NoReply = ERROR,
        SENDCMD_RESULT_UNSUCCESSFULREPLY = NAK, Failed = NAK
    };

}
