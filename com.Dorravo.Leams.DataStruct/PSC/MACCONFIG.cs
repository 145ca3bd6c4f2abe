/*
 * Six raw address bytes; allocate exactly six elements before marshaling.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MACCONFIG
    {        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] address;
    };
}
