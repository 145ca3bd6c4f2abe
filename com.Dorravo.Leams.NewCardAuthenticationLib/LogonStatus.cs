/*
 * Tracks the current logon state in memory and persists it through DataStorageHepler under the key
 * LogonStatus_LogonStatus, as the bytes of its int value. UpdateLogonStatus changes memory first
 * and then tries to save, logging instead of throwing on failure. Load restores the saved value
 * and falls back to LOGON_STATUS_LOGON when none is stored. Until Load or UpdateLogonStatus runs,
 * the state is LOGON_STATUS_LOGON.
 */
using System;

using com.Dorravo.Leams.UDPFrameworkLib;
using com.Dorravo.Leams.DataStruct.SoftAC;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.NewCardAuthenticationLib
{
    public class LogonStatus
    {
        private LogStatus __logonStatus;

        public LogonStatus()
        {
            this.__logonStatus = LogStatus.LOGON_STATUS_LOGON;
        }

        public void UpdateLogonStatus(LogStatus logonStatus)
        {
            __logonStatus = logonStatus;
            try
            {
                int i = (int)__logonStatus;
                byte[] buff = StructConvert.StructToBytes(i);
                DataStorageHepler.SetConfig("LogonStatus_LogonStatus", buff);
            }
            catch (Exception ex)
            {
                Output.OutputLog(ex.Message);
            }
        }

        public bool Load()
        {
            try
            {
                bool success = false;
                object conf = DataStorageHepler.GetConfig("LogonStatus_LogonStatus");
                if (conf != null)
                {
                    int i = (int)StructConvert.BytesToStruct((byte[])conf, typeof(int));
                    __logonStatus = (LogStatus)i;
                    success = true;
                }
                if (!success)
                {
                    __logonStatus = LogStatus.LOGON_STATUS_LOGON;
                    Output.OutputLog(string.Format("LogonStatus.Load() - GetValue - Failed to get ZennorixLogonStatus"));
                }

                // True even when no value was stored; false only when reading or converting
                // throws, and then the in-memory state is left as it was.
                return true;
            }
            catch (Exception ex)
            {
                Output.OutputLog(ex.Message);
                return false;
            }
        }

        public LogStatus GetLogonStatus()
        {
            return __logonStatus;
        }
    }
}
