/*
 * Fifty 20-byte card strings, 1000 bytes, sized by MaxWdCardReg; allocate all 50 before
 * marshaling.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WDBATREGCARDS
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PSCCommandStruct.MaxWdCardReg)]
        public WDREGISTRY[] cards;
    }
}
