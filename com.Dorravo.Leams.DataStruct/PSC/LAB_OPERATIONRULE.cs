/*
 * Four 32-bit timing limits packed into 16 bytes: the same layout as OPERATIONRULE, with different
 * field names.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{  
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct LAB_OPERATIONRULE
    {
        public UInt32 minDuration;//! 最短使用时长(秒，开机后必须保证使用这个时间后才允许关机)
        public UInt32 minInterval;//! 最短间隔时长(秒，上次关机后的这段时间内不能开机)
        public UInt32 delayOff;//! 延时关机时长(秒，接触力控检测到人离开后关机的延时时长)
        public UInt32 warnoff;//! 提前警报时长(秒，关机前的提示时长，提示开机者他的设备将要被关闭)
    }
}
