/*
 * One hundred card numbers, 400 bytes, sized by PSCCommandStruct.MaxLcdCardReg; allocate all 100
 * before marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LCDBATREGCARDS
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PSCCommandStruct.MaxLcdCardReg)]
        public UInt32[] cards;
    }
}
