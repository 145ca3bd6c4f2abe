/*
 * Packed 24-byte status: two 32-bit values followed by the embedded 16-byte run configuration.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LAB_RUNSTATUS
    {
        public UInt32 time;
        public UInt32 recordCount;
        public LAB_RUNCONFIG runConfig;
    }
}
