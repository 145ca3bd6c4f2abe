/*
 * Packed 16-byte record: card number, a 7-byte RABBITTIME, a login status byte, and openID at
 * offset 12.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RECORD
    {        
        public UInt32 card;        
        public RABBITTIME tm;        
        public Byte login_status;        
        public UInt32 openID;
    }
}
