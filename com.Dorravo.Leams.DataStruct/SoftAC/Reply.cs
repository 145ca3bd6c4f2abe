namespace com.Dorravo.Leams.DataStruct.SoftAC
{
    /// <summary>
    /// 响应码
    /// </summary>
    public enum Reply
    {
        /// <summary>
        /// 响应成功
        /// </summary>
        ACK   =0xFF,
        /// <summary>
        /// 响应失败
        /// </summary>
        NAK   =0xFE
    };

}
