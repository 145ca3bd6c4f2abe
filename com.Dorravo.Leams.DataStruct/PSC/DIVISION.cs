/*
 * Packed 16-byte record: three 32-bit offsets, a type byte, an isloop byte and a 16-bit CRC at
 * offset 14.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DIVISION
    {        
        public UInt32 start;
        public UInt32 position;
        public UInt32 end;
        public byte type;
        public byte isloop;       
        public UInt16 crc16;        
    };
}
