/*
 * A single 512-byte text field; marshaling keeps up to 511 characters plus the terminator.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
         public struct EQUIPMENTINFO
         {
             [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
             public string info;
         }
}
