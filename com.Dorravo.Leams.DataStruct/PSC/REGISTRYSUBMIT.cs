/*
 * A 4-byte card registry followed by one command byte, 5 bytes packed.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    //2014.05.17 增加回收钥匙的方式
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct REGISTRYSUBMIT
    {
        public REGISTRY registry;
        public Byte cmd;
    }
}
