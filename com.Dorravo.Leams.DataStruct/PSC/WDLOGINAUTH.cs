/*
 * Packed 168-byte WD login result: two 16-byte Guids, 20-byte card text, then the LOGINAUTH fields
 * that follow card, a name, a 7-byte end time, remark text and an auto-close byte.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WDLOGINAUTH
    {
        public Guid onOperationId;
        public Guid offOperationId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string card; // 卡机号
        /// <summary>
        /// login_status begins at offset 52, after the Guids and the 20-byte card text.
        /// </summary>
        public Byte login_status; // 登录状态
        public Byte power_status; // 电源状态
        public UInt16 record_count; // 记录数量
        public UInt32 device_ms; // 设备除以1000后等于自1970积累下来的秒数
        public UInt32 openID; // 请求认证时再服务器端分配的OpenID
        public OPERATIONRULE rule; // 操作规则
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string name; // 对应主卡机号的名称
        public RABBITTIME end_time; // 预约截止时间Lab
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
        public string remark; // 备注
        /// <summary>
        /// The final byte, at offset 167.
        /// </summary>
        public byte auto_close; // 预约者时间一到，可以自动关闭该用户的登录状态(同CN_AUTO_CLOSE_ON=1一样)
    }

}
