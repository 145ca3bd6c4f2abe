/*
 * Places the COMMPROTOCOL field directly ahead of a 1000-byte block of fifty 20-byte card strings.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    //2014.10.11 将网电设备的命令字节重新定义为52
  [StructLayout(LayoutKind.Sequential, Pack = 1)]

    public struct COMMPROTOCOL_WDBATREGCARDS
    {
        public COMMPROTOCOL protocol;
        public WDBATREGCARDS regcards;    
    }
}
