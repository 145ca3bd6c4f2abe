/*
 * One card number held as 20-byte text, at most 19 characters.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WDREGISTRY
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string card;
    }

}
