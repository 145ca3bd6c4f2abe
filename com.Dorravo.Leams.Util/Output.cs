/*
 * Central logging. OutputDebug and OutputLog write to a log4net logger, and OutputLog also writes
 * to the console. EventLog writes to the Windows Application event log under a fixed source,
 * registering that source on first use.
 */
using System;
using System.Diagnostics;

namespace com.Dorravo.Leams.Util
{
    public static class Output
    {
        /// <summary> 
        /// 记录日志 
        /// </summary> 
        /// <param name="msg">要记录的信息</param> 
        public static void OutputDebug(string msg)
        {
            log.Debug(msg);
        }

        public static void OutputLog(string msg)
        {
            Console.WriteLine(msg);

            log.Info(msg);
        }

        public static void EventLog(EventLogEntryType type, int eventID, string msg)
        {
            if (!System.Diagnostics.EventLog.SourceExists(_eventSource))
            {
                //先创建自己的日志记录源
                System.Diagnostics.EventLog.CreateEventSource(_eventSource, "Application");
            }
            // Known event IDs replace msg with fixed Chinese text. The registry-open failure ID
            // instead prefixes it, and any other ID keeps msg unchanged.
            GetEventMsg(eventID, ref msg);

            System.Diagnostics.EventLog.WriteEntry(_eventSource, msg, type, eventID);
        }

        public static void WarnEventLog(string msg)
        {
            // Always logged as a warning under the registry-open failure ID, so the caller's text
            // is kept after the fixed prefix.
            EventLog(EventLogEntryType.Warning, ICEvents.C_REGISTRY_OPEN_FAILED_EVENT, msg);
        }

        static void GetEventMsg(int eventID, ref string msg)
        {
            switch (eventID)
            {
                case ICEvents.C_DBCONN_ERROR_EVENT:
                    msg = "连接数据库失败！请确认配置文件中的数据库连接串是否正确，或者数据库是否正常运行。";
                    break;
                case ICEvents.C_SRV_START_EVENT:
                    msg = "星源实验室仪器授权管理服务器（ZENNORIX LEAMS Server）已启动。";
                    break;
                case ICEvents.C_SRV_STOP_EVENT:
                    msg = "星源实验室仪器授权管理服务器（ZENNORIX LEAMS Server）已停止。";
                    break;
                case ICEvents.C_SRV_EXCEPTION_EVENT:
                    msg = "星源实验室仪器授权管理服务器（ZENNORIX LEAMS Server）截获到异常。请检查配置文件，或者是否已插上加密狗。";
                    break;
                case ICEvents.C_REGISTRY_OPEN_FAILED_EVENT:
                    msg = "星源实验室仪器授权管理服务器（ZENNORIX LEAMS Server）截获到异常。" + msg;
                    break;
            }
        }

        /// <summary>
        /// Must stay above log: static fields initialise in textual order, so moving it below would
        /// pass null to GetLogger.
        /// </summary>
        private static String _eventSource = "ZennorixLeamsServer";

        private static log4net.ILog log = log4net.LogManager.GetLogger(_eventSource);
    }
}
