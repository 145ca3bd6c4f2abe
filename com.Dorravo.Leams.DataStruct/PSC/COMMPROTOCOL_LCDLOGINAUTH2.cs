/*
 * Places the COMMPROTOCOL field directly ahead of the 152-byte, Guid-prefixed LCD login result,
 * with no padding.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMPROTOCOL_LCDLOGINAUTH2
    {
        public COMMPROTOCOL protocol;

        public LCDLOGINAUTH2 loginauth;
    }
}
