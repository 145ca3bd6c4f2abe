/*
 * Packed 516-byte program chunk: a 16-bit packet number, a 16-bit total length and a 512-byte
 * buffer sized by MaxUpdateProgrambufferSize.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PROGRAMBUFFER
    {
        public UInt16 uiSendBagNo;
        public UInt16 totalBufferLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PSCCommandStruct.MaxUpdateProgrambufferSize)]
        public byte[] buffer;
    }
}
