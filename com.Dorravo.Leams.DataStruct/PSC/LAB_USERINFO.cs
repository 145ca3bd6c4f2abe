/*
 * Packed 48-byte user record: 17-byte name text, 15-byte phone text, a 64-bit card number and two
 * 32-bit time values.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
 public struct LAB_USERINFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string name;//! 名称(授权者或预约者)

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 15)]
        public string phone;//! 手机号(授权者或预约者)

        public UInt64 card;//! 卡机号
        /// <summary>
        /// These private fields still occupy 8 bytes in the marshaled layout, so the record stays
        /// 48 bytes.
        /// </summary>
        private UInt32 dwBeginTime;//! 预约开始(同北京时间1970年以来秒数)，只有管理员授权才使用它
        private UInt32 dwEndTime;//! 预约结束(同北京时间1970年以来秒数)，只有管理员授权才使用它
    }
}
