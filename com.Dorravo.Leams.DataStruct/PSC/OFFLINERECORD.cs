/*
 * Packed 78-byte offline entry: a card number, a 20-byte name and three 18-byte RECORDMODULE
 * slots.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OFFLINERECORD
    {        
        public UInt32 card;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string name;
        /// <summary>
        /// Allocate all three slots before marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public RECORDMODULE[] rdm;
    }
}
