/*
 * Splits a 32-bit value into 16-bit halves: 0x12345678 gives 0x1234 from HIWORD and 0x5678 from
 * LOWROD.
 */
using System;

namespace com.Dorravo.Leams.Util
{
    public static class IntOperation
    {
        public static UInt16 HIWORD(UInt32 _dw)
        {
            return (UInt16)((_dw >> 16) & 0xFFFF);
        }
        public static UInt16 LOWROD(UInt32 _dw)
        {
            return (UInt16)(_dw & 0xFFFF);
        }
    }
}
