/*
 * Packed 20-byte frame header: a 2-byte tag, version, crc, 6 reserved bytes, an 8-byte source id
 * text, a command byte and a reply code.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{   
     [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct LAB_PROTOCOL
    {
        /// <summary>
        /// Both byte arrays must be allocated at their declared lengths (2 and 6) before
        /// marshaling, or the layout cannot be filled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] header;//!报文头"LC",固定不会变

        public byte version;//!报文结构版 本号，目前范围0 ~ 0xFF。报文构建时该域由构建者直接初始化为当前版本号

        public byte crc;//!不包括crc域，但包括头部版本号在内的报文体的crc

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] reserve;//! 系统保留区

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string sourceid;//! 应用层标识(如PSC的标识符)

        public byte cmd;//! 指令字
        public byte fRet;//! 回码
    }
}
