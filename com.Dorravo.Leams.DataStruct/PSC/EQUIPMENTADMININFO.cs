/*
 * A 50-byte equipment name followed by twenty 20-byte administrator slots, 450 bytes in total.
 */
using System.Runtime.InteropServices;


namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EQUIPMENTADMININFO
    {        
           [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
         public string equipmentName;

          /// <summary>
          /// Allocate exactly 20 elements before marshaling, because the layout reserves that many
          /// slots.
          /// </summary>
          [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
         public EQUIPMENTADMIN[] equipmentAdmin;         
    }
}
