/*
 * Converts between marshaled structs and byte arrays through temporary unmanaged memory. It also
 * converts between IPv4 text and a 32-bit integer whose lowest byte holds the first octet on
 * little-endian hosts.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.UDPFrameworkLib
{
    /// <summary>
    /// 结构体与字节数组的转换
    /// </summary>
    public static class StructConvert
    {
        public static byte[] StructToBytes(object obj)
        {
            int size = Marshal.SizeOf(obj);
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // false, because the freshly allocated block holds no earlier structure to
                // release.
                Marshal.StructureToPtr(obj, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        public static object BytesToStruct(byte[] bytes, Type type)
        {
            return BytesToStruct(bytes, 0, type);
        }

        public static object BytesToStruct(byte[] bytes, int offset, Type type)
        {
            int size = Marshal.SizeOf(type);
            byte[] data = new byte[size];
            // Short input copies only what is there and leaves the rest zero, so missing trailing
            // fields read as zero. An offset past the end makes the count negative, and Array.Copy
            // throws.
            Array.Copy(bytes, offset, data, 0, Math.Min(size, bytes.Length - offset));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(data, 0, ptr, size);
                return Marshal.PtrToStructure(ptr, type);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }

    /// <summary>
    /// IPv4地址与长整数（网络字节序）的转换
    /// </summary>
    public static class SocketAddr
    {
        public static string ToString(long ip)
        {
            // Only the low 32 bits are kept, and IPAddress takes the lowest byte as the first
            // octet.
            return new IPAddress(ip & 0xFFFFFFFFL).ToString();
        }

        public static long IPToLong(string ip)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address))
            {
                // Text that can't be parsed yields 0, which ToString renders as 0.0.0.0.
                return 0;
            }
            // BitConverter reads in host byte order, so on little-endian hosts the value
            // round-trips through ToString. For IPv6 text, only the first four bytes are read.
            return BitConverter.ToUInt32(address.GetAddressBytes(), 0);
        }
    }
}
