/*
 * Packed 32-byte login result: card number, two status bytes, a 16-bit record count, device time,
 * openID and a 16-byte OPERATIONRULE.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LOGINAUTH
    {        
        public UInt32 card; // 卡机号
        
        public Byte login_status; // 登录状态
        
        public Byte power_status; // 电源状态
        
        public UInt16 record_count; // 记录数量
        
        public UInt32 device_ms; // 设备除以1000后等于自1970积累下来的秒数
        
        public UInt32 openID; // 请求认证时再服务器端分配的OpenID
        
        /// <summary>
        /// rule begins at offset 16 (4 + 1 + 1 + 2 + 4 + 4).
        /// </summary>
        public OPERATIONRULE rule; // 操作规则
    }
}
