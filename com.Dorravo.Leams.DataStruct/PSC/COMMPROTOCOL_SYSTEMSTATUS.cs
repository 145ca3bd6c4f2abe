/*
 * Places the COMMPROTOCOL field directly ahead of a SYSTEMSTATUS body, with no padding between
 * them.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMPROTOCOL_SYSTEMSTATUS
    {
        public COMMPROTOCOL protocol;
        public SYSTEMSTATUS systemstatus;
    }   
}
