/*
 * Places the COMMPROTOCOL field directly ahead of two 16-byte DIVISION records, 32 bytes after the
 * header.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMPROTOCOL_FLASHPOINT
    {
        public COMMPROTOCOL protocol;
        public DIVISION addr1;
        public DIVISION addr2;
    }
}
