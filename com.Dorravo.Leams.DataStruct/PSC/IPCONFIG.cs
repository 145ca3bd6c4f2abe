/*
 * Five 20-byte text fields in fixed order, 100 bytes in all, each carrying one network setting as
 * a string.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IPCONFIG
    {        
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string ip;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string subnet;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string gateway;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string dns;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string server;
    };
}
