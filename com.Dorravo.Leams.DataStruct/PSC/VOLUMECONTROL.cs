/*
 * One byte; nothing in the struct enforces the stated 0 to 15 range.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VOLUMECONTROL
    {
        public Byte volume;  //范围0~15
    }

}
