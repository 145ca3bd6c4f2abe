/*
 * Fixed 20-byte name slot; marshaling keeps at most 19 characters plus the terminator.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
     public struct EQUIPMENTADMIN
     {        
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
         public string adminName;        
     }
}
