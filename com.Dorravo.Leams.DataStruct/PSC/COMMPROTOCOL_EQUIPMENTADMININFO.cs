/*
 * Places the COMMPROTOCOL field directly ahead of the 450-byte equipment name and administrator
 * list, with no padding between them.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMPROTOCOL_EQUIPMENTADMININFO
    {
        public COMMPROTOCOL protocol;
        public EQUIPMENTADMININFO info;
    }
}
