/*
 * Packed 18 bytes: a 32-bit flag followed by start and end RABBITTIME values.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RECORDMODULE
    {        
        public UInt32 flag;        
        public RABBITTIME start_time;        
        public RABBITTIME end_time;
    }
}
