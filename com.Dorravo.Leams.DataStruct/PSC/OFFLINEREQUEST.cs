/*
 * Two count bytes followed by a fixed 512-byte data area, 514 bytes packed; allocate all 512 bytes
 * before marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OFFLINEREQUEST
    {        
        public Byte offlineRecordNum;
        public Byte num;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public Byte[] data;
    }
}
