/*
 * Packed 116-byte card authentication reply: three 32-bit status words, a 48-byte user record, a
 * 16-byte rule set, a 24-byte cause text and a 16-byte timestamp.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{    
     [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LAB_CARDAUTHRESPONSE
    {
         public UInt32 powerStatus;//! 电源状态
        public UInt32 loginStatus;//! 登录状态
        public UInt32 authType; //! 认证类型(管理员/授权/预约)
        public LAB_USERINFO userInfo;//!用户信息
        public LAB_OPERATIONRULE rule;//! 操作规则

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public string cause;       //! 控制原因

        public LAB_DATETIME dt;//! 设备当前时间        
    }
}
