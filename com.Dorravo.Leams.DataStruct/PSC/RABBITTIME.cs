/*
 * Seven single-byte time fields, 7 bytes packed, from seconds to weekday; each holds only 0 to
 * 255, so tm_year cannot store a full four-digit year.
 */
using System;
using System.Runtime.InteropServices;

namespace com.Dorravo.Leams.DataStruct.PSC
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RABBITTIME
    {
        public Byte tm_sec;
        public Byte tm_min;
        public Byte tm_hour;
        public Byte tm_mday;
        public Byte tm_mon;
        public Byte tm_year;
        public Byte tm_wday;
    }
}
