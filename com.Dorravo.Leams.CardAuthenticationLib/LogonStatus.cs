/*
 * Keeps the communicator's logon state in memory and mirrors it to configuration storage under the
 * key "LogonStatus_LogonStatus", as the enum's int value converted to bytes. A new instance starts
 * at NEEDLOG. Load replaces that with the saved value when one exists. UpdateLogonStatus changes
 * the in-memory value first and then tries to save it.
 */
using System;
using DataStruct = com.Dorravo.Leams.DataStruct;
using SoftAC = com.Dorravo.Leams.DataStruct.SoftAC;
using Util = com.Dorravo.Leams.Util;
using UDPFrameworkLib = com.Dorravo.Leams.UDPFrameworkLib;

namespace com.Dorravo.Leams.CardAuthenticationLib
{
    public class LogonStatus
    {
        /// <summary>
        /// 记录通讯器的登录状态
        /// </summary>
        private SoftAC.LogStatus __logonStatus;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LogonStatus()
        {
            __logonStatus = SoftAC.LogStatus.NEEDLOG;
        }

        /// <summary>
        /// 更新软件的登录状态
        /// </summary>
        /// <param name="logonStatus">登录状态</param>
        public void UpdateLogonStatus(SoftAC.LogStatus logonStatus)
        {
            // Assigned before saving, so the in-memory state changes even when the save fails;
            // such a failure is only logged.
            __logonStatus = logonStatus;

            // 保存设置到缓存
            try
            {
                // The enum is stored through its int value, so Load must read the bytes back as an
                // int with the same converter.
                byte[] data = UDPFrameworkLib.StructConvert.StructToBytes((int)__logonStatus);

                DataStorageHepler.SetConfig("LogonStatus_LogonStatus", data);
            }
            catch (Exception e)
            {
                Util.Output.OutputLog(e.ToString());
            }
        }
        /// <summary>
        /// 加载登陆状态
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            try
            {
                bool retValue = false;
                // 读取设置
                object value = DataStorageHepler.GetConfig("LogonStatus_LogonStatus");
                if (value != null)
                {
                    // The value must be a byte array that converts to an int; any exception here
                    // goes to the catch, which returns false and leaves the current state
                    // unchanged.
                    int logonStatus = (int)(UDPFrameworkLib.StructConvert.BytesToStruct((byte[])value, typeof(int)));

                    __logonStatus = (SoftAC.LogStatus)logonStatus;
                    retValue = true;
                }


                // 设置默认值
                if (!retValue)
                {
                    __logonStatus = SoftAC.LogStatus.NEEDLOG;
                    Util.Output.OutputLog(string.Format("LogonStatus.Load() - GetValue - Failed to get ZennorixLogonStatus"));
                }

                // True both when a saved value was read and when the NEEDLOG default was applied;
                // false only after an exception.
                return true;
            }
            catch(Exception e)
            {
                Util.Output.OutputLog(e.ToString());
                return false;
            }
        }
        /// <summary>
        /// 返回通讯器的登陆状态
        /// </summary>
        /// <returns></returns>
        public SoftAC.LogStatus GetLogonStatus()
        {
            return __logonStatus;
        }
    }
}
