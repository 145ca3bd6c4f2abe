/*
 * Queries Windows Management Instrumentation for device information and can enable or disable Plug
 * and Play devices by name prefix. A null from MulGetHardwareInfo means the query itself failed,
 * unlike an empty array, which means no matches. GetHardwareTable turns that null into an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Management;
using com.Dorravo.Leams.Util;

namespace com.Dorravo.Leams.CardAuthenticationLib.BLE
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public class HardwareInfo
    {
        public string DeviceName { get; set; }
    }

    /// <summary>
    /// Windows设备查询（WMI）：查找、重置蓝牙适配器；查询不可用时（如Mono）返回空，由调用者使用配置的串口
    /// </summary>
    public static class HardwareHelper
    {
        /// <summary>
        /// Member names are used verbatim as WMI class names in the query, so renaming one changes
        /// what is queried.
        /// </summary>
        public enum HardwareEnum
        {
            Win32_SerialPort,
            Win32_PnPEntity
        }

        public static string[] MulGetHardwareInfo(HardwareEnum hardType, string propKey)
        {
            List<string> values = new List<string>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + hardType))
                {
                    foreach (ManagementObject hardInfo in searcher.Get())
                    {
                        object value = hardInfo.Properties[propKey].Value;
                        if (value != null)
                        {
                            values.Add(value.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as WMI being unavailable or propKey not being a property of
                // the class, is logged and reported as null.
                Output.OutputLog("HardwareHelper.MulGetHardwareInfo():" + e.Message);
                return null;
            }
            return values.ToArray();
        }

        public static IList<HardwareInfo> GetHardwareTable()
        {
            List<HardwareInfo> table = new List<HardwareInfo>();
            string[] names = MulGetHardwareInfo(HardwareEnum.Win32_PnPEntity, "Name");
            if (names != null)
            {
                foreach (string name in names)
                {
                    table.Add(new HardwareInfo { DeviceName = name });
                }
            }
            return table;
        }

        /// <summary>
        /// 启用/禁用名称以 deviceName 开头的设备
        /// </summary>
        public static bool SetEnabled(bool enabled, string deviceName)
        {
            try
            {
                // Matches every device whose Name starts with deviceName through a LIKE pattern.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "select * from Win32_PnPEntity where Name like '" + deviceName + "%'"))
                {
                    foreach (ManagementObject device in searcher.Get())
                    {
                        device.InvokeMethod(enabled ? "Enable" : "Disable", null);
                    }
                }
                // Returns true even when no device matched. An exception part-way returns false
                // and leaves the devices already switched in their new state.
                return true;
            }
            catch (Exception e)
            {
                Output.OutputLog("HardwareHelper.SetEnabled():" + e.Message);
                return false;
            }
        }
    }
}
