/*
 * Fixed numeric IDs for server event-log entries, 1000 to 1004; each value must stay distinct.
 */
namespace com.Dorravo.Leams.Util
{
    /// <summary>
    /// 服务器事件日志ID
    /// </summary>
    public static class ICEvents
    {
        public const int C_SRV_START_EVENT = 1000;
        public const int C_SRV_STOP_EVENT = 1001;
        public const int C_SRV_EXCEPTION_EVENT = 1002;
        public const int C_DBCONN_ERROR_EVENT = 1003;
        public const int C_REGISTRY_OPEN_FAILED_EVENT = 1004;
    }
}
