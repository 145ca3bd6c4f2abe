/*
 * A single 32-bit card number, 4 bytes packed.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REGISTRY
    {
        public UInt32 card;
    }
}
