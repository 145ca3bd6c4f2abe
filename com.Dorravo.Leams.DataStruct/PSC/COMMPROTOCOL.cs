/*
 * Pack 1 layout gives a one-byte header that holds only the command code.
 */
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    /// <summary>
    /// 控制器通讯协议头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct COMMPROTOCOL
    {
        public byte cmd;//! 命令码
    }
}
