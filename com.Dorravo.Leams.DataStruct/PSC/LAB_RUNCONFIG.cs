/*
 * Packed 16-byte run configuration of four 32-bit values; a heartbeat of 24 hours is 86,400,000
 * ms, which fits easily in a UInt32.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{    
     [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LAB_RUNCONFIG
    {
        public UInt32 replyTimeout; //! 报文回应超时值(ms)

	    /*
	     * 以下的值在有效范围内的，服务器会自动更新终端控制器里的设置值
	     * 以下值只要有一个在有效范围内的，LCD终端将自动重启以同步更新配置
	     */
	    public UInt32 heartbeatMS; //! 远程心跳报文的时间间隔(毫秒，取值范围0~24小时，0无效)，用于通讯监控
	    /// <summary>
	    /// The top of the allowed range, 24 hours, is 1440 minutes.
	    /// </summary>
	    public UInt32 anticipatingMinutes; //! 预约提前量(分钟，取值范围0~24小时，0无效)，用于告警预约者
	    public UInt32 updateFlag;
    
    }
}
