using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
     public struct SYSTEMSTATUS
    {
        /* 卡机号 id result*/
        public UInt32 card;
        /* 距离上一次刷卡的时间 interval result*/
        public UInt32 interval;
        /* 上一次开状态切换的时间,与1000求余后的
        * 的余数就是上次开关状态切换与本次相差的秒数 last_switch_ms result*/
        public UInt32 last_switch_rtc;
        /* 上一次开关状态切换时控制器时间 last_switch_rtc result*/
        public UInt32 last_switch_ms;

        /* power status result*/
        public Byte power_status;
        /* 上一次登录时控制器的时间 last_login_rtc result */
        public UInt32 last_login_ms;
        /* 登录状态 result*/
        public Byte login_status;

        /* openID result*/
        public UInt32 openID;

        /// <summary>
        /// With Pack = 1, the UInt32 after each single-byte status starts unaligned. optRule sits
        /// at offset 26 and crc16 at offset 42, for 44 bytes in total.
        /// </summary>
        public OPERATIONRULE optRule;
        public UInt16 crc16;
    }
}
